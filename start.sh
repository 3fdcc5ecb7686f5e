#!/usr/bin/env bash
# Builds both sites and the SQL Server stand-in, then starts the stand-in, one fastcgi-mono-server4 a site and
# nginx on 127.0.0.1, each site at the root of its own port. "./start.sh stop" ends them.
set -e
cd "$(dirname "$0")"
SITE1_PORT=${SITE1_PORT:-8081}
SITE2_PORT=${SITE2_PORT:-8082}
FASTCGI1_PORT=${FASTCGI1_PORT:-9081}
FASTCGI2_PORT=${FASTCGI2_PORT:-9082}
DB_PORT=14330 # the port of the connection strings in both Web.config files
run=$PWD/.run
mkdir -p "$run"
cat "$run"/*.pid 2>/dev/null | xargs -r kill 2>/dev/null || true
rm -f "$run"/*.pid
[ "$1" = stop ] && exit 0

dotnet build Theater.slnx
dotnet stubs/SqlServerStandIn/bin/Debug/net10.0/SqlServerStandIn.dll $DB_PORT database/Theater.sql > "$run/db.log" 2>&1 &
echo $! > "$run/db.pid"
site() { # number, folder, http port, fastcgi port
    fastcgi-mono-server4 --applications=/:$PWD/$2 --socket=tcp:127.0.0.1:$4 > "$run/site$1.log" 2>&1 &
    echo $! > "$run/site$1.pid"
    cat <<EOF
    server {
        listen 127.0.0.1:$3;
        root $PWD/$2;
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_param PATH_INFO "";
            fastcgi_pass 127.0.0.1:$4;
        }
    }
EOF
}
cat > "$run/nginx.conf" <<EOF
pid $run/nginx.pid;
error_log $run/nginx.log;
events {}
http {
    access_log off;
$(site 1 001_TheaterMasterPages/src $SITE1_PORT $FASTCGI1_PORT)
$(site 2 002_Theater/src $SITE2_PORT $FASTCGI2_PORT)
}
EOF
nginx -p "$run" -c "$run/nginx.conf"
for url in http://127.0.0.1:$SITE1_PORT/Events.aspx http://127.0.0.1:$SITE2_PORT/Reservation-3.aspx; do
    for i in $(seq 60); do curl -sf -o /dev/null "$url" && break; sleep 2; done
done
echo "Site 1: http://127.0.0.1:$SITE1_PORT/Events"
echo "Site 2: http://127.0.0.1:$SITE2_PORT/Reservation-3.aspx"
