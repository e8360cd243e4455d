using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using com.ixteRio.studio;

namespace com.ixteRio.studio.slotviewer {
  /// <summary>
  /// Manage the container and visualizer of SlotViewers.
  /// </summary>
  public class SlotBox : UserControl {
    /// <summary>
    /// Slot viewers are the only children of this panel; the casts in the loops below assume
    /// nothing else is ever added to it.
    /// </summary>
    private FlowLayoutPanel p_slotBox;
    /// <summary>
    /// Builds a fresh list on every read, so a loop that reads it once per step copies the panel's
    /// controls once per step.
    /// </summary>
    private List<SlotViewer> slotViewers {
      get {
        List<SlotViewer> ret=new List<SlotViewer>();
        foreach (SlotViewer item in p_slotBox.Controls)
          ret.Add(item);
        return ret;
      }
    }
    public WebSource source { get { return itsSource; } }
    private WebSource itsSource;   
    public event EventHandler SelectedSlotChanged;
    public event EventHandler SlotDoubleClick;
    public event EventHandler SlotChanged;
    public WebSourceStudio theStudio;
    public SlotViewer selectedSlot = null;
    private System.ComponentModel.IContainer components = null;

    public SlotBox() {
      InitializeComponent();
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code
    private void InitializeComponent() {
      this.p_slotBox = new System.Windows.Forms.FlowLayoutPanel();
      this.SuspendLayout();
      // 
      // p_slotBox
      // 
      this.p_slotBox.AutoScroll = true;
      this.p_slotBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.p_slotBox.Dock = System.Windows.Forms.DockStyle.Fill;
      this.p_slotBox.Location = new System.Drawing.Point(0, 0);
      this.p_slotBox.Name = "p_slotBox";
      this.p_slotBox.Size = new System.Drawing.Size(188, 211);
      this.p_slotBox.TabIndex = 0;
      // 
      // SlotBox
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.p_slotBox);
      this.Name = "SlotBox";
      this.Size = new System.Drawing.Size(188, 211);
      this.ResumeLayout(false);
    }
    #endregion

    /// <summary>
    /// Clears the primary-key flag on every slot except the given one, so at most one slot stays a
    /// key.
    /// </summary>
    private void checkKeyUnique(InfoSlot keySlot) {
      foreach (SlotViewer item in p_slotBox.Controls) {
        InfoSlot itsSlot = item.theSlot;
        if (
          (!itsSlot.Equals(keySlot)) &&
          (itsSlot.isPrimaryKey == true)
        ) itsSlot.isPrimaryKey=false;
      }
    }

    /// <summary>
    /// Handler for the SlotViewer event SlotChanged, whenever the primary
    /// key is set to true, all other primary keys are discarded.
    /// </summary>
    /// <param name="sender">SlotViewer</param>
    /// <param name="e">Event param</param>
    private void slotViewer_SlotChanged(object sender, EventArgs e) {
      // The sender is whatever raised SlotChanged on the viewer, which passes on the sender of the
      // InfoSlot change; the cast yields null for any other sender type.
      InfoSlot itsSlot = sender as InfoSlot;
      if (itsSlot.isPrimaryKey) checkKeyUnique(itsSlot);
      
      // Raised without a null check, so a handler must be attached to SlotChanged before any slot
      // changes.
      SlotChanged(sender, e);
    }

    /// <summary>
    /// Whenever the size of the container changes, then I must recaulculate
    /// the width of all slots (SlotViewer) in the container.
    /// </summary>
    /// <param name="sender">SlotViewer</param>
    /// <param name="e">Event param</param>
    private void slotViewer_Resize(object sender, EventArgs e) {
      // Uses the panel width, not the sender's, so every slot is widened to the same value
      // whichever one resized.
      uniformSlotsWidths(p_slotBox.Width);
    }

    /// <summary>
    /// Handler for the SlotViewer event SlotDoubleClick.
    /// </summary>
    /// <param name="sender">SlotViewer</param>
    /// <param name="e">Event param</param>
    private void slotViewer_SlotDoubleClick(object sender, EventArgs e) {
      // Raised without a null check; a handler must be attached before the user double-clicks a
      // slot.
      SlotDoubleClick(sender, e);
    }

    /// <summary>
    /// Handler for the SlotViewer event Click.
    /// </summary>
    /// <param name="sender">SlotViewer</param>
    /// <param name="e">Event param</param>
    private void slotViewer_Click(object sender, EventArgs e) {
      // The viewer raises its events with itself as sender, except its own Click, which passes on
      // the sender it received.
      SlotViewer thisSlot = sender as SlotViewer;
      // A click on the slot already selected changes nothing and raises no event.
      if ((thisSlot == null) ||
          (selectedSlot != thisSlot)
      ) {
        // The previous slot is cleared first so that only one viewer is drawn as selected.
        if (selectedSlot != null) selectedSlot.isSelected = false;
        selectedSlot = thisSlot;
        thisSlot.isSelected = true;
        // Raised without a null check; a handler must be attached before the first click.
        SelectedSlotChanged(sender, e);
      }
    }

    /// <summary>
    /// Replaces every viewer with one per InfoSlot in someSlots; a null collection leaves the box
    /// empty but still points it at the new source.
    /// </summary>
    public void loadSlots(ICollection someSlots, WebSource theirSource) {
      //Hide the slots to avoid flack of redrawing
      this.SuspendLayout();
      //Clean old slots
      foreach (Control item in new ArrayList(p_slotBox.Controls)) item.Dispose();
      p_slotBox.Controls.Clear();
      // The layout is resumed before the new viewers are added; each appendSlot suspends and
      // resumes it on its own.
      this.ResumeLayout();
      //Point the other source
      itsSource = theirSource;
      //Add new slots
      if (someSlots != null) {
        // The collection must hold only InfoSlot items, or the foreach cast throws.
        foreach (InfoSlot slot in someSlots) appendSlot(slot);
      }
    }

