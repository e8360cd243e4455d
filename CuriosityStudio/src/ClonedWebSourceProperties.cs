/*
 * A fixed-size dialog built in code. The constructor lays out three labelled text boxes and three
 * check boxes at fixed offsets, then fills them from the cloned source. OK and Cancel only close
 * it with their DialogResult, and the dialog itself writes nothing back to the source.
 */
using System.Drawing;
using System.Windows.Forms;

namespace com.ixteRio.studio {
  /// <summary>
  /// The dialog of a cloned web source: its own name, label, URL, modes and whether the cloner's
  /// providers act too. The caller reads the fields once it is accepted.
  /// </summary>
  public class ClonedWebSourceProperties : Form {
    public TextBox tb_clonedName = new TextBox();
    public TextBox tb_label = new TextBox();
    public TextBox tb_clonedUrl = new TextBox();
    public CheckBox cb_useClonerProviders = new CheckBox();
    public CheckBox cb_fullDiffMode = new CheckBox();
    public CheckBox cb_historyKeepAll = new CheckBox();

    public ClonedWebSourceProperties(ClonedWebSource theClonedSource) {
      // The title names the cloner, not the clone being edited.
      Text = "Cloned Source Properties of \"" + theClonedSource.theCloner.schemaName + "\"";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ShowInTaskbar = false;
      ClientSize = new Size(420, 210);
      // Text boxes step down by 28 px and check boxes by 24 px. All of them fit above the buttons
      // at 178 in the 210 px client height.
      addField("Name:", tb_clonedName, 12);
      addField("Label:", tb_label, 40);
      addField("URL:", tb_clonedUrl, 68);
      addCheck(cb_useClonerProviders, "Use the cloner's providers", 100);
      addCheck(cb_fullDiffMode, "Notification: Full Diff", 124);
      addCheck(cb_historyKeepAll, "History: Keep All", 148);
      Button b_ok = new Button();
      b_ok.Text = "&OK";
      b_ok.DialogResult = DialogResult.OK;
      b_ok.Location = new Point(250, 178);
      Button b_cancel = new Button();
      b_cancel.Text = "&Cancel";
      b_cancel.DialogResult = DialogResult.Cancel;
      b_cancel.Location = new Point(335, 178);
      Controls.Add(b_ok);
      Controls.Add(b_cancel);
      // Enter and Escape trigger OK and Cancel.
      AcceptButton = b_ok;
      CancelButton = b_cancel;

      tb_clonedName.Text = theClonedSource.schemaName;
      // As in WebSourceProperties, a label equal to the name is left empty.
      tb_label.Text = theClonedSource.schemaName.Equals(theClonedSource.label) ? "" : theClonedSource.label;
      tb_clonedUrl.Text = theClonedSource.urlSource;
      cb_useClonerProviders.Checked = theClonedSource.useClonerProviders;
      // Any diff mode other than Full, and any history mode other than KeepAll, shows as
      // unchecked.
      cb_fullDiffMode.Checked = theClonedSource.diffMode == InfoSourceSchema.DiffModeTypes.Full;
      cb_historyKeepAll.Checked = theClonedSource.historyMode == InfoSourceSchema.HistoryModeTypes.KeepAll;
    }

    /// <summary>
    /// The label sits 3 px below the box's top so their text lines up. Labels are 60 px wide at
    /// x=12 and boxes start at x=80.
    /// </summary>
    private void addField(string aLabel, TextBox aField, int top) {
      Label label = new Label();
      label.Text = aLabel;
      label.Location = new Point(12, top + 3);
      label.Size = new Size(60, 16);
      aField.Location = new Point(80, top);
      aField.Size = new Size(328, 20);
      Controls.Add(label);
      Controls.Add(aField);
    }

    /// <summary>
    /// Check boxes start at x=80, in line with the text boxes above them.
    /// </summary>
    private void addCheck(CheckBox aCheck, string aText, int top) {
      aCheck.Text = aText;
      aCheck.Location = new Point(80, top);
      aCheck.Size = new Size(300, 20);
      Controls.Add(aCheck);
    }
  }
}
