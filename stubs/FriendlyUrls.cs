// Stand-in for Microsoft.AspNet.FriendlyUrls, which the package registry here does not serve: only the
// members that RouteConfig calls. An extension-less URL such as /Events is routed to Events.aspx when that page exists.
using System.IO;
using System.Web;
using System.Web.Hosting;
using System.Web.Routing;

namespace Microsoft.AspNet.FriendlyUrls
{
    public enum RedirectMode { Off }

    public class FriendlyUrlSettings
    {
        public RedirectMode AutoRedirectMode { get; set; }
    }

    public static class RouteCollectionExtensions
    {
        public static void EnableFriendlyUrls(this RouteCollection routes, FriendlyUrlSettings settings)
        {
            routes.Add(new FriendlyUrlRoute());
        }
    }

    class FriendlyUrlRoute : RouteBase
    {
        public override RouteData GetRouteData(HttpContextBase httpContext)
        {
            string path = httpContext.Request.AppRelativeCurrentExecutionFilePath;
            if (Path.HasExtension(path) || !HostingEnvironment.VirtualPathProvider.FileExists(path + ".aspx"))
                return null;
            return new RouteData(this, new PageRouteHandler(path + ".aspx"));
        }

        public override VirtualPathData GetVirtualPath(RequestContext requestContext, RouteValueDictionary values)
        {
            return null;
        }
    }
}
