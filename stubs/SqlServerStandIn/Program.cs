// Stand-in for SQL Server, which can't be had here: a small TDS listener on 127.0.0.1 that hands each
// statement to SQLite. It speaks only what Mono's System.Data.SqlClient sends for the two sites: PRELOGIN
// without encryption, LOGIN7, SQL batches and RPC sp_executesql with typed parameters.
// Usage: SqlServerStandIn PORT SCRIPT.sql (the script creates and fills the database at start).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

class SqlServerStandIn
{
    static SqliteConnection db;

    static void Main(string[] args)
    {
        db = new SqliteConnection("Data Source=:memory:");
        db.Open();
        // T-SQL's MONTH() over the dates that SQLite keeps as text
        db.CreateFunction("MONTH", (string date) => DateTime.Parse(date, CultureInfo.InvariantCulture).Month);
        var script = db.CreateCommand();
        script.CommandText = File.ReadAllText(args[1]);
        script.ExecuteNonQuery();
        var listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:" + args[0]);
        while (true)
        {
            var client = listener.AcceptTcpClient();
            new Thread(() => Serve(client.GetStream())) { IsBackground = true }.Start();
        }
    }

    static void Serve(Stream stream)
    {
        try
        {
            int type;
            byte[] message;
            while ((message = ReadMessage(stream, out type)) != null)
            {
                if (type == 0x12) // PRELOGIN: version 15.0, encryption not supported, no instance, no MARS
                    Send(stream, new byte[] { 0, 0, 21, 0, 6, 1, 0, 27, 0, 1, 2, 0, 28, 0, 1, 4, 0, 29, 0, 1, 0xFF,
                        15, 0, 0x07, 0xD0, 0, 0, 2, 0, 0 });
                else if (type == 0x10) // LOGIN7: accepted as it is, answered with LOGINACK for TDS 7.4
                    Send(stream, LoginAck());
                else if (type == 0x01) // SQL batch
                    Send(stream, Execute(Encoding.Unicode.GetString(message, HeadersLength(message),
                        message.Length - HeadersLength(message)), new List<SqliteParameter>()));
                else if (type == 0x03)
                    Send(stream, ExecuteRpc(message));
                else if (type == 0x06) // attention
                    Send(stream, Done(0x20, 0, 0));
            }
        }
        catch (Exception) { } // the connection is dropped, the stand-in goes on
        finally { stream.Dispose(); }
    }

    static byte[] ReadMessage(Stream stream, out int type)
    {
        var message = new MemoryStream();
        type = 0;
        while (true)
        {
            byte[] header = ReadExactly(stream, 8);
            if (header == null)
                return null;
            type = header[0];
            message.Write(ReadExactly(stream, (header[2] << 8 | header[3]) - 8));
            if ((header[1] & 1) != 0)
                return message.ToArray();
        }
    }

    static byte[] ReadExactly(Stream stream, int count)
    {
        var buffer = new byte[count];
        for (int read = 0, n; read < count; read += n)
            if ((n = stream.Read(buffer, read, count - read)) == 0)
                return null;
        return buffer;
    }

