/*
 * Shows one InfoSlot as name, XPath and attribute labels, with a primary-key checkbox and a regexp
 * icon, and swaps each label for an edit control on double-click. Edits are written straight into
 * the InfoSlot. The slot's Changed event leads back to reloadValues, which refreshes the labels
 * and re-raises SlotChanged for the owning SlotBox. Clicks, double-clicks and context-menu opening
 * are forwarded as SlotClicked and SlotDoubleClick. loadSlot must run before anything that reads
 * theSlot, and itsBox must be set before renaming or using the menu.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace com.ixteRio.studio.slotviewer {
  /// <summary>
  /// Manage the visualization of one InfoSlot.
  /// </summary>
  public class SlotViewer : UserControl {
    public event EventHandler SlotClicked;
    public event EventHandler SlotDoubleClick;
    public event EventHandler SlotChanged;
    public InfoSlot theSlot;
    public SlotBox itsBox;
    private Label slotName;
    private Label slotXPath;
    private Label slotAttr;
    private ComboBox cb_slotAttr;
    private TextBox tb_slotXPath;
    private CheckBox cb_isKey;
    private ToolTip tp_slots;
    private PictureBox pb_regexpPresent;
    private TextBox tb_slotName;
    private ContextMenuStrip cm_slots;
    private ToolStripMenuItem newToolStripMenuItem;
    private ToolStripMenuItem deleteToolStripMenuItem;
    private ToolStripSeparator toolStripSeparator1;
    private ToolStripMenuItem setXPathToolStripMenuItem;
    private ToolStripMenuItem applyXPathToolStripMenuItem;
    private ToolStripMenuItem tsm_cleanXPath;
    /// <summary>
    /// Position of this viewer in its box; odd positions get the WhiteSmoke stripe in renderSlot.
    /// </summary>
    private int itsIndex = 0;
    private bool _isSelected = false;
    /// <summary>
    /// Pseudo-attribute shown when the slot has no attribute; choosing it stores an empty
    /// attribute.
    /// </summary>
    private const string textAttr = ":text";
    private System.ComponentModel.IContainer components = null;


    public SlotViewer() {
      InitializeComponent();
      Dock = DockStyle.Top;
      // Placed first, ahead of the attribute names added by the designer.
      cb_slotAttr.Items.Insert(0, textAttr);
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      // Detaches the handler added in loadSlot; a new delegate with the same target and method
      // compares equal, so the removal matches.
      if (disposing && (theSlot != null)) theSlot.Changed -= new InfoSlotChanged(infoSlot_Changed);
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      this.slotName = new System.Windows.Forms.Label();
      this.slotXPath = new System.Windows.Forms.Label();
      this.slotAttr = new System.Windows.Forms.Label();
      this.cb_slotAttr = new System.Windows.Forms.ComboBox();
      this.tb_slotXPath = new System.Windows.Forms.TextBox();
      this.cb_isKey = new System.Windows.Forms.CheckBox();
      this.tp_slots = new System.Windows.Forms.ToolTip(this.components);
      this.pb_regexpPresent = new System.Windows.Forms.PictureBox();
      this.tb_slotName = new System.Windows.Forms.TextBox();
      this.cm_slots = new System.Windows.Forms.ContextMenuStrip(this.components);
      this.newToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.setXPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.applyXPathToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
      this.tsm_cleanXPath = new System.Windows.Forms.ToolStripMenuItem();
      ((System.ComponentModel.ISupportInitialize)(this.pb_regexpPresent)).BeginInit();
      this.cm_slots.SuspendLayout();
      this.SuspendLayout();
      // 
      // slotName
      // 
      this.slotName.AutoSize = true;
      this.slotName.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic, System.Drawing.GraphicsUnit.Point, 0);
      this.slotName.Location = new System.Drawing.Point(21, 5);
      this.slotName.Name = "slotName";
      this.slotName.Size = new System.Drawing.Size(99, 16);
      this.slotName.TabIndex = 0;
      this.slotName.Text = "The slot Name";
      this.tp_slots.SetToolTip(this.slotName, "Slot name\r\nDouble click to modify");
      this.slotName.DoubleClick += new System.EventHandler(this.slotName_DoubleClick);
      this.slotName.Click += new System.EventHandler(this.slotName_Click);
      // 
      // slotXPath
      // 
      this.slotXPath.AutoSize = true;
      this.slotXPath.BackColor = System.Drawing.Color.Transparent;
      this.slotXPath.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
      this.slotXPath.Location = new System.Drawing.Point(21, 28);
      this.slotXPath.Name = "slotXPath";
      this.slotXPath.Size = new System.Drawing.Size(217, 14);
      this.slotXPath.TabIndex = 1;
      this.slotXPath.Text = "/html/body/xpath/to/an/element";
      this.tp_slots.SetToolTip(this.slotXPath, "Slot XPath\r\nDouble click to modify");
      this.slotXPath.DoubleClick += new System.EventHandler(this.slotXPath_DoubleClick);
      this.slotXPath.Click += new System.EventHandler(this.slotXPath_Click);
      // 
      // slotAttr
      // 
      this.slotAttr.AutoSize = true;
      this.slotAttr.BackColor = System.Drawing.Color.Transparent;
      this.slotAttr.Location = new System.Drawing.Point(21, 51);
      this.slotAttr.Name = "slotAttr";
      this.slotAttr.Size = new System.Drawing.Size(217, 14);
      this.slotAttr.TabIndex = 2;
      this.slotAttr.Text = "/html/body/xpath/to/an/element";
      this.tp_slots.SetToolTip(this.slotAttr, "Slot Attribute.\r\nDouble click to modify");
      this.slotAttr.DoubleClick += new System.EventHandler(this.slotAttr_DoubleClick);
      this.slotAttr.Click += new System.EventHandler(this.slotAttr_Click);
      // 
      // cb_slotAttr
      // 
      this.cb_slotAttr.FormattingEnabled = true;
      this.cb_slotAttr.Items.AddRange(new object[] {
            "innerxml",
            "href",
            "src",
            "title",
            "outerxml"});
      this.cb_slotAttr.Location = new System.Drawing.Point(24, 47);
      this.cb_slotAttr.Name = "cb_slotAttr";
      this.cb_slotAttr.Size = new System.Drawing.Size(100, 22);
      this.cb_slotAttr.TabIndex = 3;
      this.cb_slotAttr.Visible = false;
      this.cb_slotAttr.MouseLeave += new System.EventHandler(this.cb_slotAttr_MouseLeave);
      this.cb_slotAttr.TextChanged += new System.EventHandler(this.cb_slotAttr_TextChanged);
      // 
      // tb_slotXPath
      // 
      this.tb_slotXPath.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.tb_slotXPath.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
      this.tb_slotXPath.Location = new System.Drawing.Point(24, 25);
      this.tb_slotXPath.Name = "tb_slotXPath";
      this.tb_slotXPath.Size = new System.Drawing.Size(133, 20);
      this.tb_slotXPath.TabIndex = 4;
      this.tb_slotXPath.Visible = false;
      this.tb_slotXPath.MouseLeave += new System.EventHandler(this.tb_slotXPath_MouseLeave);
      this.tb_slotXPath.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tb_slotXPath_KeyUp);
      this.tb_slotXPath.TextChanged += new System.EventHandler(this.tb_slotXPath_TextChanged);
      // 
      // cb_isKey
      // 
      this.cb_isKey.AutoSize = true;
      this.cb_isKey.Location = new System.Drawing.Point(4, 6);
      this.cb_isKey.Name = "cb_isKey";
      this.cb_isKey.Size = new System.Drawing.Size(15, 14);
      this.cb_isKey.TabIndex = 5;
      this.tp_slots.SetToolTip(this.cb_isKey, "Primary Key");
      this.cb_isKey.UseVisualStyleBackColor = true;
      this.cb_isKey.Click += new System.EventHandler(this.cb_isKey_Click);
      this.cb_isKey.CheckedChanged += new System.EventHandler(this.cb_isKey_CheckedChanged);
      // 
      // pb_regexpPresent
      // 
      this.pb_regexpPresent.Image = global::CuriosityStudio.Properties.Resources.regexp;
      this.pb_regexpPresent.Location = new System.Drawing.Point(4, 22);
      this.pb_regexpPresent.Name = "pb_regexpPresent";
      this.pb_regexpPresent.Size = new System.Drawing.Size(16, 16);
      this.pb_regexpPresent.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
      this.pb_regexpPresent.TabIndex = 6;
      this.pb_regexpPresent.TabStop = false;
      this.tp_slots.SetToolTip(this.pb_regexpPresent, "Regular expression present (not applied in the Studio).");
      this.pb_regexpPresent.Visible = false;
      // 
      // tb_slotName
      // 
      this.tb_slotName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.tb_slotName.Location = new System.Drawing.Point(21, 3);
      this.tb_slotName.Name = "tb_slotName";
      this.tb_slotName.Size = new System.Drawing.Size(128, 20);
      this.tb_slotName.TabIndex = 7;
      this.tb_slotName.Visible = false;
      this.tb_slotName.MouseLeave += new System.EventHandler(this.tb_slotName_MouseLeave);
      this.tb_slotName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tb_slotName_KeyUp);
      // 
      // cm_slots
      // 
      this.cm_slots.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newToolStripMenuItem,
            this.deleteToolStripMenuItem,
            this.toolStripSeparator1,
            this.setXPathToolStripMenuItem,
            this.applyXPathToolStripMenuItem,
            this.tsm_cleanXPath});
      this.cm_slots.Name = "cm_slots";
      this.cm_slots.ShowImageMargin = false;
      this.cm_slots.Size = new System.Drawing.Size(136, 120);
      this.cm_slots.Opening += new System.ComponentModel.CancelEventHandler(this.cm_slots_Opening);
      // 
      // newToolStripMenuItem
      // 
      this.newToolStripMenuItem.Name = "newToolStripMenuItem";
      this.newToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
      this.newToolStripMenuItem.Text = "New";
      this.newToolStripMenuItem.Click += new System.EventHandler(this.newToolStripMenuItem_Click);
      // 
      // deleteToolStripMenuItem
      // 
      this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
      this.deleteToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
      this.deleteToolStripMenuItem.Text = "Delete Selected";
      this.deleteToolStripMenuItem.Click += new System.EventHandler(this.deleteToolStripMenuItem_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(132, 6);
      // 
      // setXPathToolStripMenuItem
      // 
      this.setXPathToolStripMenuItem.Name = "setXPathToolStripMenuItem";
      this.setXPathToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
      this.setXPathToolStripMenuItem.Text = "Set XPath";
      this.setXPathToolStripMenuItem.Click += new System.EventHandler(this.setXPathToolStripMenuItem_Click);
      // 
      // applyXPathToolStripMenuItem
      // 
      this.applyXPathToolStripMenuItem.Name = "applyXPathToolStripMenuItem";
      this.applyXPathToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
      this.applyXPathToolStripMenuItem.Text = "Apply XPath";
      this.applyXPathToolStripMenuItem.Click += new System.EventHandler(this.applyXPathToolStripMenuItem_Click);
      // 
      // tsm_cleanXPath
      // 
      this.tsm_cleanXPath.Name = "tsm_cleanXPath";
      this.tsm_cleanXPath.Size = new System.Drawing.Size(135, 22);
      this.tsm_cleanXPath.Text = "Clean XPath";
      this.tsm_cleanXPath.Click += new System.EventHandler(this.tsm_cleanXPath_Click);
      // 
      // SlotViewer
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.BackColor = System.Drawing.Color.Transparent;
      this.ContextMenuStrip = this.cm_slots;
      this.Controls.Add(this.slotName);
      this.Controls.Add(this.tb_slotName);
      this.Controls.Add(this.pb_regexpPresent);
      this.Controls.Add(this.cb_isKey);
      this.Controls.Add(this.tb_slotXPath);
      this.Controls.Add(this.cb_slotAttr);
      this.Controls.Add(this.slotAttr);
      this.Controls.Add(this.slotXPath);
      this.Font = new System.Drawing.Font("Courier New", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
      this.Margin = new System.Windows.Forms.Padding(0);
      this.Name = "SlotViewer";
      this.Padding = new System.Windows.Forms.Padding(0, 5, 12, 0);
      this.Size = new System.Drawing.Size(253, 85);
      this.DoubleClick += new System.EventHandler(this.SlotViewer_DoubleClick);
      this.Click += new System.EventHandler(this.SlotViewer_Click);
      ((System.ComponentModel.ISupportInitialize)(this.pb_regexpPresent)).EndInit();
      this.cm_slots.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
    #endregion

    /// <summary>
    /// Labels are refreshed before listeners hear of the change, and the original sender and
    /// arguments are passed on.
    /// </summary>
    public void infoSlot_Changed(object sender, InfoSlotChangedEventArg eventArgs) {
      reloadValues();
      if (SlotChanged!=null) SlotChanged(sender, eventArgs);
    }

    /// <summary>
    /// Set the index of the slot (for calculating the odd background).
    /// </summary>
    public int index {
      // Setting the index re-renders at once, so the stripe follows the new position.
      set {
        itsIndex = value;
        renderSlot();
      }
    }

    public bool isSelected {
      get { return _isSelected; }
      // Selection overrides the stripe colour in renderSlot.
      set {
        _isSelected = value;
        renderSlot();
      }
    }
    
    /// <summary>
    /// Expose the Xpath of the associated slot.
    /// </summary>
    public string xpath { 
      get { return theSlot.xpath; } 
      set { 
        if (!theSlot.xpath.Equals(value)) theSlot.xpath = value; 
      } 
    }
    /// <summary>
    /// Load an InfoSlot (from the WebSource).
    /// </summary>
    /// <param name="aSlot">The InfoSlot.</param>
    /// <param name="itsIndex">Its index (for calculating the odd background).</param>
    public void loadSlot(InfoSlot aSlot, int itsIndex) {
      // theSlot is assigned before subscribing and before reloadValues, which reads it.
      theSlot = aSlot;
      this.itsIndex = itsIndex;
      // The handler is added on every load and removed when the viewer is disposed.
      theSlot.Changed += new InfoSlotChanged(infoSlot_Changed);
      reloadValues();
    }

    /// <summary>
    /// Determine Wheter a number is odd or not.
    /// </summary>
    /// <param name="aNumber">The input number.</param>
    /// <returns>If its an odd number or not</returns>
    private bool isOdd(int aNumber) {
      int remainder;
      // C# remainders keep the sign of the dividend: 3 gives 1 (odd), 4 gives 0, and -3 gives -1,
      // so negatives count as even.
      Math.DivRem(aNumber, 2, out remainder);
      return remainder>0;
    }

    public void renderSlot() {
      this.SuspendLayout();
      // Unselected viewers alternate: index 0 white, 1 WhiteSmoke, 2 white.
      if (_isSelected) {
        BackColor = Color.Blue;
        ForeColor = Color.White;
      } else {
        this.ForeColor = Color.Black;
        if(isOdd(itsIndex))  
          BackColor = Color.WhiteSmoke;
        else
          BackColor = Color.White;
      }
  
      this.ResumeLayout();
    }

    private void reloadValues() {
      //Set the new values

      slotName.Text = (theSlot.slotName.Length > 0) ?
                      theSlot.slotName : "-";
      // The dash placeholder of an empty name is not copied into the edit box.
      if (!"-".Equals(slotName.Text) &&
          (!tb_slotName.Text.Equals(slotName.Text))
      ) tb_slotName.Text = slotName.Text;

      // An empty XPath shows "-"; tb_slotXPath_TextChanged ignores "-", so the placeholder never
      // reaches the slot.
      slotXPath.Text = (theSlot.xpath.Length > 0) ?
                       theSlot.xpath : "-";
      if (!"-".Equals(slotXPath.Text) &&
          (!tb_slotXPath.Text.Equals(slotXPath.Text))
      ) tb_slotXPath.Text = slotXPath.Text;

      // Only the first attribute is shown: ["href"] shows href, while [] or [""] shows :text.
      slotAttr.Text = (
        (theSlot.getAttributes().Length > 0) &&
        (theSlot.getAttributes()[0].Length > 0)
         //The name of the attribute
      ) ? theSlot.getAttributes()[0]
        //the full text of the element acording its xpath
        :textAttr;
      // Setting the combo text fires cb_slotAttr_TextChanged, which writes the attribute back,
      // turning :text into "".
      cb_slotAttr.Text = slotAttr.Text;

      //Whether the slot has regexp or not.
      if (theSlot.regexp != null) {
        // The icon is only ever made visible here, not hidden again.
        pb_regexpPresent.Visible = true;
        this.tp_slots.SetToolTip(this.pb_regexpPresent, 
          "Regexp (not applied in the Studio): " + theSlot.regexp.ToString());
      }

      //Whether the slot if a primary key or not
      cb_isKey.Checked = theSlot.isPrimaryKey;

      //Ok! Lets see the result
      renderSlot();
    }

    private void slotName_Click(object sender, EventArgs e) {
      SlotClicked(this, e);
    }

    private void slotXPath_Click(object sender, EventArgs e) {
      SlotClicked(this, e);
    }

    private void slotAttr_Click(object sender, EventArgs e) {
      SlotClicked(this, e);
    }

    /// <summary>
    /// Forwards the original sender; SlotBox also listens to Click directly, so its second call
    /// finds the viewer already selected and does nothing.
    /// </summary>
    private void SlotViewer_Click(object sender, EventArgs e) {
      SlotClicked(sender, e);
    }

    private void cb_isKey_Click(object sender, EventArgs e) {
      SlotClicked(this, e);
    }

    private void SlotViewer_DoubleClick(object sender, EventArgs e) {
      SlotDoubleClick(this, e);
    }

    /// <summary>
    /// The new name is committed by set_SlotNameField on Enter or when the mouse leaves the text
    /// box.
    /// </summary>
    private void slotName_DoubleClick(object sender, EventArgs e) {
      SlotDoubleClick(this, e);
      //Remove the textbox and the attribute selector
      slotName.Visible = false;
      tb_slotName.Visible = true;
      tb_slotName.Focus();
    }

    private void slotXPath_DoubleClick(object sender, EventArgs e) {
      SlotDoubleClick(this, e);
      //Remove the textbox and the attribute selector
      slotXPath.Visible = false;
      tb_slotXPath.Visible = true;
      tb_slotXPath.Focus();
    }

    private void slotAttr_DoubleClick(object sender, EventArgs e) {
      SlotDoubleClick(this, e);
      //Remove the textbox and the attribute selector
      slotAttr.Visible = false;
      cb_slotAttr.Visible = true;
      cb_slotAttr.Focus();
    }

    /// <summary>
    /// Runs on every edit or selection, so the attribute changes as the user types.
    /// </summary>
    private void cb_slotAttr_TextChanged(object sender, EventArgs e) {
      if (textAttr.Equals(cb_slotAttr.Text))
        theSlot.attribute = "";
      else
        theSlot.attribute = cb_slotAttr.Text;
    }

    /// <summary>
    /// The XPath is written on each keystroke, so leaving the box only has to restore the label.
    /// </summary>
    private void tb_slotXPath_TextChanged(object sender, EventArgs e) {
      if (!"-".Equals(tb_slotXPath.Text)) theSlot.xpath = tb_slotXPath.Text;
    }

    private void cb_isKey_CheckedChanged(object sender, EventArgs e) {
      theSlot.isPrimaryKey = cb_isKey.Checked;
    }

    private void cb_slotAttr_MouseLeave(object sender, EventArgs e) {
      slotAttr.Visible = true;
      cb_slotAttr.Visible = false;
      Focus();
    }

    private void tb_slotXPath_MouseLeave(object sender, EventArgs e) {
      set_SlotXPathField();
    }      

    private void set_SlotXPathField(){     
      slotXPath.Visible = true;
      tb_slotXPath.Visible = false;
      Focus();
    }

    private void tb_slotXPath_KeyUp(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Return) {
        set_SlotXPathField();
      }      
    }

    /// <summary>
    /// Renaming is refused when the name is blank or whitespace, reserved or already used, and the
    /// text box is reset to the current name. Example: renaming "price" to "  " warns and puts
    /// "price" back. Otherwise the slot is re-keyed in the source's slots dictionary.
    /// </summary>
    private void updateSlotName(string aNewName) {
      if (!slotName.Text.Equals(aNewName)) {
        if (aNewName.Trim().Length == 0) {
          itsBox.theStudio.statusWarn("Invalid slot name: void name.");
          tb_slotName.Text = theSlot.slotName;
        } else {
          if (InfoSlot.isReserved(aNewName)) {
            itsBox.theStudio.statusWarn("Invalid slot name: '" + aNewName
                                   + "' is a reserved name.");
            tb_slotName.Text = theSlot.slotName;
          } else {
            if (itsBox.slotNameExist(aNewName)) {
              itsBox.theStudio.statusWarn("Invalid slot name: duplicated.");
              tb_slotName.Text = theSlot.slotName;
            } else {
              // Removal uses the old name, so it must happen before slotName is changed.
              itsBox.source.slots.Remove(theSlot.slotName);
              theSlot.slotName = tb_slotName.Text;
              itsBox.source.slots[theSlot.slotName] = theSlot;
            }
          }
        }
      }
    }

    private void tb_slotName_MouseLeave(object sender, EventArgs e) {
      set_SlotNameField();
    }

    private void tb_slotName_KeyUp(object sender, KeyEventArgs e) {
      if (e.KeyCode == Keys.Return) {
        set_SlotNameField();
      }
    }

    /// <summary>
    /// The label is restored before validation, so a refused name still leaves the old label
    /// showing.
    /// </summary>
    private void set_SlotNameField(){
      slotName.Visible = true;
      tb_slotName.Visible = false;
      Focus();
      updateSlotName(tb_slotName.Text);
    }

    private void newToolStripMenuItem_Click(object sender, EventArgs e) {
      // getNewSlotName yields an unused name such as NewSlot1; isNew adds the slot to the source
      // as well.
      itsBox.appendSlot(new InfoSlot(itsBox.getNewSlotName()), true);
    }

    private void deleteToolStripMenuItem_Click(object sender, EventArgs e) {
      // SlotBox refuses to remove the last remaining slot and shows a warning.
      itsBox.discardSlot(this);
    }

    /// <summary>
    /// Copies the studio's current XPath into this slot; the Changed event then refreshes the
    /// labels.
    /// </summary>
    private void setXPathToolStripMenuItem_Click(object sender, EventArgs e) {      
      //Set its XPath
      theSlot.xpath = itsBox.theStudio.cb_xpath.Text;      
    }

    /// <summary>
    /// Works the other way round: puts this slot's XPath into the studio field and runs the search
    /// with it.
    /// </summary>
    private void applyXPathToolStripMenuItem_Click(object sender, EventArgs e) {
      itsBox.theStudio.cb_xpath.Text = theSlot.xpath;
      itsBox.theStudio.searchDomXPath(itsBox.theStudio.cb_xpath.Text);
    }

    private void tsm_cleanXPath_Click(object sender, EventArgs e) {
      // An empty XPath is displayed as "-".
      theSlot.xpath = "";
    }

    /// <summary>
    /// Opening the menu first selects this viewer, so "Delete Selected" acts on the one under the
    /// mouse.
    /// </summary>
    private void cm_slots_Opening(object sender, CancelEventArgs e) {
      this.SlotClicked(this, e);
    }
  }
}
