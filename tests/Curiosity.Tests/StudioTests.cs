/*
 * Drives the studio's forms through their fields, using a WebSource over the LIST page added to
 * the shared Curiosity instance. The test loads the page and searches it with XPaths, then edits a
 * slot and the source's properties, including a clone. It then saves and checks the text written
 * to Curiosity.xml. The finally block restores the file's text and deletes the source and its
 * clones from Curiosity.
 */
using System;
using System.IO;
using com.ixteRio.studio;
using com.ixteRio.utils;
using Xunit;

namespace com.ixteRio.tests
{
    /// <summary>
    /// The studio's forms, created under Xvfb, on a source added to Curiosity; Curiosity.xml is
    /// put back as it was.
    /// </summary>
    public class StudioTests
    {
        [Fact]
        public void StudioEditsAWebSourceAndSavesIt()
        {
            Pages pages = new Pages();
            // The configuration is read before anything changes, because studio.save writes to
            // this file and finally puts this text back.
            string config = Path.Combine(ApplicationInfo.rootDir, "Curiosity.xml"), original = File.ReadAllText(config);
            Curiosity curiosity = Curiosity.getInstance();
            WebSource source = new WebSource(curiosity.theOptions) { schemaName = "studio" + UIDGenerator.getUid(), urlSource = pages.write("list.html", Pages.LIST) };
            source.addSlot(new InfoSlot("title") { xpath = "/html/body/ul/li/a" });
            source.addSlot(new InfoSlot("link") { xpath = "/html/body/ul/li/a/@href" });
            curiosity.theSources[source.schemaName] = source;
            try
            {
                using (new Splash()) { }
                WebSourceStudio studio = new WebSourceStudio();
                // Selecting the source in the combo box is expected to hand it to the slot box.
                studio.cb_sources.SelectedItem = source;
                Assert.Same(source, studio.slotBox.source);

                // Searching before any page is loaded only sets a status message.
                studio.searchDomXPath("//li");
                Assert.Equal("Please, load a page first.", studio.l_status.Text);
                studio.loadPage(studio.tb_url.Text);
                Assert.Equal(new Uri(source.urlSource), studio.webSourceUrl);
                studio.searchDomXPath("/html/body/ul/li/a/@href");
                // The third item belongs to the third li's href.
                Assert.Equal("a: c.html", studio.lb_matches.Items[2]);
                // A malformed XPath sets the status to "Invalid xpath…" instead of throwing.
                studio.searchDomXPath("/html/[");
                Assert.StartsWith("Invalid xpath", studio.l_status.Text);

                // The slot box's XPath text box is found by its control name, searching nested
                // controls as well.
                System.Windows.Forms.Control xpathBox = studio.slotBox.Controls.Find("tb_slotXPath", true)[0];
                xpathBox.Text = "";
                Assert.Equal("", xpathBox.Text);
                xpathBox.Text = "/html/body/ul/li/a";

                ((InfoSlot)source.slots["link"]).isPrimaryKey = true;
                // After these edits the studio is expected to flag the source as changed.
                Assert.True(studio.sourceChanged);

                WebSourceProperties properties = new WebSourceProperties(source, curiosity, studio);
                properties.tb_source_name.Text = source.schemaName + "_renamed";
                properties.tb_next_step.Text = "//a[@class='next']";
                properties.cb_fullDiffMode.Checked = true;
                properties.tb_emails.Text = "me@localhost";
                properties.cb_just_alert.Checked = true;
                properties.lb_cloned.Items.Add(new ClonedWebSource(curiosity.theOptions, source) { schemaName = source.schemaName + "_clone" });
                studio.applyProperties(properties);
                studio.save();

                string written = File.ReadAllText(config);
                // Nothing in the test sets batch, yet the attribute is expected as "true". The
                // Full diff mode comes from the checkbox.
                Assert.Contains("<webSource name=\"" + source.schemaName + "\" batch=\"true\" diffMode=\"Full\"", written);
                Assert.EndsWith("_renamed", source.schemaName);
                Assert.Contains("<slot name=\"link\" xpath=\"/html/body/ul/li/a/@href\" key=\"true\" />", written);
                Assert.Contains("<nextStep name=\"next\" xpath=\"//a[@class='next']\" />", written);
                // Just-alert with an email address is expected to give a provider using the
                // providerMailJustChanged template.
                Assert.Contains("<provider template=\"providerMailJustChanged\">", written);
                Assert.Contains("<recipients>me@localhost</recipients>", written);
                // The clone's name was built from the name before the rename. The cloner attribute
                // must carry the new name.
                Assert.Contains("<clonedWebSource name=\"" + source.schemaName.Replace("_renamed", "_clone") + "\" cloner=\"" + source.schemaName + "\"", written);

                // A new form lists the saved clone. It is renamed, and a new clone takes its old
                // name, so the registered object must move to the new name while a new clone is
                // registered under the old one.
                properties = new WebSourceProperties(source, curiosity, studio);
                ClonedWebSource renamed = (ClonedWebSource)properties.lb_cloned.Items[0];
                string cloneName = renamed.schemaName;
                object registered = curiosity.theSources[cloneName];
                renamed.schemaName = cloneName + "2";
                properties.lb_cloned.Items.Add(new ClonedWebSource(curiosity.theOptions, source) { schemaName = cloneName });
                studio.applyProperties(properties);
                Assert.Same(registered, curiosity.theSources[cloneName + "2"]);
                Assert.Equal(cloneName, ((ClonedWebSource)curiosity.theSources[cloneName]).schemaName);
            }
            finally
            {
                File.WriteAllText(config, original);
                // The clones are found while the source is still registered, and the source itself
                // is added so that one deleteSources call removes all of them.
                System.Collections.ArrayList added = curiosity.findClonedWebSources(source);
                added.Add(source);
                curiosity.deleteSources(added, false);
            }
        }
    }
}
