namespace WirelessAce
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Edits the modem access settings kept by the AlvaLio setting manager: request timeout and retries.
  /// </summary>
  public class OptionsForm : Form
  {
    private AlvaLio.ISettingManager settings = new AlvaLio.SettingManagerClass();
    private NumericUpDown numericTimeout = new NumericUpDown();
    private NumericUpDown numericRetries = new NumericUpDown();

    public OptionsForm()
    {
      Text = "Options";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(280, 104);
      MaximizeBox = MinimizeBox = false;
      Controls.Add(new Label() { Text = "Timeout (seconds):", Location = new Point(8, 15), Size = new Size(120, 20) });
      Controls.Add(new Label() { Text = "Retries:", Location = new Point(8, 43), Size = new Size(120, 20) });
      numericTimeout.Location = new Point(132, 12);
      numericTimeout.Maximum = 600;
      numericTimeout.Minimum = 1;
      numericTimeout.Value = Math.Max(1, Math.Min(600, settings.Timeout));
      numericRetries.Location = new Point(132, 40);
      numericRetries.Maximum = 10;
      numericRetries.Value = Math.Max(0, Math.Min(10, settings.Retries));
      Button buttonOK = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(112, 72) };
      Button buttonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(196, 72) };
      buttonOK.Click += new EventHandler(buttonOK_Click);
      Controls.AddRange(new Control[] { numericTimeout, numericRetries, buttonOK, buttonCancel });
      AcceptButton = buttonOK;
      CancelButton = buttonCancel;
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
      settings.Timeout = (int)numericTimeout.Value;
      settings.Retries = (int)numericRetries.Value;
    }
  }
}