    /// <summary>
    /// Find the greater width of the slots (SlotViewer).
    /// </summary>
    /// <returns></returns>
    private int getMaximumWidth() {
      // An empty panel gives 0.
      int ret =0;
      foreach (Control item in p_slotBox.Controls) {
        if (ret<item.Size.Width) ret = item.Size.Width;      
      }
      return ret;
    }

    /// <summary>
    /// Resize all SlotViewer to the greatest width, using as minimum width the
    /// container width.
    /// Note: a SlotViewer will be widther than the container width whenever the
    /// greatest width slot is greater than the container whith.
    /// </summary>
    /// <param name="containerWidth">The size of the container</param>
    public void uniformSlotsWidths(int containerWidth) {
      int newSize = getMaximumWidth();
      // Example: if the widest slot is 300 and the panel is 250, all slots get a minimum width of
      // 300; if the widest is 200, they get 250.
      if (newSize<containerWidth) newSize=containerWidth;
      foreach (Control item in p_slotBox.Controls) {
        // Setting a minimum width can fire Resize on the viewer, which calls this method again.
        item.MinimumSize = new Size(newSize, 0);
      }
    }

    /// <summary>
    /// Add a new SlotViewer to the container, using a given InfoSlot for its
    /// initialization.
    /// </summary>
    /// <param name="aSlot">The slot to be appendend.</param>
    public void appendSlot(InfoSlot aSlot) {
      appendSlot(aSlot, false);
    }

    /// <summary>
    /// Renders all slots contained in the container.
    /// </summary>
    private void render() {
      this.SuspendLayout();
      // Indices are reassigned in panel order so that odd and even backgrounds alternate again
      // after a removal.
      for (int k = 0; k < slotViewers.Count; k++) {
        SlotViewer aViewer = slotViewers[k];
        aViewer.index = k;
        aViewer.renderSlot();
      }
      this.ResumeLayout();
    }

    /// <summary>
    /// Discard a SlotViewer, updating the associated source
    /// </summary>
    /// <param name="aSlotViewer">SlotViewer</param>
    public void discardSlot(SlotViewer aSlotViewer) {
      //Whenever we have more that on slot (SlotViewer), discard the given one
      if (p_slotBox.Controls.Count>1) {
        // The last remaining slot is never removed, so a source keeps at least one slot.
        this.SuspendLayout();
        //Remove the SlotViewer
        p_slotBox.Controls.Remove(aSlotViewer);
        this.ResumeLayout();
        //Delete the slot from the source
        itsSource.slots.Remove(aSlotViewer.theSlot.slotName);
        //Notify the event of the change
        SlotChanged(this, new EventArgs());
        //Restart the selectedSlot
        selectedSlot = null;
        //Re-Render all slots for fixing the double-brackground effect
        render();
      } else
        theStudio.statusWarn("Cannot remove the selected slot: " +
          "a WebSource must have at least one slot.");
    }

    /// <summary>
    /// Add a new SlotViewer to the container, using a given InfoSlot for its
    /// initialization.
    /// </summary>
    /// <param name="aSlot">The slot to be appendend.</param>
    /// <param name="isNew">
    /// Whether we are appending a new slot or not.
    /// When appending a new slot, we must update the associated source
    /// </param>
    public void appendSlot(InfoSlot aSlot, bool isNew) {
      //Hide the slots to avoid flack of redrawing
      this.SuspendLayout();

      // The viewer's index is the count before it is added, so it continues the odd and even
      // alternation.
      SlotViewer aViewer = new SlotViewer();
      aViewer.itsBox = this;
      aViewer.loadSlot(aSlot, p_slotBox.Controls.Count);

      //Register event handlers
      aViewer.SlotClicked += new EventHandler(slotViewer_Click);
      aViewer.Click += new EventHandler(slotViewer_Click);
      aViewer.SlotChanged += new EventHandler(slotViewer_SlotChanged);
      aViewer.SlotDoubleClick += new EventHandler(slotViewer_SlotDoubleClick);
      aViewer.Resize += new EventHandler(slotViewer_Resize);
      
      //Add it to the controls
      p_slotBox.Controls.Add(aViewer);

      //All slotViewers must have the same size
      uniformSlotsWidths(p_slotBox.Width);

      // The source is written only for new slots; slots loaded from the source are already in it.
      this.ResumeLayout();
      //When appending a new slot, we must update the associated source
      if (isNew) {
        //Update the source
        itsSource.slots[aSlot.slotName] = aSlot;
        //Refresh the GUI
        SlotChanged(this, new EventArgs());
      }
    }

    /// <summary>
    /// Determine whether there is a slot with the given name.
    /// </summary>
    /// <param name="aName">The slot name.</param>
    /// <returns>Wether the name exists or not.</returns>
    public bool slotNameExist(string aName) {
      bool ret = false;
      foreach (SlotViewer item in slotViewers)
        if (ret = aName.Equals(item.theSlot.slotName)) break;
      return ret;
    }

    /// <summary>
    /// Ask for a new slot name.
    /// </summary>
    /// <returns>A non-existing slot name.</returns>
    public string getNewSlotName() {
      // Example: if NewSlot and NewSlot1 exist, the result is NewSlot2.
      string ret = "NewSlot";
      string newName = ret;
      int count = 1;
      while (slotNameExist(newName)) newName = ret + (count++);
      return newName;
    }

    public bool slotIsSelected() {
      if (selectedSlot != null) return true;
      theStudio.statusWarn("Please, select a slot");
      return false;
    }
  }
}
