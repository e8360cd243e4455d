using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using com.ixteRio.utils;
using Xunit;

namespace com.ixteRio.tests
{
    public class EngineTests
    {
        Pages pages = new Pages();
        History history;

        /// <summary>
        /// The history file sits in the per-test folder, so runs in one test see what earlier runs
        /// of that test stored and nothing from other tests.
        /// </summary>
        public EngineTests() { history = new History(Path.Combine(pages.dir, "history.xml")); }

        /// <summary>
        /// The returned InfoSet has a Root element above it in its document, so set.OwnerDocument
        /// has a document element; MailProviderDeliversTheReport passes that document to doActions.
        /// </summary>
        static XmlElement infoSet()
        {
            XmlDocument buffer = new XmlDocument();
            return (XmlElement)buffer.AppendChild(buffer.CreateElement("Root")).AppendChild(buffer.CreateElement("InfoSet"));
        }

        /// <summary>
        /// Asserts that brokeInfo's result matches expectNew, then writes each Info child as its
        /// status attribute, a colon and the inner texts of its children joined by "|". For
        /// example, an Info with status "new" and children "A", "x1" and an empty one gives
        /// "new:A|x1|".
        /// </summary>
        string[] run(InfoSourceSchema source, bool expectNew)
        {
            XmlElement set = infoSet();
            Assert.Equal(expectNew, source.getBroker(history).brokeInfo(set));
            return set.SelectNodes("Info").Cast<XmlElement>().Select(i => i.GetAttribute("status") + ":" + string.Join("|", i.ChildNodes.Cast<XmlNode>().Select(n => n.InnerText))).ToArray();
        }

        /// <summary>
        /// Each slot spec is "name xpath [attribute]" split on spaces, so an xpath here can't
        /// contain a space. "e //p[3]/em outerxml" gives slot e with xpath //p[3]/em and attribute
        /// outerxml. A slot named "key" becomes the primary key, and the schema name is built from
        /// UIDGenerator.getUid.
        /// </summary>
        WebSource source(string url, bool prefix, params string[] slots)
        {
            WebSource source = new WebSource(new CuriosityOptions { baseDir = ApplicationInfo.rootDir }) { schemaName = "s" + UIDGenerator.getUid(), urlSource = url, mayUseSlotPrefix = prefix };
            foreach (string slot in slots)
            {
                string[] parts = slot.Split(' ');
                source.addSlot(new InfoSlot(parts[0]) { xpath = parts[1], attribute = parts.Length > 2 ? parts[2] : "", isPrimaryKey = parts[0] == "key" });
            }
            return source;
        }

        [Fact]
        public void ExampleSourceRunsTwiceAndTheSecondFindsNothingNew()
        {
            // The example pages are copied next to the history, and the configured exampleNews
            // source from the Curiosity.getInstance() instance is pointed at the copy.
            foreach (string page in Directory.GetFiles(Path.Combine(ApplicationInfo.rootDir, "example")))
                File.Copy(page, Path.Combine(pages.dir, Path.GetFileName(page)));
            WebSource news = (WebSource)Curiosity.getInstance().theSources["exampleNews"];
            news.urlSource = new Uri(Path.Combine(pages.dir, "news.html")).AbsoluteUri;
            Assert.Equal(new[] { "new:First news|first.html|2026", "new:Second news|second.html|2026", "new:Third news|third.html|2026" }, run(news, true));
            // The same page against the same history must give no Info at all, and brokeInfo must
            // return false.
            Assert.Empty(run(news, false));

            ClonedWebSource older = (ClonedWebSource)Curiosity.getInstance().theSources["exampleNewsOlder"];
            older.urlSource = new Uri(Path.Combine(pages.dir, "news2.html")).AbsoluteUri;
            // The cloned source is expected to report Third news as new, even though exampleNews
            // already saw it in this history.
            Assert.Equal("new:Third news|third.html|2026", run(older, true)[0]);
        }

        [Fact]
        public void WithoutPivotTheNthValuesMakeAnItem()
        {
            // In the first run, without the slot prefix, the nth match of every slot forms item n.
            // b gives A and B, and i gives x1 and x2. e matches only once, so with outerxml the
            // first item gets "<em>&lt;y&gt;</em>" and the second gets an empty value.
            string url = pages.write("p.html", "<p><b>A</b><i>x1</i></p><p><b>B</b></p><p><i>x2</i><em>&lt;y&gt;</em></p>");
            Assert.Equal(new[] { "new:A|x1|<em>&lt;y&gt;</em>", "new:B|x2|" },
                run(source(url, false, "b //b", "i //i", "e //p[3]/em outerxml"), true));
            // In the second run, with the prefix, values are grouped by the p they sit under. The
            // first p gives A and x1, the second gives B only, and the third gives x2 and the em's
            // inner text "<y>" with an empty b.
            Assert.Equal(new[] { "new:A|x1|", "new:B||", "new:|x2|<y>" },
                run(source(url, true, "b /html/body/p/b", "i /html/body/p/i", "e /html/body/p/em"), true));
        }

