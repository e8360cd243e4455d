/*
 * Runs Curiosity.exe as a process from a folder holding its own copy of the program. Its
 * Curiosity.xml has one source, "list", over the three-item LIST page. The tests check the summary
 * line printed for each command-line switch, whether history.xml gets written, and the switches
 * that stop before any run.
 */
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
            pages.copyProgram("<Curiosity><sources><webSource name='list' slotPrefix='true'><url>" + pages.write("list.html", Pages.LIST) +
                "</url><slot name='title' xpath='/html/body/ul/li/a' /></webSource></sources></Curiosity>");
        }

        [Fact]
        public void BatchRunSavesTheHistoryAndTheSecondRunFindsNothingNew()
        {
            // With --noh all three items are new, and the test expects no history.xml to be
            // written.
            Assert.Contains("list: 3 item(s), 3 new, 0 failure(s)", pages.curiosity("--noh"));
            Assert.False(File.Exists(Path.Combine(pages.dir, "history.xml")));
            // This plain run still finds three new items, since the previous run stored nothing.
            // It writes history.xml.
            Assert.Contains("list: 3 item(s), 3 new", pages.curiosity(""));
            Assert.Contains("<item key=\"Two\">Two</item>", File.ReadAllText(Path.Combine(pages.dir, "history.xml")));
            // The items are now in the history, so running just this source finds none new.
            Assert.Contains("list: 3 item(s), 0 new", pages.curiosity("-s list"));
            // --noutd ignores the stored history, so all three count as new again.
            Assert.Contains("list: 3 item(s), 3 new", pages.curiosity("--noutd"));
            Assert.Contains("list: 3 item(s), 3 new", pages.curiosity("--RESET"));
        }

        [Fact]
        public void SwitchesThatStopBeforeTheRun()
        {
            Assert.Contains("[Fatal] The source 'none' doesn't exist.", pages.curiosity("-s none"));
            // --encode prints the encoded text as the last line of output, after the -h output.
            // Trim drops the final newline so the substring starts after the last remaining one.
            string encoded = pages.curiosity("--encode Secret -h").Trim();
            Assert.Equal("Secret", PasswordEncoder.decode(encoded.Substring(encoded.LastIndexOf('\n') + 1)));
            Assert.Contains("--noutd\tDo not check the history", pages.curiosity("/?"));
        }
    }
}
