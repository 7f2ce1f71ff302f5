/*
 * Masked one-box prompt for the privileged mode password, with OK and Cancel from AceDialog.
 */
namespace WirelessAce
{
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Asks for the privileged mode password (Ctrl+Shift+D).
  /// </summary>
  public class FormPrivPassword : AceDialog
  {
    private TextBox textBoxPassword = new TextBox();

    public FormPrivPassword()
      : base("Privileged Mode", 280, 80)
    {
      Controls.Add(new Label() { Text = "Password:", Location = new Point(8, 15), Size = new Size(64, 20) });
      textBoxPassword.PasswordChar = '*';
      textBoxPassword.Location = new Point(76, 12);
      textBoxPassword.Size = new Size(196, 20);
      Controls.Add(textBoxPassword);
      AddOKCancel();
    }

    public string Password
    {
      // Anything but OK gives an empty string, so a cancel reads the same as an empty entry.
      get { return DialogResult == DialogResult.OK ? textBoxPassword.Text : ""; }
    }
  }
}