    // Sends one tabular response, split into packets of at most 4096 bytes.
    static void Send(Stream stream, byte[] data)
    {
        int position = 0;
        byte packetId = 1;
        do
        {
            int length = Math.Min(4088, data.Length - position);
            bool last = position + length == data.Length;
            stream.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 });
            stream.Write(data, position, length);
            position += length;
        } while (position < data.Length);
    }

    static int HeadersLength(byte[] message)
    {
        return BitConverter.ToInt32(message, 0);
    }

    static byte[] LoginAck()
    {
        var output = new MemoryStream();
        var writer = new BinaryWriter(output);
        string program = "SQL Server stand-in";
        writer.Write((byte)0xAD);
        writer.Write((ushort)(10 + 2 * program.Length));
        writer.Write(new byte[] { 1, 0x74, 0, 0, 4, (byte)program.Length });
        writer.Write(Encoding.Unicode.GetBytes(program));
        writer.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        // ENVCHANGE: the default collation, Latin1_General_CI_AS, which the client writes into string parameters
        writer.Write(new byte[] { 0xE3, 8, 0, 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
        writer.Write(Done(0, 0, 0));
        return output.ToArray();
    }

    static byte[] Done(ushort status, ushort command, long count)
    {
        var output = new MemoryStream();
        var writer = new BinaryWriter(output);
        writer.Write((byte)0xFD);
        writer.Write(status);
        writer.Write(command);
        writer.Write(count);
        return output.ToArray();
    }

    // sp_executesql: the statement, the parameter declarations, then the typed parameter values.
    static byte[] ExecuteRpc(byte[] message)
    {
        var reader = new BinaryReader(new MemoryStream(message), Encoding.Unicode);
        reader.BaseStream.Position = HeadersLength(message);
        int nameLength = reader.ReadUInt16();
        if (nameLength == 0xFFFF)
            reader.ReadUInt16(); // procedure id, 10 for sp_executesql
        else
            reader.ReadBytes(2 * nameLength);
        reader.ReadUInt16(); // option flags
        var values = new List<SqliteParameter>();
        while (reader.BaseStream.Position < message.Length)
        {
            string name = new string(reader.ReadChars(reader.ReadByte()));
            reader.ReadByte(); // status
            values.Add(new SqliteParameter(name, ReadValue(reader) ?? DBNull.Value));
        }
        return Execute((string)values[0].Value, values.GetRange(2, values.Count - 2));
    }

    static object ReadValue(BinaryReader reader)
    {
        byte type = reader.ReadByte();
        if (type == 0x26) // INTN
        {
            reader.ReadByte();
            int length = reader.ReadByte();
            return length == 0 ? null : length == 8 ? reader.ReadInt64() : length == 4 ? reader.ReadInt32() : length == 2 ? reader.ReadInt16() : (object)reader.ReadByte();
        }
        if (type == 0xE7 || type == 0xEF) // NVARCHAR, NCHAR
        {
            reader.ReadBytes(7); // maximum length, collation
            int length = reader.ReadUInt16();
            return length == 0xFFFF ? null : Encoding.Unicode.GetString(reader.ReadBytes(length));
        }
        throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
    }

    static byte[] Execute(string sql, List<SqliteParameter> parameters)
    {
        var output = new MemoryStream();
        var writer = new BinaryWriter(output);
        try
        {
            lock (db)
            {
                using (var command = db.CreateCommand())
                {
                    command.CommandText = sql;
                    command.Parameters.AddRange(parameters);
                    using (var reader = command.ExecuteReader())
                    {
                        if (reader.FieldCount == 0)
                        {
                            writer.Write(Done(0x10, 0xC3, reader.RecordsAffected));
                            return output.ToArray();
                        }
                        var types = new byte[reader.FieldCount];
                        var scales = new int[reader.FieldCount];
                        writer.Write((byte)0x81);
                        writer.Write((ushort)reader.FieldCount);
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            writer.Write(0);
                            writer.Write((ushort)1); // nullable
                            types[i] = WriteType(writer, reader.GetDataTypeName(i).ToLowerInvariant(), out scales[i]);
                            writer.Write((byte)reader.GetName(i).Length);
                            writer.Write(Encoding.Unicode.GetBytes(reader.GetName(i)));
                        }
                        long rows = 0;
                        for (; reader.Read(); rows++)
                        {
                            writer.Write((byte)0xD1);
                            for (int i = 0; i < reader.FieldCount; i++)
                                WriteValue(writer, types[i], scales[i], reader.IsDBNull(i) ? null : reader.GetValue(i));
                        }
                        writer.Write(Done(0x10, 0xC1, rows));
                    }
                }
            }
        }
        catch (Exception e) // as SQL Server does, an error in the statement goes back as an ERROR token
        {
            string text = e.Message;
            writer.Write((byte)0xAA);
            writer.Write((ushort)(14 + 2 * text.Length));
            writer.Write(50000);
            writer.Write(new byte[] { 1, 16 }); // state, class
            writer.Write((ushort)text.Length);
            writer.Write(Encoding.Unicode.GetBytes(text));
            writer.Write(new byte[] { 0, 0 }); // server name, procedure name
            writer.Write(1);
            writer.Write(Done(0x02, 0xC1, 0));
        }
        return output.ToArray();
    }

    // The TDS type of a column follows its declared type: int, decimal, datetime, binary, else nvarchar.
    // Returns the TDS type, by which WriteValue writes the column's values.
    static byte WriteType(BinaryWriter writer, string type, out int scale)
    {
        scale = 0;
        byte[] info;
        if (type.Contains("int"))
            info = new byte[] { 0x26, 4 };
        else if (type.StartsWith("dec") || type.StartsWith("num") || type.Contains("money"))
        {
            Match size = Regex.Match(type, @",\s*(\d+)");
            scale = size.Success ? int.Parse(size.Groups[1].Value) : type.Contains("money") ? 4 : 0;
            info = new byte[] { 0x6A, 17, 38, (byte)scale };
        }
        else if (type.Contains("date"))
            info = new byte[] { 0x6F, 8 };
        else if (type.Contains("image") || type.Contains("binary") || type.Contains("blob"))
            info = new byte[] { 0xA5, 0x40, 0x1F };
        else
            info = new byte[] { 0xE7, 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 };
        writer.Write(info);
        return info[0];
    }

    static void WriteValue(BinaryWriter writer, byte type, int scale, object value)
    {
        if (type == 0x26) // INTN
        {
            writer.Write((byte)(value == null ? 0 : 4));
            if (value != null)
                writer.Write(Convert.ToInt32(value));
        }
        else if (type == 0x6A) // DECIMALN
        {
            writer.Write((byte)(value == null ? 0 : 17));
            if (value == null)
                return;
            decimal number = Convert.ToDecimal(value, CultureInfo.InvariantCulture);
            int[] bits = decimal.GetBits(decimal.Truncate(Math.Abs(number) * (decimal)Math.Pow(10, scale)));
            writer.Write((byte)(number < 0 ? 0 : 1));
            writer.Write(bits[0]);
            writer.Write(bits[1]);
            writer.Write(bits[2]);
            writer.Write(0);
        }
        else if (type == 0x6F) // DATETIMEN
        {
            writer.Write((byte)(value == null ? 0 : 8));
            if (value == null)
                return;
            DateTime date = DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
            writer.Write((date.Date - new DateTime(1900, 1, 1)).Days);
            writer.Write((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 0.3));
        }
        else // BIGVARBINARY, NVARCHAR
        {
            byte[] data = value == null ? null : value as byte[] ?? Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
            writer.Write((ushort)(data == null ? 0xFFFF : data.Length));
            if (data != null)
                writer.Write(data);
        }
    }
}