        [Fact]
        public void DiffAndHistoryModes()
        {
            string url = pages.write("l.html", "<ul><li><b>1</b>a</li><li><b>2</b>b</li></ul>");
            // The text slot takes each li's whole inner text, so the key 1 with the text "a" gives
            // the value "1a".
            WebSource full = source(url, true, "key /html/body/ul/li/b", "text /html/body/ul/li");
            full.diffMode = InfoSourceSchema.DiffModeTypes.Full;
            WebSource keepAll = source(url, true, "key /html/body/ul/li/b", "text /html/body/ul/li");
            keepAll.historyMode = InfoSourceSchema.HistoryModeTypes.KeepAll;
            run(full, true);
            run(keepAll, true);
            pages.write("l.html", "<ul><li><b>1</b>a</li><li><b>3</b>c</li></ul>");
            // Full diff mode reports every current item, the unchanged ones included.
            Assert.Equal(new[] { "unchanged:1|1a", "new:3|3c" }, run(full, true));
            run(keepAll, true);
            pages.write("l.html", "<ul><li><b>1</b>changed</li><li><b>2</b>b</li></ul>");
            // In Full mode, key 2 was missing from the previous page, so it comes back as new.
            Assert.Equal(new[] { "changed:1|1changed", "new:2|2b" }, run(full, true));
            // KeepAll has the default diff mode. Key 2, dropped from the page one run earlier, is
            // expected not to count as new, and only the changed item is reported.
            Assert.Equal(new[] { "changed:1|1changed" }, run(keepAll, true));

            // checkUpToDate is a static flag, so it is put back in finally; otherwise later tests
            // would run with the history check off. With the flag off, both items of the unchanged
            // page are reported.
            Curiosity.checkUpToDate = false;
            try { Assert.Equal(2, run(keepAll, true).Length); }
            finally { Curiosity.checkUpToDate = true; }
        }

        [Fact]
        public void CuriosityXmlIsWrittenAndReadAgainAlike()
        {
            // The configuration is copied into the temporary folder because save writes back to
            // the file it was loaded from.
            string file = Path.Combine(pages.dir, "Curiosity.xml");
            File.Copy(Path.Combine(ApplicationInfo.rootDir, "Curiosity.xml"), file);
            Curiosity first = new Curiosity(file);
            first.save();
            string written = File.ReadAllText(file);
            Curiosity second = new Curiosity(file);
            second.save();
            // The text of the first save must match the text of the second, which was loaded from
            // that first save.
            Assert.Equal(written, File.ReadAllText(file));
            ClonedWebSource older = (ClonedWebSource)second.theSources["exampleNewsOlder"];
            // After loading, the clone refers to the very object registered as exampleNews, not to
            // a copy of it.
            Assert.Same(second.theSources["exampleNews"], older.theCloner);
            Assert.Equal(new object[] { older }, second.findClonedWebSources(older.theCloner).ToArray());
            Assert.Equal("xsl/report.xsl", older.theCloner.xslOverride["mailAdmin"]);
            // The last slot's regexp is expected to capture the year in group 1.
            Assert.Equal("2026", older.theCloner.slots.Values.Cast<InfoSlot>().Last().regexp.Match("2026-01-01").Groups[1].Value);
            Assert.Contains("<xsl>xsl/justChanged.xsl</xsl>", written);
        }

        [Fact]
        public void MailProviderDeliversTheReport()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The listener starts accepting before the report is sent. received.Result then waits
            // until the client sends QUIT or closes the connection.
            Task<string> received = Task.Run(() => receiveMail(listener));
            WebSource news = source(pages.write("m.html", "<ul><li>Mailed item</li><li>Other</li></ul>"), false, "text //li");
            news.theOptions.smtpPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            news.label = "Mailed";
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<Curiosity><providerTemplates><provider id='t'><xsl>xsl/report.xsl</xsl></provider></providerTemplates><provider template='t'><recipients>a@localhost; b@localhost</recipients></provider></Curiosity>");
            news.anonProviders.Add(new providers.InfoProviderMail((XmlElement)doc.DocumentElement.LastChild));
            XmlElement set = infoSet();
            news.getBroker(history).brokeInfo(set);
            news.doActions(set.OwnerDocument);
            string mail = received.Result;
            listener.Stop();
            Assert.Contains("RCPT TO:<b@localhost>", mail);
            Assert.Contains("Subject: Curiosity: Mailed", mail);
            Assert.Contains("<td>Mailed item</td>", mail);
        }

        /// <summary>
        /// Answers a single connection as a minimal SMTP server. It sends a 220 greeting and then
        /// 250 to each command. DATA gets 354, after which message lines get no reply until the
        /// lone "." gets 250. QUIT gets 221.
        /// </summary>
        static string receiveMail(TcpListener listener)
        {
            StringBuilder received = new StringBuilder();
            using (TcpClient client = listener.AcceptTcpClient())
            {
                StreamReader reader = new StreamReader(client.GetStream());
                StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                writer.WriteLine("220 test");
                bool inData = false;
                // The QUIT test sits in the loop condition, so the QUIT line is never appended.
                // Every other line is recorded, the message body included.
                for (string line; (line = reader.ReadLine()) != null && !line.StartsWith("QUIT"); received.AppendLine(line))
                    if (inData ? line == "." : line.StartsWith("DATA"))
                    {
                        writer.WriteLine(inData ? "250 ok" : "354 go");
                        inData = !inData;
                    }
                    else if (!inData)
                        writer.WriteLine("250 ok");
                writer.WriteLine("221 bye");
            }
            return received.ToString();
        }
    }
}
