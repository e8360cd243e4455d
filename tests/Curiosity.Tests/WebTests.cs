/*
 * Starts the program as a web server on a free local port and drives its pages in order: the form,
 * wrapper discovery on a list page, creating a source, then attaching and running a disabled named
 * provider. Afterwards it checks the files the server wrote and runs the saved source from the
 * command line.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace com.ixteRio.tests
{
    /// <summary>
    /// Parsifal's pages over HTTP, served by "Curiosity.exe --server" in a folder of its own.
    /// </summary>
    public class WebTests
    {
        Pages pages = new Pages();

        [Fact]
        public void PagesTurnTheRecordsOfAPageIntoASourceThatRuns()
        {
            // Binding to port 0 lets the system pick a free port. The listener stops at once so
            // the server can take that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            pages.copyProgram("<Curiosity><options serverHost='localhost' serverPort='" + port + "' /><namedProviders>" +
                "<provider name='quiet'><disabled>true</disabled></provider></namedProviders><sources /></Curiosity>");
            Process server = pages.start("--server");
            try
            {
                WebClient web = new WebClient();
                string pagesUrl = "http://localhost:" + port + "/ParsifalWebResult/", form = null;
                // The server needs time to start, so the form is polled every 100 ms. The error is
                // rethrown after about a hundred failed tries.
                for (int i = 0; form == null; i++)
                    try { form = web.DownloadString(pagesUrl + "ParsifalForm.rails"); }
                    catch (WebException) { if (i > 100) throw; Thread.Sleep(100); }
                Assert.Contains("discoverWrappers.rails?isLuckyRun=true&amp;aUrl=", form);

                string url = Uri.EscapeDataString(pages.write("list.html", Pages.LIST));
                // Without isLuckyRun the page lists candidate wrappers. With it, the page shows
                // the extracted rows.
                Assert.Contains(">/html/body/ul/li</a> (2 slot(s), relevance 6)", web.DownloadString(pagesUrl + "discoverWrappers.rails?aUrl=" + url));
                string extract = web.DownloadString(pagesUrl + "discoverWrappers.rails?isLuckyRun=true&aUrl=" + url);
                Assert.Contains("<tr><td>Two</td><td>b.html</td></tr>", extract);

                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // The wrapper id is taken from the hidden field on the extract page. Slot 0 is
                // kept as "title" and slot 1 is discarded.
                string created = web.UploadString(pagesUrl + "createSource.rails", "theSource.url=" + url + "&slot_0=title&slot_1=discard&theSource.wrapperId=" +
                    Regex.Match(extract, "theSource.wrapperId\" value=\"([^\"]+)").Groups[1].Value);
                Assert.Contains("<option>quiet</option>", created);
                string sourceId = Regex.Match(created, "theSource.sourceId\" value=\"([^\"]+)").Groups[1].Value;
                web.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                Assert.Contains("Provider added", web.UploadString(pagesUrl + "addNamedProviders.rails", "theSource.sourceId=" + sourceId + "&theProviderId=quiet&runSource=true"));

                string config = File.ReadAllText(Path.Combine(pages.dir, "Curiosity.xml"));
                // The configuration now holds the title slot's XPath, the provider and the
                // generated-source tag.
                Assert.Contains("<slot name=\"title\" xpath=\"/html/body/ul/li/a\" />", config);
                Assert.Contains("<namedProvider name=\"quiet\" />", config);
                Assert.Contains("<tag>parsifalGenerated</tag>", config);
                Assert.Contains("<item key=\"Three\">Three</item>", File.ReadAllText(Path.Combine(pages.dir, "history.xml")));
                // Unknown ids give an error page.
                Assert.Contains("The page could not be made", web.DownloadString(pagesUrl + "extract.rails?aWrapperId=none&aSnapshotId=none"));
            }
            finally
            {
                // Killing the server in finally stops it from outliving a failed test.
                server.Kill();
            }
            // The generated source's name is read from the saved configuration. Running it from
            // the command line reports three items, all new.
            Assert.Contains(": 3 item(s), 3 new", pages.curiosity("--noutd -s " + Regex.Match(File.ReadAllText(Path.Combine(pages.dir, "Curiosity.xml")), "webSource name=\"([^\"]+)").Groups[1].Value));
        }
    }
}
