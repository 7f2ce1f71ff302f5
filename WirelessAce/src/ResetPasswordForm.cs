namespace WirelessAce
{
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Shows the reset challenge and asks for the daily password that authorises a password reset.
  /// </summary>
  public class ResetPasswordForm : AceDialog
  {
    private TextBox textBoxPassword = new TextBox();

    public ResetPasswordForm(string challenge)
      : base("Reset Password", 320, 108)
    {
      Controls.Add(new Label() { Text = "Challenge: " + challenge + "\nEnter the daily password for this challenge:", Location = new Point(8, 8), Size = new Size(304, 32) });
      textBoxPassword.Location = new Point(8, 44);
      textBoxPassword.Size = new Size(304, 20);
      Controls.Add(textBoxPassword);
      AddOKCancel();
    }

    public string GetPassword()
    {
      return textBoxPassword.Text;
    }
  }
}
