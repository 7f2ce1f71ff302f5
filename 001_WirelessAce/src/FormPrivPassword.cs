namespace WirelessAce
{
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Asks for the privileged mode password (Ctrl+Shift+D).
  /// </summary>
  public class FormPrivPassword : Form
  {
    private TextBox textBoxPassword = new TextBox();

    public FormPrivPassword()
    {
      Text = "Privileged Mode";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(280, 80);
      MaximizeBox = MinimizeBox = false;
      Controls.Add(new Label() { Text = "Password:", Location = new Point(8, 15), Size = new Size(64, 20) });
      textBoxPassword.PasswordChar = '*';
      textBoxPassword.Location = new Point(76, 12);
      textBoxPassword.Size = new Size(196, 20);
      Button buttonOK = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(112, 48) };
      Button buttonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(196, 48) };
      Controls.AddRange(new Control[] { textBoxPassword, buttonOK, buttonCancel });
      AcceptButton = buttonOK;
      CancelButton = buttonCancel;
    }

    public string Password
    {
      get { return DialogResult == DialogResult.OK ? textBoxPassword.Text : ""; }
    }
  }
}
