using System.Diagnostics;
using System.IO;
using com.ixteRio.utils;
using Xunit;

namespace com.ixteRio.tests
{
    /// <summary>
    /// Curiosity.exe run as a process in a folder of its own, with its own Curiosity.xml.
    /// </summary>
    public class ProgramTests
    {
        Pages pages = new Pages();

        public ProgramTests()
        {
            foreach (string file in new[] { "Curiosity.exe", "CuriosityUtils.dll", "HtmlAgilityPack.dll", "NLog.dll", "Castle.MonoRail.Framework.dll", "Curiosity.exe.nlog" })
                File.Copy(Path.Combine(ApplicationInfo.rootDir, file), Path.Combine(pages.dir, file));
            string url = pages.write("list.html", Pages.LIST);
            File.WriteAllText(Path.Combine(pages.dir, "Curiosity.xml"), "<Curiosity><sources><webSource name='list' slotPrefix='true'><url>" + url +
                "</url><slot name='title' xpath='/html/body/ul/li/a' /></webSource></sources></Curiosity>");
        }

        string curiosity(string arguments)
        {
            Process process = Process.Start(new ProcessStartInfo("mono", "Curiosity.exe " + arguments)
            {
                WorkingDirectory = pages.dir, UseShellExecute = false, RedirectStandardOutput = true
            });
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        [Fact]
        public void BatchRunSavesTheHistoryAndTheSecondRunFindsNothingNew()
        {
            Assert.Contains("list: 3 item(s), 3 new, 0 failure(s)", curiosity("--noh"));
            Assert.False(File.Exists(Path.Combine(pages.dir, "history.xml")));
            Assert.Contains("list: 3 item(s), 3 new", curiosity(""));
            Assert.Contains("<item key=\"Two\">Two</item>", File.ReadAllText(Path.Combine(pages.dir, "history.xml")));
            Assert.Contains("list: 3 item(s), 0 new", curiosity("-s list"));
            Assert.Contains("list: 3 item(s), 3 new", curiosity("--noutd"));
            Assert.Contains("list: 3 item(s), 3 new", curiosity("--RESET"));
        }

        [Fact]
        public void SwitchesThatStopBeforeTheRun()
        {
            Assert.Contains("[Fatal] The source 'none' doesn't exist.", curiosity("-s none"));
            string encoded = curiosity("--encode Secret -h").Trim();
            Assert.Equal("Secret", PasswordEncoder.decode(encoded.Substring(encoded.LastIndexOf('\n') + 1)));
            Assert.Contains("--noutd\tDo not check the history", curiosity("/?"));
        }
    }
}
