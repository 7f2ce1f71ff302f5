/*
 * Loads timeout and retries from a new AlvaLio setting manager, clamps them into the spinners'
 * ranges, and writes them back when OK is clicked.
 */
namespace WirelessAce
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Edits the modem access settings kept by the AlvaLio setting manager: request timeout and retries.
  /// </summary>
  public class OptionsForm : AceDialog
  {
    private AlvaLio.ISettingManager settings = new AlvaLio.SettingManagerClass();
    private NumericUpDown numericTimeout = new NumericUpDown();
    private NumericUpDown numericRetries = new NumericUpDown();

    public OptionsForm()
      : base("Options", 280, 104)
    {
      Controls.Add(new Label() { Text = "Timeout (seconds):", Location = new Point(8, 15), Size = new Size(120, 20) });
      Controls.Add(new Label() { Text = "Retries:", Location = new Point(8, 43), Size = new Size(120, 20) });
      numericTimeout.Location = new Point(132, 12);
      numericTimeout.Maximum = 600;
      numericTimeout.Minimum = 1;
      // NumericUpDown.Value throws outside Minimum..Maximum, so the stored value is clamped first:
      // 900 shows as 600, 0 as 1.
      numericTimeout.Value = Math.Max(1, Math.Min(600, settings.Timeout));
      numericRetries.Location = new Point(132, 40);
      numericRetries.Maximum = 10;
      // Minimum stays at the default of 0, so retries run from 0 to 10.
      numericRetries.Value = Math.Max(0, Math.Min(10, settings.Retries));
      Controls.AddRange(new Control[] { numericTimeout, numericRetries });
      // Only OK writes the values back; Cancel leaves the settings as they were.
      AddOKCancel().Click += new EventHandler(buttonOK_Click);
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
      settings.Timeout = (int)numericTimeout.Value;
      settings.Retries = (int)numericRetries.Value;
    }
  }
}
