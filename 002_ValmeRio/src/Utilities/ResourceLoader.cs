using System.IO;
using System.Reflection;

namespace ValmeRio.Utilities
{
    public static class ResourceLoader
    {
        /// <summary>
        /// Reads a text resource embedded under its file name, e.g. "report.html", from the given
        /// assembly or, when that is null, from this library. Returns null when there is none.
        /// </summary>
        public static string GetEmbeddedResourceString(Assembly assembly, string resourceFileName)
        {
            assembly = assembly ?? typeof(ResourceLoader).Assembly;
            using (var stream = assembly.GetManifestResourceStream(resourceFileName))
            {
                if (stream == null)
                {
                    return null;
                }
                using (var reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }
    }
}
