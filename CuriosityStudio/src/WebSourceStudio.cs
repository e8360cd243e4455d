/*
 * Main window of the studio. The top bar picks a web source and a URL, the left SlotBox shows the
 * source's slots, and the split area shows the raw page above and xpath matches below. Choosing a
 * source loads its slots and URL. Load parses the page into activeDocument, which Search needs.
 * Properties opens a dialog whose accepted values applyProperties writes into the source, its
 * providers and its clones. Edits only add '*' to the title; Save writes them.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

using com.ixteRio.ant;
using com.ixteRio.providers;
using com.ixteRio.studio.slotviewer;

namespace com.ixteRio.studio {
  /// <summary>
  /// The studio's main window: choose a web source of Curiosity.xml, load a page as the active
  /// document, search it with xpaths, edit the source's slots and properties, save.
  /// </summary>
  public class WebSourceStudio : Form {
    public ComboBox cb_sources = new ComboBox();
    public TextBox tb_url = new TextBox();
    public ComboBox cb_xpath = new ComboBox();
    public TextBox tb_page = new TextBox();
    public ListBox lb_matches = new ListBox();
    public SlotBox slotBox = new SlotBox();
    public ToolStripStatusLabel l_status = new ToolStripStatusLabel();
    /// <summary>
    /// The URL of the active document, null until a page is loaded.
    /// </summary>
    public Uri webSourceUrl = null;
    public WebSource theSource = null;
    public bool sourceChanged = false;
    /// <summary>
    /// Parsed form of the last loaded page. searchDomXPath refuses to run while it is null.
    /// </summary>
    private XPathNavigator activeDocument = null;

    public WebSourceStudio() {
      Text = Curiosity.appName + " Studio";
      ClientSize = new Size(1000, 640);
      StartPosition = FormStartPosition.CenterScreen;

      SplitContainer split = new SplitContainer();
      split.Dock = DockStyle.Fill;
      split.Orientation = Orientation.Horizontal;
      split.SplitterDistance = 380;
      tb_page.Multiline = true;
      tb_page.ReadOnly = true;
      tb_page.ScrollBars = ScrollBars.Both;
      tb_page.WordWrap = false;
      tb_page.Dock = DockStyle.Fill;
      lb_matches.Dock = DockStyle.Fill;
      split.Panel1.Controls.Add(tb_page);
      split.Panel2.Controls.Add(lb_matches);
      Controls.Add(split);

      slotBox.Dock = DockStyle.Left;
      slotBox.Width = 330;
      slotBox.theStudio = this;
      slotBox.SelectedSlotChanged += new EventHandler(slotBox_SelectedSlotChanged);
      slotBox.SlotDoubleClick += new EventHandler(slotBox_SlotDoubleClick);
      slotBox.SlotChanged += new EventHandler(slotBox_SlotChanged);
      Controls.Add(slotBox);

      Panel top = new Panel();
      top.Dock = DockStyle.Top;
      top.Height = 64;
      cb_sources.DropDownStyle = ComboBoxStyle.DropDownList;
      cb_sources.Sorted = true;
      cb_sources.SelectedIndexChanged += new EventHandler(cb_sources_SelectedIndexChanged);
      place(top, new Label(), "Source:", 8, 10, 60);
      place(top, cb_sources, null, 70, 6, 200);
      place(top, new Label(), "URL:", 280, 10, 40);
      place(top, tb_url, null, 320, 6, 390);
      // The handlers read the boxes when clicked, so the text current at that moment is used.
      place(top, new Button(), "&Load", 715, 5, 80).Click += delegate { loadPage(tb_url.Text.Trim()); };
      place(top, new Button(), "&Properties", 800, 5, 95).Click += delegate { editProperties(); };
      place(top, new Button(), "&Save", 900, 5, 80).Click += delegate { save(); };
      place(top, new Label(), "XPath:", 8, 40, 60);
      place(top, cb_xpath, null, 70, 36, 640);
      place(top, new Button(), "Searc&h", 715, 35, 80).Click += delegate { searchDomXPath(cb_xpath.Text); };
      Controls.Add(top);

      StatusStrip status = new StatusStrip();
      status.Items.Add(l_status);
      Controls.Add(status);

      // Only plain web sources are listed; cloned web sources are left out.
      foreach (InfoSourceSchema source in Curiosity.getInstance().theSources.Values)
        if (source is WebSource && !(source is ClonedWebSource))
          cb_sources.Items.Add(source);
      // Setting index 0 fires SelectedIndexChanged, which loads the first source in sorted display
      // order. With no sources, nothing is loaded and theSource stays null.
      if (cb_sources.Items.Count > 0)
        cb_sources.SelectedIndex = 0;
    }

    /// <summary>
    /// Returns the control so a caller can attach a Click handler in the same statement. A null
    /// text leaves the control's text unchanged.
    /// </summary>
    private Control place(Panel aPanel, Control aControl, string aText, int left, int top, int width) {
      if (aText != null)
        aControl.Text = aText;
      aControl.Location = new Point(left, top);
      aControl.Width = width;
      aPanel.Controls.Add(aControl);
      return aControl;
    }

    private void cb_sources_SelectedIndexChanged(object sender, EventArgs e) {
      loadSource((WebSource)cb_sources.SelectedItem);
    }

    public void loadSource(WebSource aSource) {
      theSource = aSource;
      slotBox.loadSlots(aSource.slots.Values, aSource);
      // A web point's URL takes the place of urlSource. loadPage fetches through the web point
      // only when the URL is exactly that one.
      tb_url.Text = aSource.webPoint != null ? aSource.webPoint.getUrl() : aSource.urlSource;
      statusInfo("Source '" + aSource.schemaName + "': " + aSource.slots.Count + " slot(s).");
    }

    /// <summary>
    /// Fetches and parses the page as the batch run does (the source's login, web point and
    /// content type) and makes it the active document.
    /// </summary>
    public void loadPage(string aUrl) {
      // A failure in login, fetch, parse or Uri creation is caught and shown as a warning in the
      // status bar.
      try {
        WebAgent agent = new WebAgent();
        if (theSource.authenticator != null)
          theSource.authenticator.login(agent);
        // If the URL box was edited away from the web point's URL, the page is fetched with a
        // plain get.
        string page = theSource.webPoint != null && theSource.webPoint.getUrl().Equals(aUrl) ? theSource.webPoint.fetch(agent) : agent.get(aUrl);
        activeDocument = WebSource.parse(page, theSource.contentType);
        webSourceUrl = new Uri(aUrl);
        // Line ends are folded to \n and then widened to \r\n. Pages with \n, \r\n or both then
        // show as separate lines in the TextBox, with no doubled \r.
        tb_page.Text = page.Replace("\r\n", "\n").Replace("\n", "\r\n");
        statusInfo("Loaded " + aUrl);
      } catch (Exception ex) {
        statusWarn("Cannot load '" + aUrl + "': " + ex.Message);
      }
    }

    /// <summary>
    /// Lists the text of each node the xpath selects on the active document.
    /// </summary>
    public void searchDomXPath(string anXPath) {
      // Cleared first, so the list is empty even when no page is loaded or the xpath is invalid.
      lb_matches.Items.Clear();
      if (activeDocument == null) {
        statusWarn("Please, load a page first.");
        return;
      }
      try {
        foreach (XPathNavigator node in activeDocument.Select(anXPath))
          lb_matches.Items.Add(node.Name + ": " + WebSource.valueOf(node, "", null));
        // Reached only when the search succeeded. The xpath goes to the top of the history once,
        // and a repeat is not added again.
        if (!cb_xpath.Items.Contains(anXPath))
          cb_xpath.Items.Insert(0, anXPath);
        statusInfo(lb_matches.Items.Count + " match(es) of " + anXPath);
      } catch (XPathException ex) {
        statusWarn("Invalid xpath: " + ex.Message);
      }
    }

    public void statusWarn(string aMessage) {
      l_status.ForeColor = Color.DarkRed;
      l_status.Text = aMessage;
    }

    private void statusInfo(string aMessage) {
      l_status.ForeColor = SystemColors.ControlText;
      l_status.Text = aMessage;
    }

    private void slotBox_SelectedSlotChanged(object sender, EventArgs e) {
      statusInfo("Slot '" + slotBox.selectedSlot.theSlot.slotName + "': " + slotBox.selectedSlot.theSlot.xpath);
    }

    private void slotBox_SlotDoubleClick(object sender, EventArgs e) {
    }

    /// <summary>
    /// Marks the source as changed and adds '*' to the title; save clears both.
    /// </summary>
    private void slotBox_SlotChanged(object sender, EventArgs e) {
      sourceChanged = true;
      Text = Curiosity.appName + " Studio *";
    }

    public void editProperties() {
      WebSourceProperties properties = new WebSourceProperties(theSource, Curiosity.getInstance(), this);
      // Values are applied only on OK and only when the dialog finds its cloned names unique;
      // otherwise the source is left as it was.
      if (properties.ShowDialog(this) == DialogResult.OK && properties.allClonedAreUnique())
        applyProperties(properties);
    }

    /// <summary>
    /// Writes the accepted values of the dialog to the source and its clones.
    /// </summary>
    public void applyProperties(WebSourceProperties aDialog) {
      Curiosity curiosity = Curiosity.getInstance();
      string name = aDialog.tb_source_name.Text.Trim();
      // A new name must be valid and not used by any source. If it is not, a warning is shown, but
      // the properties below are still applied.
      if (!name.Equals(theSource.schemaName)) {
        if (!InfoSourceSchema.isValidSourceName(name) || curiosity.theSources.Contains(name))
          statusWarn("Invalid or duplicated source name: '" + name + "'.");
        else {
          // theSources keeps insertion order. The entry is reinserted at its old index under the
          // new name, so the source keeps its position.
          int index = new System.Collections.ArrayList(curiosity.theSources.Values).IndexOf(theSource);
          curiosity.theSources.RemoveAt(index);
          curiosity.theSources.Insert(index, name, theSource);
          theSource.schemaName = name;
          // Reassigning the item makes the combo show the new name.
          cb_sources.Items[cb_sources.SelectedIndex] = theSource;
        }
      }
      theSource.label = aDialog.tb_label.Text.Trim();
      // Fields the dialog has disabled leave the source's value unchanged.
      if (aDialog.tb_url.Enabled)
        theSource.urlSource = aDialog.tb_url.Text.Trim();
      if (aDialog.tb_next_step.Enabled) {
        string nextStep = aDialog.tb_next_step.Text.Trim();
        // An empty box removes every next step. Otherwise the first step is created as "next" or
        // has its xpath replaced, and any further steps stay.
        if (nextStep.Length == 0)
          theSource.nextSteps.Clear();
        else if (theSource.getFirstNextstep() == null)
          theSource.nextSteps.Add(new InfoSlot("next") { xpath = nextStep });
        else
          theSource.getFirstNextstep().xpath = nextStep;
      }
      theSource.mayUseSlotPrefix = aDialog.cb_prefix.Checked;
      if (aDialog.cb_contentType.SelectedItem != null)
        theSource.contentType = (string)aDialog.cb_contentType.SelectedItem;
      theSource.diffMode = aDialog.cb_fullDiffMode.Checked ? InfoSourceSchema.DiffModeTypes.Full : InfoSourceSchema.DiffModeTypes.Light;
      theSource.historyMode = aDialog.cb_historyKeepAll.Checked ? InfoSourceSchema.HistoryModeTypes.KeepAll : InfoSourceSchema.HistoryModeTypes.KeepLast;

      // The xsl box serves the assigned named providers when there are some, else the mail provider.
      string xsl = aDialog.tb_xsl.Text.Trim();
      // Both collections are rebuilt from the dialog, so an unassigned provider loses its
      // activation and its xsl override.
      theSource.namedProvidersActivated.Clear();
      theSource.xslOverride.Clear();
      foreach (string providerName in aDialog.lb_assigned_providers.Items) {
        theSource.namedProvidersActivated.Add((IProvider)curiosity.namedProviders[providerName]);
        if (xsl.Length > 0)
          theSource.xslOverride[providerName] = xsl;
      }
      InfoProviderMail mail = aDialog.theMailProvider;
      // A mail provider is created only when the source had none and addresses were typed. Its
      // element belongs to the templates' document, so templateOf can find providerMail there.
      // Without templates, a new empty document is used and no template is found.
      if (mail == null && aDialog.tb_emails.Text.Trim().Length > 0) {
        XmlDocument templates = curiosity.providerTemplates != null ? curiosity.providerTemplates.OwnerDocument : new XmlDocument();
        XmlElement config = templates.CreateElement("provider");
        config.SetAttribute("template", "providerMail");
        mail = new InfoProviderMail(config);
        theSource.anonProviders.Add(mail);
      }
      if (mail != null) {
        mail.recipients = aDialog.tb_emails.Text.Trim();
        mail.disabled = aDialog.cb_disabled.Checked;
        // Checking "just alert" switches to the providerMailJustChanged template. Unchecking turns
        // only that template back into providerMail, so any other template is kept.
        if (aDialog.cb_just_alert.Checked)
          mail.providerTagTemplate = "providerMailJustChanged";
        else if ("providerMailJustChanged".Equals(mail.providerTagTemplate))
          mail.providerTagTemplate = "providerMail";
        // With named providers assigned, the mail provider's xsl keeps its earlier value.
        if (aDialog.lb_assigned_providers.Items.Count == 0)
          mail.xsl = xsl;
      }
      aDialog.applyChangesToCloned();
      // Reuses the slot-change handler to mark the window as unsaved.
      slotBox_SlotChanged(this, EventArgs.Empty);
      statusInfo("Properties of '" + theSource.schemaName + "' applied.");
    }

    /// <summary>
    /// Writes Curiosity.xml.
    /// </summary>
    public void save() {
      Curiosity.getInstance().save();
      // The flag and title are cleared only after save returns; if save throws, the window stays
      // marked.
      sourceChanged = false;
      Text = Curiosity.appName + " Studio";
      statusInfo("Curiosity.xml saved.");
    }
  }
}
