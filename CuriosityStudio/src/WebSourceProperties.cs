/*
 * Shows and edits one web source's settings in a modal dialog. The constructor fills the controls
 * from the WebSource, its named and anonymous providers, its mail provider and its registered
 * clones. OK, Cancel and Enter in the name or label box only set DialogResult and close; this
 * class never writes the main source's fields back, and its input controls are public. Clones are
 * edited through copies kept in copiedOrigClonedIndex. Within this class the source registry
 * changes only in applyChangesToCloned, which is public and, like allClonedAreUnique, is not
 * called here.
 */
namespace com.ixteRio.studio
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;

	using com.ixteRio.providers;
	using com.ixteRio.sources;
	using com.ixteRio.ant;

	public class WebSourceProperties : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label label1;
		/// <summary>
		/// Public, like the other edited input controls, because this class copies none of their
		/// values back into theWebSource.
		/// </summary>
		public System.Windows.Forms.TextBox tb_source_name;
		private System.Windows.Forms.Button b_ok;
		private System.Windows.Forms.Button b_cancel;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label4;
		public System.Windows.Forms.TextBox tb_url;
		public System.Windows.Forms.TextBox tb_next_step;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.GroupBox groupBox3;
		public System.Windows.Forms.ListBox lb_assigned_providers;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.ListBox lb_available_providers;
		private System.Windows.Forms.Button b_remove_provider;
		private System.Windows.Forms.GroupBox groupBox4;
		public System.Windows.Forms.CheckBox cb_just_alert;
		public System.Windows.Forms.TextBox tb_emails;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.Label label6;
		public System.Windows.Forms.TextBox tb_xsl;
		public System.Windows.Forms.CheckBox cb_disabled;
		public System.Windows.Forms.CheckBox cb_fullDiffMode;
		public System.Windows.Forms.CheckBox cb_prefix;
		private System.Windows.Forms.GroupBox groupBox5;
		private System.Windows.Forms.Button b_clonedAdd;
		public System.Windows.Forms.ListBox lb_cloned;
		private System.Windows.Forms.Button b_clonedEdit;
		private System.Windows.Forms.Button b_clonedDelete;
		private System.Windows.Forms.Label l_anonProviders;
		public System.Windows.Forms.CheckBox cb_historyKeepAll;
		private System.Windows.Forms.Label l_tip;
		private System.Windows.Forms.LinkLabel l_tipLink;
		private System.Windows.Forms.PictureBox pb_loginPresent;
		private System.Windows.Forms.ToolTip theToolTip;
		private System.Windows.Forms.PictureBox pb_wpPost;
		private System.Windows.Forms.Button b_getStudioUrl;
		public System.Windows.Forms.ComboBox cb_contentType;
		private System.Windows.Forms.Label l_contentType;
		private System.Windows.Forms.Label label3;
		public System.Windows.Forms.TextBox tb_label;
		private System.Windows.Forms.Button b_add_provider;

		/// <summary>
		/// The source being shown, set once by the constructor. It is also the cloner for new
		/// clones and the source whose registered clones are listed.
		/// </summary>
		private WebSource theWebSource = null;
		private Curiosity theCuriosity = null;
		/// <summary>
		/// Supplies webSourceUrl, the URL that b_getStudioUrl pastes; a null value leaves that
		/// button disabled.
		/// </summary>
		private WebSourceStudio theStudio = null;
		/// <summary>
		/// Set by the constructor to the first anonymous provider whose type is exactly
		/// InfoProviderMail. It stays null when there is no such provider.
		/// </summary>
		public InfoProviderMail theMailProvider = null;
		/// <summary>
		/// Maps each working copy shown in lb_cloned to the registered clone it was made from.
		/// Edits touch only the copies, so the registered clones stay unchanged until
		/// applyChangesToCloned runs. A clone added in this dialog has no entry here.
		/// </summary>
		private Hashtable copiedOrigClonedIndex = new Hashtable();

		public WebSourceProperties(WebSource _theWebSource, Curiosity _theCuriosity, WebSourceStudio _theStudio)
		{
			// Must run first, since every following step writes to controls that it creates.
			InitializeComponent();

			theWebSource = _theWebSource;
			theCuriosity = _theCuriosity;
			theStudio = _theStudio;

			// content type combo
			cb_contentType.Items.AddRange(SourceContentType.types);
			// The types must be added before this, because SelectedItem can only select an item
			// that is already in the list.
			cb_contentType.SelectedItem = theWebSource.contentType;

			tb_source_name.Text = theWebSource.schemaName;
			// The label box is left empty when the label equals the name, so an unchanged label is
			// not shown twice.
			tb_label.Text = theWebSource.schemaName.Equals(theWebSource.label) ? "" : theWebSource.label;
			// Both check boxes start unchecked in the designer, so only the matching mode has to
			// set them.
			if (theWebSource.diffMode == InfoSourceSchema.DiffModeTypes.Full)
				cb_fullDiffMode.Checked = true;
			if (theWebSource.historyMode == InfoSourceSchema.HistoryModeTypes.KeepAll)
				cb_historyKeepAll.Checked = true;
			// A POST web point fixes the URL. The box is disabled and shows the web point's URL.
			if (theWebSource.webPoint != null && theWebSource.webPoint.pointType() == WebPointTypes.MethodPost)
			{
				webPointIsPost();
			}
			else
			{
				// This check comes before the comparison below, which reads webSourceUrl only
				// while the button is still enabled. A null studio URL is therefore never
				// dereferenced.
				if (theStudio.webSourceUrl == null)
					b_getStudioUrl.Enabled = false;
				if (theWebSource.urlSource != null && theWebSource.urlSource.Length > 0)
				{
					tb_url.Text = theWebSource.urlSource;
					// Pasting the studio URL would change nothing here, so the button is disabled.
					if (b_getStudioUrl.Enabled && theStudio.webSourceUrl.ToString().Equals(theWebSource.urlSource))
						b_getStudioUrl.Enabled = false;
				}
			}

			// A single text box can hold only one xpath. With several next steps it is disabled
			// and shows a notice instead.
			if (theWebSource.getAllNextsteps().Count > 1)
			{
				tb_next_step.Text = "Multiple nextsteps defined.";
				tb_next_step.Enabled = false;
			}
			else
			{
				// With zero or one next step, the first is shown. If there is none, the box stays
				// empty.
				InfoSlot anExplicitNextstep = theWebSource.getFirstNextstep();
				if (anExplicitNextstep != null)
					tb_next_step.Text = anExplicitNextstep.xpath;
			}
			cb_prefix.Checked = theWebSource.mayUseSlotPrefix;

			// Every named provider is listed, including those already assigned;
			// b_add_provider_Click skips names that are already in the assigned list.
			foreach (IProvider provider in theCuriosity.namedProviders.Values)
				lb_available_providers.Items.Add(provider.providerName);
			string aProviderXSL = "";
			// Each pass overwrites aProviderXSL, so the XSL shown comes from the last activated
			// provider, even when that value is null or empty.
			foreach (IProvider provider in theWebSource.namedProvidersActivated)
			{
				lb_assigned_providers.Items.Add(provider.providerName);
				aProviderXSL = (string)theWebSource.xslOverride[provider.providerName];
			}
			if (lb_assigned_providers.Items.Count > 0)
				b_remove_provider.Enabled = true;
			if (aProviderXSL != null && aProviderXSL.Length > 0)
				tb_xsl.Text = aProviderXSL;

			bool mailProviderExists = false;
			foreach (IProvider aProvider in theWebSource.anonProviders)
			{
				// Requires the exact type, so subclasses of InfoProviderMail are not treated as
				// the mail provider. Only the first match fills the mail fields.
				if (aProvider.GetType().Equals(typeof(InfoProviderMail)))
				{
					theMailProvider = (InfoProviderMail)aProvider;
					if ("providerMailJustChanged".Equals(theMailProvider.providerTagTemplate))
						cb_just_alert.Checked = true;
					// The mail XSL is shown only if no named-provider override filled the box
					// first and the XSL was not taken from a template.
					if (tb_xsl.Text.Length == 0 && !InfoProvider.tagIsFromTemplate("xsl", theMailProvider.originalConfig))
					{
						tb_xsl.Text = theMailProvider.xsl;
					}

					tb_emails.Text = theMailProvider.recipients;
					cb_disabled.Checked = theMailProvider.disabled;
					mailProviderExists = true;
					break;
				}
			}

			// The mail provider already has its own group, so it is left out of the anonymous
			// count. Example: 3 anonymous providers, one of them mail, gives "#2".
			int aNumAnonProviders = theWebSource.anonProviders.Count - (mailProviderExists ? 1 : 0);
			if (aNumAnonProviders > 0)
			{
				l_anonProviders.Visible = true;
				l_anonProviders.Text = "[The source has #" + aNumAnonProviders + " anonymous provider(s)]";
			}

			// The lock icon is shown whether or not the POST branch ran above.
			if (theWebSource.authenticator != null)
				pb_loginPresent.Visible = true;

			// Runs last, so the clone copies and their map exist before the user can interact with
			// the dialog.
			loadClonedSources();
		}
		/// <summary>
		/// The studio URL cannot replace a POST web point's URL, so the paste button is disabled.
		/// </summary>
		private void webPointIsPost()
		{
			b_getStudioUrl.Enabled	= false;
			tb_url.Enabled			= false;
			// The URL comes from the web point, not from urlSource.
			tb_url.Text = theWebSource.webPoint.getUrl();
			// The tooltip repeats the URL, which can still be read on hover while the box is
			// disabled.
			theToolTip.SetToolTip(this.tb_url, tb_url.Text);
			// With no lock icon shown, the POST icon takes the lock icon's place so no gap is
			// left.
			if (theWebSource.authenticator == null)
				pb_wpPost.Location = pb_loginPresent.Location;
			pb_wpPost.Visible = true;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WebSourceProperties));
			this.b_ok = new System.Windows.Forms.Button();
			this.b_cancel = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.tb_source_name = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tb_url = new System.Windows.Forms.TextBox();
			this.tb_next_step = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.l_tipLink = new System.Windows.Forms.LinkLabel();
			this.l_tip = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.lb_assigned_providers = new System.Windows.Forms.ListBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.lb_available_providers = new System.Windows.Forms.ListBox();
			this.b_remove_provider = new System.Windows.Forms.Button();
			this.b_add_provider = new System.Windows.Forms.Button();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.cb_disabled = new System.Windows.Forms.CheckBox();
			this.cb_just_alert = new System.Windows.Forms.CheckBox();
			this.tb_emails = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.tb_xsl = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.cb_fullDiffMode = new System.Windows.Forms.CheckBox();
			this.cb_prefix = new System.Windows.Forms.CheckBox();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.b_clonedDelete = new System.Windows.Forms.Button();
			this.b_clonedEdit = new System.Windows.Forms.Button();
			this.lb_cloned = new System.Windows.Forms.ListBox();
			this.b_clonedAdd = new System.Windows.Forms.Button();
			this.l_anonProviders = new System.Windows.Forms.Label();
			this.cb_historyKeepAll = new System.Windows.Forms.CheckBox();
			this.theToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.pb_wpPost = new System.Windows.Forms.PictureBox();
			this.pb_loginPresent = new System.Windows.Forms.PictureBox();
			this.b_getStudioUrl = new System.Windows.Forms.Button();
			this.cb_contentType = new System.Windows.Forms.ComboBox();
			this.l_contentType = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.tb_label = new System.Windows.Forms.TextBox();
			this.groupBox1.SuspendLayout();
			this.groupBox3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.groupBox5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pb_wpPost)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pb_loginPresent)).BeginInit();
			this.SuspendLayout();
			// 
			// b_ok
			// 
			this.b_ok.Location = new System.Drawing.Point(444, 496);
			this.b_ok.Name = "b_ok";
			this.b_ok.Size = new System.Drawing.Size(75, 23);
			this.b_ok.TabIndex = 14;
			this.b_ok.Text = "&OK";
			this.b_ok.Click += new System.EventHandler(this.b_ok_Click);
			// 
			// b_cancel
			// 
			this.b_cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.b_cancel.Location = new System.Drawing.Point(540, 496);
			this.b_cancel.Name = "b_cancel";
			this.b_cancel.Size = new System.Drawing.Size(75, 23);
			this.b_cancel.TabIndex = 15;
			this.b_cancel.Text = "&Cancel";
			this.b_cancel.Click += new System.EventHandler(this.b_cancel_Click);
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(12, 14);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(80, 16);
			this.label1.TabIndex = 20;
			this.label1.Text = "Name:";
			// 
			// tb_source_name
			// 
			this.tb_source_name.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tb_source_name.Location = new System.Drawing.Point(114, 12);
			this.tb_source_name.Name = "tb_source_name";
			this.tb_source_name.Size = new System.Drawing.Size(270, 20);
			this.tb_source_name.TabIndex = 0;
			this.tb_source_name.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tb_source_name_KeyUp);
			this.tb_source_name.MouseUp += new System.Windows.Forms.MouseEventHandler(this.tb_source_name_MouseUp);
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(12, 74);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(42, 12);
			this.label2.TabIndex = 11;
			this.label2.Text = "URL:";
			// 
			// tb_url
			// 
			this.tb_url.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tb_url.Location = new System.Drawing.Point(114, 70);
			this.tb_url.Name = "tb_url";
			this.tb_url.Size = new System.Drawing.Size(241, 20);
			this.tb_url.TabIndex = 2;
			// 
			// tb_next_step
			// 
			this.tb_next_step.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tb_next_step.Location = new System.Drawing.Point(114, 104);
			this.tb_next_step.Name = "tb_next_step";
			this.tb_next_step.Size = new System.Drawing.Size(270, 20);
			this.tb_next_step.TabIndex = 4;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(12, 110);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(90, 12);
			this.label4.TabIndex = 17;
			this.label4.Text = "Next step xpath:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.l_tipLink);
			this.groupBox1.Controls.Add(this.l_tip);
			this.groupBox1.Controls.Add(this.groupBox3);
			this.groupBox1.Controls.Add(this.groupBox2);
			this.groupBox1.Controls.Add(this.b_remove_provider);
			this.groupBox1.Controls.Add(this.b_add_provider);
			this.groupBox1.Location = new System.Drawing.Point(12, 304);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(628, 162);
			this.groupBox1.TabIndex = 12;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Named providers";
			// 
			// l_tipLink
			// 
			this.l_tipLink.AutoSize = true;
			this.l_tipLink.Font = new System.Drawing.Font("Tahoma", 7.25F);
			this.l_tipLink.Location = new System.Drawing.Point(594, 144);
			this.l_tipLink.Name = "l_tipLink";
			this.l_tipLink.Size = new System.Drawing.Size(18, 12);
			this.l_tipLink.TabIndex = 37;
			this.l_tipLink.TabStop = true;
			this.l_tipLink.Text = "[?]";
			this.l_tipLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.l_tipLink_LinkClicked);
			// 
			// l_tip
			// 
			this.l_tip.AutoSize = true;
			this.l_tip.Font = new System.Drawing.Font("Tahoma", 7.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.l_tip.Location = new System.Drawing.Point(324, 144);
			this.l_tip.Name = "l_tip";
			this.l_tip.Size = new System.Drawing.Size(274, 12);
			this.l_tip.TabIndex = 36;
			this.l_tip.Text = "Tip: you can define more providers by editing Curiosity.xml";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.lb_assigned_providers);
			this.groupBox3.Location = new System.Drawing.Point(360, 18);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(252, 120);
			this.groupBox3.TabIndex = 1;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Assigned ";
			// 
			// lb_assigned_providers
			// 
			this.lb_assigned_providers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lb_assigned_providers.HorizontalScrollbar = true;
			this.lb_assigned_providers.Location = new System.Drawing.Point(3, 17);
			this.lb_assigned_providers.Name = "lb_assigned_providers";
			this.lb_assigned_providers.Size = new System.Drawing.Size(246, 95);
			this.lb_assigned_providers.Sorted = true;
			this.lb_assigned_providers.TabIndex = 0;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.lb_available_providers);
			this.groupBox2.Location = new System.Drawing.Point(16, 18);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(252, 120);
			this.groupBox2.TabIndex = 0;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Available";
			// 
			// lb_available_providers
			// 
			this.lb_available_providers.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lb_available_providers.HorizontalScrollbar = true;
			this.lb_available_providers.Location = new System.Drawing.Point(3, 17);
			this.lb_available_providers.Name = "lb_available_providers";
			this.lb_available_providers.Size = new System.Drawing.Size(246, 95);
			this.lb_available_providers.Sorted = true;
			this.lb_available_providers.TabIndex = 0;
			// 
			// b_remove_provider
			// 
			this.b_remove_provider.Enabled = false;
			this.b_remove_provider.Location = new System.Drawing.Point(296, 96);
			this.b_remove_provider.Name = "b_remove_provider";
			this.b_remove_provider.Size = new System.Drawing.Size(36, 30);
			this.b_remove_provider.TabIndex = 3;
			this.b_remove_provider.Text = "<<";
			this.b_remove_provider.Click += new System.EventHandler(this.b_remove_provider_Click);
			// 
			// b_add_provider
			// 
			this.b_add_provider.Location = new System.Drawing.Point(296, 54);
			this.b_add_provider.Name = "b_add_provider";
			this.b_add_provider.Size = new System.Drawing.Size(36, 30);
			this.b_add_provider.TabIndex = 2;
			this.b_add_provider.Text = ">>";
			this.b_add_provider.Click += new System.EventHandler(this.b_add_provider_Click);
			// 
			// groupBox4
			// 
			this.groupBox4.Controls.Add(this.cb_disabled);
			this.groupBox4.Controls.Add(this.cb_just_alert);
			this.groupBox4.Controls.Add(this.tb_emails);
			this.groupBox4.Controls.Add(this.label5);
			this.groupBox4.Location = new System.Drawing.Point(12, 220);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(628, 78);
			this.groupBox4.TabIndex = 11;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "Mail Provider";
			// 
			// cb_disabled
			// 
			this.cb_disabled.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_disabled.Location = new System.Drawing.Point(234, 22);
			this.cb_disabled.Name = "cb_disabled";
			this.cb_disabled.Size = new System.Drawing.Size(72, 18);
			this.cb_disabled.TabIndex = 1;
			this.cb_disabled.Text = "Disabled";
			// 
			// cb_just_alert
			// 
			this.cb_just_alert.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cb_just_alert.Location = new System.Drawing.Point(6, 22);
			this.cb_just_alert.Name = "cb_just_alert";
			this.cb_just_alert.Size = new System.Drawing.Size(174, 18);
			this.cb_just_alert.TabIndex = 0;
			this.cb_just_alert.Text = "Just alert, don\'t create reports";
			// 
			// tb_emails
			// 
			this.tb_emails.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tb_emails.Location = new System.Drawing.Point(102, 45);
			this.tb_emails.Name = "tb_emails";
			this.tb_emails.Size = new System.Drawing.Size(396, 21);
			this.tb_emails.TabIndex = 2;
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label5.Location = new System.Drawing.Point(6, 48);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(90, 13);
			this.label5.TabIndex = 23;
			this.label5.Text = "Send an email to:";
			// 
			// tb_xsl
			// 
			this.tb_xsl.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tb_xsl.Location = new System.Drawing.Point(114, 190);
			this.tb_xsl.Name = "tb_xsl";
			this.tb_xsl.Size = new System.Drawing.Size(270, 21);
			this.tb_xsl.TabIndex = 10;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label6.Location = new System.Drawing.Point(12, 193);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(63, 13);
			this.label6.TabIndex = 28;
			this.label6.Text = "Custom xsl:";
			// 
			// cb_fullDiffMode
			// 
			this.cb_fullDiffMode.AutoSize = true;
			this.cb_fullDiffMode.Location = new System.Drawing.Point(12, 164);
			this.cb_fullDiffMode.Name = "cb_fullDiffMode";
			this.cb_fullDiffMode.Size = new System.Drawing.Size(123, 17);
			this.cb_fullDiffMode.TabIndex = 8;
			this.cb_fullDiffMode.Text = "Notification: Full Diff";
			// 
			// cb_prefix
			// 
			this.cb_prefix.AutoSize = true;
			this.cb_prefix.Location = new System.Drawing.Point(12, 140);
			this.cb_prefix.Name = "cb_prefix";
			this.cb_prefix.Size = new System.Drawing.Size(106, 17);
			this.cb_prefix.TabIndex = 5;
			this.cb_prefix.Text = "Slots: Use Pivots";
			// 
			// groupBox5
			// 
			this.groupBox5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox5.Controls.Add(this.b_clonedDelete);
			this.groupBox5.Controls.Add(this.b_clonedEdit);
			this.groupBox5.Controls.Add(this.lb_cloned);
			this.groupBox5.Controls.Add(this.b_clonedAdd);
			this.groupBox5.Location = new System.Drawing.Point(402, 6);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(234, 185);
			this.groupBox5.TabIndex = 13;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "Cloned sources";
			// 
			// b_clonedDelete
			// 
			this.b_clonedDelete.Enabled = false;
			this.b_clonedDelete.Location = new System.Drawing.Point(168, 24);
			this.b_clonedDelete.Name = "b_clonedDelete";
			this.b_clonedDelete.Size = new System.Drawing.Size(54, 23);
			this.b_clonedDelete.TabIndex = 2;
			this.b_clonedDelete.Text = "&Delete";
			this.b_clonedDelete.Click += new System.EventHandler(this.b_clonedDelete_Click);
			// 
			// b_clonedEdit
			// 
			this.b_clonedEdit.Enabled = false;
			this.b_clonedEdit.Location = new System.Drawing.Point(90, 24);
			this.b_clonedEdit.Name = "b_clonedEdit";
			this.b_clonedEdit.Size = new System.Drawing.Size(54, 23);
			this.b_clonedEdit.TabIndex = 1;
			this.b_clonedEdit.Text = "&Edit";
			this.b_clonedEdit.Click += new System.EventHandler(this.b_clonedEdit_Click);
			// 
			// lb_cloned
			// 
			this.lb_cloned.Location = new System.Drawing.Point(12, 54);
			this.lb_cloned.Name = "lb_cloned";
			this.lb_cloned.Size = new System.Drawing.Size(210, 121);
			this.lb_cloned.Sorted = true;
			this.lb_cloned.TabIndex = 3;
			this.lb_cloned.DoubleClick += new System.EventHandler(this.lb_cloned_DoubleClick);
			// 
			// b_clonedAdd
			// 
			this.b_clonedAdd.Location = new System.Drawing.Point(12, 24);
			this.b_clonedAdd.Name = "b_clonedAdd";
			this.b_clonedAdd.Size = new System.Drawing.Size(54, 23);
			this.b_clonedAdd.TabIndex = 0;
			this.b_clonedAdd.Text = "&Add";
			this.b_clonedAdd.Click += new System.EventHandler(this.b_clonedAdd_Click);
			// 
			// l_anonProviders
			// 
			this.l_anonProviders.AutoSize = true;
			this.l_anonProviders.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.l_anonProviders.Location = new System.Drawing.Point(12, 478);
			this.l_anonProviders.Name = "l_anonProviders";
			this.l_anonProviders.Size = new System.Drawing.Size(134, 13);
			this.l_anonProviders.TabIndex = 33;
			this.l_anonProviders.Text = "# of anonymous providers";
			this.l_anonProviders.Visible = false;
			// 
			// cb_historyKeepAll
			// 
			this.cb_historyKeepAll.AutoSize = true;
			this.cb_historyKeepAll.Location = new System.Drawing.Point(150, 164);
			this.cb_historyKeepAll.Name = "cb_historyKeepAll";
			this.cb_historyKeepAll.Size = new System.Drawing.Size(105, 17);
			this.cb_historyKeepAll.TabIndex = 9;
			this.cb_historyKeepAll.Text = "History: Keep All";
			// 
			// pb_wpPost
			// 
			this.pb_wpPost.Image = global::CuriosityStudio.Properties.Resources.postVerb;
			this.pb_wpPost.Location = new System.Drawing.Point(71, 72);
			this.pb_wpPost.Name = "pb_wpPost";
			this.pb_wpPost.Size = new System.Drawing.Size(16, 16);
			this.pb_wpPost.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pb_wpPost.TabIndex = 36;
			this.pb_wpPost.TabStop = false;
			this.theToolTip.SetToolTip(this.pb_wpPost, "A POST verb is present (see Curiosity.xml for details)");
			this.pb_wpPost.Visible = false;
			// 
			// pb_loginPresent
			// 
			this.pb_loginPresent.Image = global::CuriosityStudio.Properties.Resources.lockIcon;
			this.pb_loginPresent.Location = new System.Drawing.Point(93, 72);
			this.pb_loginPresent.Name = "pb_loginPresent";
			this.pb_loginPresent.Size = new System.Drawing.Size(16, 16);
			this.pb_loginPresent.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.pb_loginPresent.TabIndex = 35;
			this.pb_loginPresent.TabStop = false;
			this.theToolTip.SetToolTip(this.pb_loginPresent, "An authentication method has been defined for this web source (see Curiosity.xml f" +
					"or details)");
			this.pb_loginPresent.Visible = false;
			// 
			// b_getStudioUrl
			// 
			this.b_getStudioUrl.AutoSize = true;
			this.b_getStudioUrl.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.b_getStudioUrl.Location = new System.Drawing.Point(361, 69);
			this.b_getStudioUrl.Name = "b_getStudioUrl";
			this.b_getStudioUrl.Size = new System.Drawing.Size(23, 23);
			this.b_getStudioUrl.TabIndex = 3;
			this.b_getStudioUrl.Text = "«";
			this.theToolTip.SetToolTip(this.b_getStudioUrl, "Paste the url of the active document");
			this.b_getStudioUrl.UseVisualStyleBackColor = true;
			this.b_getStudioUrl.Click += new System.EventHandler(this.b_getStudioUrl_Click);
			// 
			// cb_contentType
			// 
			this.cb_contentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cb_contentType.FormattingEnabled = true;
			this.cb_contentType.Location = new System.Drawing.Point(224, 140);
			this.cb_contentType.Name = "cb_contentType";
			this.cb_contentType.Size = new System.Drawing.Size(73, 21);
			this.cb_contentType.TabIndex = 7;
			// 
			// l_contentType
			// 
			this.l_contentType.AutoSize = true;
			this.l_contentType.Location = new System.Drawing.Point(147, 144);
			this.l_contentType.Name = "l_contentType";
			this.l_contentType.Size = new System.Drawing.Size(75, 13);
			this.l_contentType.TabIndex = 6;
			this.l_contentType.Text = "Content type:";
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 44);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(36, 13);
			this.label3.TabIndex = 38;
			this.label3.Text = "Label:";
			// 
			// tb_label
			// 
			this.tb_label.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tb_label.Location = new System.Drawing.Point(114, 40);
			this.tb_label.Name = "tb_label";
			this.tb_label.Size = new System.Drawing.Size(270, 20);
			this.tb_label.TabIndex = 1;
			this.tb_label.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tb_label_KeyUp);
			// 
			// WebSourceProperties
			// 
			this.AcceptButton = this.b_ok;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.b_cancel;
			this.ClientSize = new System.Drawing.Size(648, 536);
			this.ControlBox = false;
			this.Controls.Add(this.tb_label);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.l_contentType);
			this.Controls.Add(this.cb_contentType);
			this.Controls.Add(this.b_getStudioUrl);
			this.Controls.Add(this.pb_wpPost);
			this.Controls.Add(this.pb_loginPresent);
			this.Controls.Add(this.cb_historyKeepAll);
			this.Controls.Add(this.l_anonProviders);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.groupBox5);
			this.Controls.Add(this.cb_prefix);
			this.Controls.Add(this.cb_fullDiffMode);
			this.Controls.Add(this.tb_xsl);
			this.Controls.Add(this.groupBox4);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.tb_next_step);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.tb_url);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.tb_source_name);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.b_cancel);
			this.Controls.Add(this.b_ok);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "WebSourceProperties";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Web Source Properties";
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBox3.ResumeLayout(false);
			this.groupBox2.ResumeLayout(false);
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pb_wpPost)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pb_loginPresent)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private void b_cancel_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// No validation runs here, so the dialog closes with OK whatever the fields hold.
		/// </summary>
		private void b_ok_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Enter in the name box accepts the whole dialog, just like OK.
		/// </summary>
		private void tb_source_name_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void tb_source_name_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// A click in the name box selects the whole name, so typing replaces it.
			tb_source_name.SelectAll();
		}

		private void b_add_provider_Click(object sender, System.EventArgs e)
		{
			// SelectedItem is null when nothing is selected, and the null check then makes the
			// click do nothing.
			string selectedProviderName = (string)lb_available_providers.SelectedItem;
			// Adding a name that is already assigned does nothing.
			if (selectedProviderName != null && !lb_assigned_providers.Items.Contains(selectedProviderName))
			{
				lb_assigned_providers.Items.Add(selectedProviderName);
				// The assigned list is sorted, so the new name may not land at the end. Selecting
				// it by value finds it wherever it was placed.
				lb_assigned_providers.SelectedItem = selectedProviderName;
				b_remove_provider.Enabled = true;
			}
		}

		/// <summary>
		/// After removal, the item before the removed one is selected, or the first item if the
		/// removed one was at index 0. The remove button is disabled once the list is empty.
		/// </summary>
		private void b_remove_provider_Click(object sender, System.EventArgs e)
		{
			// SelectedIndex is -1 when nothing is selected, and then the click does nothing.
			int selectedIndex = lb_assigned_providers.SelectedIndex;
			if (selectedIndex >= 0)
			{
				lb_assigned_providers.Items.Remove(lb_assigned_providers.SelectedItem);
				if (lb_assigned_providers.Items.Count > 0)
				{
					// Example: from [a, b, c], removing c at index 2 selects Items[1], which is b.
					// Removing a at index 0 selects the new Items[0], which is b.
					if (selectedIndex == 0)
						lb_assigned_providers.SelectedItem = lb_assigned_providers.Items[0];
					else
						lb_assigned_providers.SelectedItem = lb_assigned_providers.Items[selectedIndex - 1];
				}
				else
					b_remove_provider.Enabled = false;
			}
		}
		/// <summary>
		/// Copies back only the fields the clone dialog and copyCloned deal with. The provider
		/// lists on the original are not written here.
		/// </summary>
		private void applyClonedCopied(ClonedWebSource theOriginal, ClonedWebSource itsCopy)
		{
			theOriginal.schemaName				= itsCopy.schemaName;
			theOriginal.label					= itsCopy.label;
			theOriginal.webPoint				= itsCopy.webPoint;
			theOriginal.urlSource				= itsCopy.urlSource;
			theOriginal.useClonerProviders		= itsCopy.useClonerProviders;
			theOriginal.authenticator			= itsCopy.authenticator;
			theOriginal.diffMode				= itsCopy.diffMode;
			theOriginal.historyMode				= itsCopy.historyMode;
		}
		/// <summary>
		/// A copy with an original is written back field by field, so the registered object keeps
		/// its identity; a renamed original is registered again under its new name. A new copy is
		/// stored in theSources under its own schemaName.
		/// </summary>
		private void applyCloned(ClonedWebSource copied)
		{
			// A copy made by loadClonedSources maps to its original. A clone added with
			// b_clonedAdd has no entry, so the lookup gives null.
			ClonedWebSource original = copiedOrigClonedIndex[copied] as ClonedWebSource;
			if (original != null)
			{
				// The delete runs while the original still has its old name. Example: original "a"
				// renamed to "b" in its copy is deleted as "a", given the copy's fields, then
				// stored as "b" by the last line.
				if (!original.schemaName.Equals(copied.schemaName))
					Curiosity.getInstance().deleteSources(new ArrayList(new object[] { original }), false);
				applyClonedCopied(original, copied);
			}
			// The entry is written even when nothing changed, and the indexer replaces any value
			// already stored under that name.
			Curiosity.getInstance().theSources[copied.schemaName] = (original != null) ? original : copied;
		}
		/// <summary>
		/// Writes the clone edits back once the dialog is accepted. First, every registered clone
		/// of this source whose copy no longer appears in lb_cloned is deleted. Then every listed
		/// copy is applied, either updating its original or registering it as a new source.
		/// </summary>
		public void applyChangesToCloned()
		{
			// Deletions run before any copy is applied. A listed copy that reuses the name of a
			// removed clone is therefore registered after that clone is gone.
			ArrayList deletedCloned = new ArrayList();

			// Only registered clones are visited, so copies added in this dialog cannot be deleted
			// here.
			foreach (ClonedWebSource original in Curiosity.getInstance().findClonedWebSources(theWebSource))
			{
				bool found = false;
				foreach (ClonedWebSource copied in lb_cloned.Items)
				{
					ClonedWebSource aClonedOrig = copiedOrigClonedIndex[copied] as ClonedWebSource;
					// The map lookup compares by reference, so this matches only the exact
					// original the copy was made from.
					if (aClonedOrig != null && aClonedOrig == original)
					{
						found = true;
						break;
					}
				}
				if (!found)
					deletedCloned.Add(original);
			}
			Curiosity.getInstance().deleteSources(deletedCloned, false);

			// Each copy is applied in list order; see applyCloned for how an original is updated
			// or a new clone registered.
			foreach (ClonedWebSource copied in lb_cloned.Items)
				applyCloned(copied);
		}
		/// <summary>
		/// Builds the working copy that the list shows and edits. Provider lists and webPoint are
		/// assigned from the original, not rebuilt.
		/// </summary>
		private ClonedWebSource copyCloned(ClonedWebSource original)
		{
			// The copy gets the original's cloner, not necessarily theWebSource.
			ClonedWebSource newCloned = new ClonedWebSource(Curiosity.getInstance().theOptions, original.theCloner);
			newCloned.schemaName				= original.schemaName;
			newCloned.label						= original.label;
			newCloned.webPoint					= original.webPoint;
			newCloned.urlSource					= original.urlSource;
			newCloned.useClonerProviders		= original.useClonerProviders;
			newCloned.anonProviders				= original.anonProviders;
			newCloned.namedProvidersActivated	= original.namedProvidersActivated;
			newCloned.authenticator				= original.authenticator;
			newCloned.diffMode					= original.diffMode;
			newCloned.historyMode				= original.historyMode;
			return newCloned;
		}
		private void loadClonedSources()
		{
			ArrayList clonedWebSources = Curiosity.getInstance().findClonedWebSources(theWebSource);
			foreach (ClonedWebSource cloned in clonedWebSources)
			{
				ClonedWebSource copiedClone = copyCloned(cloned);
				// The key is the copy shown in the list and the value is the registered original
				// it came from.
				copiedOrigClonedIndex[copiedClone] = cloned;
				lb_cloned.Items.Add(copiedClone);
			}
			// The edit and delete buttons start disabled in the designer and are enabled only when
			// at least one clone exists.
			if (lb_cloned.Items.Count > 0)
			{
				b_clonedEdit.Enabled	= true;
				b_clonedDelete.Enabled	= true;
			}
		}
		/// <summary>
		/// Compares by reference against the originals behind the copies in this dialog.
		/// </summary>
		private bool sourceIsClonedEditing(InfoSourceSchema aSource)
		{
			bool aRes = false;
			// Entries are never removed from the map. An original whose copy was deleted from
			// lb_cloned still counts here, and that original is one applyChangesToCloned will
			// delete.
			foreach (ClonedWebSource currentClonedOrigEdit in copiedOrigClonedIndex.Values)
			{
				if (currentClonedOrigEdit == aSource)
				{
					aRes = true;
					break;
				}
			}
			return aRes;
		}
		/// <summary>
		/// A clone name is rejected if it equals the trimmed main source name or the name of
		/// another listed copy other than target. It is also rejected if it matches any registered
		/// source except this web source and the originals being edited here, because those
		/// originals may still be renamed or deleted. Every rejection shows a warning.
		/// </summary>
		private bool isUniqueCloned(string theClonedName, ClonedWebSource target)
		{
			bool aRes = true;
			// The check uses the main name as currently typed in the dialog, not
			// theWebSource.schemaName.
			if (theClonedName.Equals(tb_source_name.Text.Trim()))
				aRes = false;
			else
			{
				foreach (ClonedWebSource current in lb_cloned.Items)
				{
					// Skipping target lets a copy keep its own name. Example: renaming copy "x" to
					// "x" does not match itself.
					if (current != target && current.schemaName.Equals(theClonedName))
					{
						aRes = false;
						break;
					}
				}
				if (aRes)
				{
					foreach (InfoSourceSchema source in Curiosity.getInstance().theSources.Values)
					{
						// String.Equals is case-sensitive, so names that differ only in case pass
						// this check.
						if (source != theWebSource && !sourceIsClonedEditing(source) && source.schemaName.Equals(theClonedName))
						{
							aRes = false;
							break;
						}
					}
				}
			}
			if (!aRes)
				MessageBox.Show("Name duplicated (possibly within all sources).", "Check uniqueness", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return aRes;
		}
		/// <summary>
		/// Stops at the first copy that fails. In that case the user sees two warnings: the one
		/// from isUniqueCloned and the one below.
		/// </summary>
		public bool allClonedAreUnique()
		{
			bool aRes = true;
			ClonedWebSource cloned = null;
			foreach (ClonedWebSource current in lb_cloned.Items)
			{
				// Each copy is passed as its own target, so only other copies and registered
				// sources count against its name.
				if (!isUniqueCloned(current.schemaName, current))
				{
					cloned = current;
					aRes = false;
					break;
				}
			}
			if (!aRes)
				MessageBox.Show("The cloned source \"" + cloned.schemaName + "\" is duplicated.", "Check uniqueness", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return aRes;
		}
		private bool isValidName(string aClonedName)
		{
			// The rules for a valid name are set by InfoSourceSchema.isValidSourceName, and this
			// method only adds the warning.
			bool aRes = InfoSourceSchema.isValidSourceName(aClonedName);
			if (!aRes)
				MessageBox.Show("Please, insert a valid name.", "Invalid source name", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			return aRes;
		}
		/// <summary>
		/// Reopens the same dialog instance, which keeps what the user typed, until it is cancelled
		/// or gives a valid and unique name. The name check runs only on OK. A selectedIndex below
		/// zero means theClonedSource is new and is added to the list. Otherwise it is moved back
		/// to its old position.
		/// </summary>
		private void editCloned(ClonedWebSource theClonedSource, int selectedIndex)
		{
			ClonedWebSourceProperties aClonedDlg = new ClonedWebSourceProperties(theClonedSource);
			string aClonedNameTrimmed = "";
			do
			{
				// ShowDialog blocks until the clone dialog closes, so its DialogResult and text
				// boxes can be read right after.
				aClonedDlg.ShowDialog(this);
				aClonedNameTrimmed = aClonedDlg.tb_clonedName.Text.Trim();
				// Passing theClonedSource lets it keep its own current name without counting as a
				// duplicate.
				if (aClonedDlg.DialogResult == DialogResult.OK && (!isValidName(aClonedNameTrimmed) || !isUniqueCloned(aClonedNameTrimmed, theClonedSource)))
					continue;
				break;
			}
			while (true);
			if (aClonedDlg.DialogResult == DialogResult.OK)
			{
				// theClonedSource is either a working copy or a new unregistered clone, so nothing
				// registered changes here.
				theClonedSource.schemaName				= aClonedDlg.tb_clonedName.Text.Trim();
				theClonedSource.label					= aClonedDlg.tb_label.Text.Trim();
				theClonedSource.urlSource				= aClonedDlg.tb_clonedUrl.Text.Trim();
				theClonedSource.useClonerProviders		= aClonedDlg.cb_useClonerProviders.Checked;
				// An unchecked box sets Light, and an unchecked history box below sets KeepLast.
				// Any other mode on the source is replaced by one of these two.
				if (aClonedDlg.cb_fullDiffMode.Checked)
					theClonedSource.diffMode = InfoSourceSchema.DiffModeTypes.Full;
				else
					theClonedSource.diffMode = InfoSourceSchema.DiffModeTypes.Light;
				if (aClonedDlg.cb_historyKeepAll.Checked)
					theClonedSource.historyMode = InfoSourceSchema.HistoryModeTypes.KeepAll;
				else
					theClonedSource.historyMode = InfoSourceSchema.HistoryModeTypes.KeepLast;
				// A cancelled new clone is never added to the list and is dropped.
				if (selectedIndex < 0)
				{
					lb_cloned.Items.Add(theClonedSource);
					b_clonedEdit.Enabled	= true;
					b_clonedDelete.Enabled	= true;
				}
				else
				{
					lb_cloned.Items.Remove(theClonedSource);
					lb_cloned.Items.Insert(selectedIndex, theClonedSource);
				}
			}
        }
		private void editCloned()
		{
			// SelectedIndex is -1 when no item is selected, which leads to the warning instead of
			// the dialog.
			int selectedIndex = lb_cloned.SelectedIndex;
			if (selectedIndex >= 0)
				editCloned(lb_cloned.Items[selectedIndex] as ClonedWebSource, selectedIndex);
			else
				warnSelectASource();
		}
        private void warnSelectASource()
        {
            MessageBox.Show("Please, select a source.", "No sources selected", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

		private void b_clonedAdd_Click(object sender, System.EventArgs e)
		{
			// A new clone has theWebSource as cloner and -1 as index. With no map entry,
			// applyCloned registers it as a new source.
			editCloned(new ClonedWebSource(Curiosity.getInstance().theOptions, this.theWebSource), -1);
		}

		private void b_clonedEdit_Click(object sender, System.EventArgs e)
		{
			editCloned();
		}

		/// <summary>
		/// Removal affects only the working list. The registered clone is deleted only by
		/// applyChangesToCloned.
		/// </summary>
		private void b_clonedDelete_Click(object sender, System.EventArgs e)
		{
			int selectedIndex = lb_cloned.SelectedIndex;
			if (selectedIndex >= 0)
			{
				ClonedWebSource selectedSource = lb_cloned.Items[selectedIndex] as ClonedWebSource;
				// Nothing is removed unless the user answers Yes.
				if (MessageBox.Show("Delete source \"" + selectedSource.schemaName + "\"?", "Delete confirmation", MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
				{
					lb_cloned.Items.Remove(selectedSource);
					if (lb_cloned.Items.Count == 0)
					{
						b_clonedEdit.Enabled	= false;
						b_clonedDelete.Enabled	= false;
					}
					else
					{
						// The same selection rule as provider removal applies: the previous item
						// is selected, or the first one when index 0 was removed.
						if (selectedIndex == 0)
							lb_cloned.SelectedIndex = 0;
						else
							lb_cloned.SelectedIndex = selectedIndex - 1;
					}
				}
			}
			else
				warnSelectASource();
		}

		private void lb_cloned_DoubleClick(object sender, System.EventArgs e)
		{
			editCloned();
		}

		private void l_tipLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Opens the help page with whatever program the system associates with the address.
			System.Diagnostics.Process.Start("http://www.docs-site.example/defineProviders.htm");
		}

		private void b_getStudioUrl_Click(object sender, System.EventArgs e)
		{
			// tb_url is disabled for POST web points, so this guard keeps their URL from being
			// overwritten.
			if (tb_url.Enabled)
			{
				// webSourceUrl is read again at click time, so it may differ from the value the
				// constructor compared against urlSource.
				tb_url.Text = theStudio.webSourceUrl.ToString();
				tb_url.Focus();
				tb_url.SelectAll();
			}
		}

		/// <summary>
		/// Enter in the label box accepts the dialog as well.
		/// </summary>
		private void tb_label_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}
	}
}
