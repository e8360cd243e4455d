using System.IO;
using com.ixteRio.utils;

namespace com.ixteRio.tests
{
    /// <summary>
    /// Writes small pages into a fresh temporary folder and gives their file:// URLs.
    /// </summary>
    public class Pages
    {
        public readonly string dir = Path.Combine(Path.GetTempPath(), "curiosity-" + UIDGenerator.getUid());

        public Pages() { Directory.CreateDirectory(dir); }

        public string write(string name, string body)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "<html><head><title>t</title></head><body>" + body + "</body></html>");
            return new System.Uri(path).AbsoluteUri;
        }

        public const string LIST = "<h1>News</h1><ul><li><a href='a.html'>One</a></li><li><a href='b.html'>Two</a></li><li><a href='c.html'>Three</a></li></ul>";
    }
}
