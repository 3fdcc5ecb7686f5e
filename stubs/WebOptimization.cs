// Stand-in for Microsoft.AspNet.Web.Optimization, which the package registry here does not serve: only the
// members that BundleConfig calls. BundleTable.Bundles keeps each registered bundle with its files.
using System.Collections.Generic;

namespace System.Web.Optimization
{
    public class BundleCollection : List<ScriptBundle>
    {
    }

    public static class BundleTable
    {
        public static BundleCollection Bundles { get; } = new BundleCollection();
    }

    public class ScriptBundle
    {
        public string Path { get; private set; }
        public List<string> Files { get; } = new List<string>();

        public ScriptBundle(string virtualPath)
        {
            Path = virtualPath;
        }

        public ScriptBundle Include(params string[] virtualPaths)
        {
            Files.AddRange(virtualPaths);
            return this;
        }
    }
}
