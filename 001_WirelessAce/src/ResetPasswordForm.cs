namespace WirelessAce
{
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Shows the reset challenge and asks for the daily password that authorises a password reset.
  /// </summary>
  public class ResetPasswordForm : Form
  {
    private TextBox textBoxPassword = new TextBox();

    public ResetPasswordForm(string challenge)
    {
      Text = "Reset Password";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(320, 108);
      MaximizeBox = MinimizeBox = false;
      Controls.Add(new Label() { Text = "Challenge: " + challenge + "\nEnter the daily password for this challenge:", Location = new Point(8, 8), Size = new Size(304, 32) });
      textBoxPassword.Location = new Point(8, 44);
      textBoxPassword.Size = new Size(304, 20);
      Button buttonOK = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(152, 76) };
      Button buttonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(236, 76) };
      Controls.AddRange(new Control[] { textBoxPassword, buttonOK, buttonCancel });
      AcceptButton = buttonOK;
      CancelButton = buttonCancel;
    }

    public string GetPassword()
    {
      return textBoxPassword.Text;
    }
  }
}
