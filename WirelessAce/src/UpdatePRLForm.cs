/*
 * A fresh AlvaLio updater is created for each Update click; its events drive the status label and
 * progress bar. Whatever the outcome, a successful update or a caught failure, the click ends by
 * replacing accessor. settings and modemSpec must therefore be set before Update is clicked, and
 * the caller reads accessor back afterwards.
 */
namespace WirelessAce
{
  using System;
  using System.Drawing;
  using System.IO;
  using System.Windows.Forms;
  using System.Xml;

  /// <summary>
  /// Lists the PRL files of the transformed PRL document (XSL\prlproc.xsl) and sends the chosen one to the
  /// modem through the AlvaLio updater. The modem restarts after an update, so a new accessor is opened
  /// from settings and modemSpec and handed back in accessor.
  /// </summary>
  public class UpdatePRLForm : AceDialog
  {
    public AlvaLio.ISettingManager settings;
    public string[] modemSpec;
    public AlvaLio.IModemAccessor accessor;
    private string pathPRL;
    private ListBox listBoxFiles = new ListBox();
    private Label labelStatus = new Label();
    private ProgressBar progressBar = new ProgressBar();
    private Button buttonUpdate = new Button();

    public UpdatePRLForm(AlvaLio.IModemAccessor accessor, string pathPRL, XmlDocument prlDoc)
      : base("Update PRL", 360, 232)
    {
      this.accessor = accessor;
      this.pathPRL = pathPRL;
      // GetAttribute gives an empty string when the root element has no current attribute.
      Controls.Add(new Label() { Text = "Current PRL: " + prlDoc.DocumentElement.GetAttribute("current"), Location = new Point(8, 8), Size = new Size(344, 20) });
      listBoxFiles.Location = new Point(8, 32);
      listBoxFiles.Size = new Size(344, 108);
      foreach (XmlElement file in prlDoc.SelectNodes("/prl/file"))
      {
        listBoxFiles.Items.Add(file.InnerText);
      }
      // Preselecting the first file lets Update work without a click; with no files, Update
      // returns at once.
      if (listBoxFiles.Items.Count > 0)
      {
        listBoxFiles.SelectedIndex = 0;
      }
      labelStatus.Location = new Point(8, 148);
      labelStatus.Size = new Size(344, 20);
      progressBar.Location = new Point(8, 172);
      progressBar.Size = new Size(344, 16);
      buttonUpdate.Text = "Update";
      buttonUpdate.Location = new Point(192, 200);
      buttonUpdate.Click += new EventHandler(buttonUpdate_Click);
      Button buttonClose = new Button() { Text = "Close", DialogResult = DialogResult.Cancel, Location = new Point(276, 200) };
      Controls.AddRange(new Control[] { listBoxFiles, labelStatus, progressBar, buttonUpdate, buttonClose });
      CancelButton = buttonClose;
    }

    /// <summary>
    /// The new accessor always uses the fixed user name "user", not the name the caller's accessor
    /// was opened with.
    /// </summary>
    private void buttonUpdate_Click(object sender, EventArgs e)
    {
      if (listBoxFiles.SelectedItem == null)
      {
        return;
      }
      AlvaLio.ModemUpdaterClass updater = new AlvaLio.ModemUpdaterClass();
      updater.Init2 += delegate(object s, string msg) { labelStatus.Text = msg; };
      // Init resets the bar to the reported total; Progress then sets the count done, which
      // ProgressBar requires to lie within 0..Maximum.
      updater.Init += delegate(object s, int total) { progressBar.Maximum = total; progressBar.Value = 0; };
      updater.Progress += delegate(object s, int done) { progressBar.Value = done; };
      try
      {
        // The path is joined by plain concatenation, so pathPRL needs a trailing separator: "prl/"
        // plus "us.prl" gives "prl/us.prl", but "prl" would give "prlus.prl".
        updater.UpdatePRL(accessor, pathPRL + listBoxFiles.SelectedItem);
        labelStatus.Text = "PRL updated: " + listBoxFiles.SelectedItem;
      }
      catch (Exception ex)
      {
        labelStatus.Text = "PRL update failed";
        MessageBox.Show(this, ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      // the modem restarts after the update: reconnect
      accessor = settings.CreateAccessor(modemSpec[0], modemSpec[1], "user", modemSpec[2]);
    }
  }
}
