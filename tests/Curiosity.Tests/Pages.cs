using System.Diagnostics;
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

        /// <summary>
        /// Writing a name a second time replaces the page, which DiffAndHistoryModes uses to change
        /// a source between runs.
        /// </summary>
        public string write(string name, string body)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, "<html><head><title>t</title></head><body>" + body + "</body></html>");
            return new System.Uri(path).AbsoluteUri;
        }

        /// <summary>
        /// Curiosity.exe and what it loads, copied into the folder, with the given Curiosity.xml.
        /// </summary>
        public void copyProgram(string curiosityXml)
        {
            // File.Copy throws if any of these files is missing from rootDir or is already present
            // in the folder.
            foreach (string file in new[] { "Curiosity.exe", "CuriosityUtils.dll", "HtmlAgilityPack.dll", "NLog.dll", "Castle.MonoRail.Framework.dll", "Parsifal.dll", "ParsifalWeb.dll", "Curiosity.exe.nlog" })
                File.Copy(Path.Combine(ApplicationInfo.rootDir, file), Path.Combine(dir, file));
            foreach (string view in Directory.GetFiles(Path.Combine(ApplicationInfo.rootDir, "Views"), "*.vm", SearchOption.AllDirectories))
            {
                // Cutting rootDir, without its trailing '/', off the view's path keeps the leading
                // separator. With rootDir "/app/" and the view "/app/Views/x/a.vm", the copy goes
                // to dir + "/Views/x/a.vm".
                string copy = dir + view.Substring(ApplicationInfo.rootDir.TrimEnd('/').Length);
                Directory.CreateDirectory(Path.GetDirectoryName(copy));
                File.Copy(view, copy);
            }
            File.WriteAllText(Path.Combine(dir, "Curiosity.xml"), curiosityXml);
        }

        public Process start(string arguments)
        {
            // The working directory is the folder, so "Curiosity.exe" and the relative files it
            // reads are found there. Redirecting standard output requires UseShellExecute to be
            // false.
            return Process.Start(new ProcessStartInfo("mono", "Curiosity.exe " + arguments) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true });
        }

        public string curiosity(string arguments)
        {
            Process process = start(arguments);
            // Output is read to the end before WaitForExit; waiting first could block forever once
            // the process fills the output pipe.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>
        /// Three list items, each with a link, used by the Parsifal, program and studio tests.
        /// </summary>
        public const string LIST = "<h1>News</h1><ul><li><a href='a.html'>One</a></li><li><a href='b.html'>Two</a></li><li><a href='c.html'>Three</a></li></ul>";
    }
}
