/*
 * Collects the modem's current password, prefilled from the modem spec, and a new password typed
 * twice. OK stays open until both new entries are non-empty and equal, and the caller then reads
 * them through GetPassword and GetNewPassword.
 */
namespace WirelessAce
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Asks for the modem's current password and a new one (typed twice).
  /// </summary>
  public class ChangePasswordForm : AceDialog
  {
    private TextBox textBoxPassword = new TextBox();
    private TextBox textBoxNewPassword = new TextBox();
    private TextBox textBoxConfirm = new TextBox();

    /// <summary>
    /// modemSpec needs at least three entries: index 1 goes into the title and index 2 prefills the
    /// current password.
    /// </summary>
    public ChangePasswordForm(string[] modemSpec)
      : base("Change Password - " + modemSpec[1], 320, 136)
    {
      AddRow("Current password:", textBoxPassword, 12);
      AddRow("New password:", textBoxNewPassword, 40);
      AddRow("Confirm:", textBoxConfirm, 68);
      textBoxPassword.Text = modemSpec[2];
      // OK closes only through buttonOK_Click, which keeps the dialog open on a mismatch
      Button buttonOK = AddOKCancel();
      buttonOK.DialogResult = DialogResult.None;
      buttonOK.Click += new EventHandler(buttonOK_Click);
    }

    /// <summary>
    /// Rows sit 28 pixels apart in the constructor, and each label is placed 3 pixels lower than
    /// its box so the text lines up; every box is masked.
    /// </summary>
    private void AddRow(string label, TextBox box, int y)
    {
      Controls.Add(new Label() { Text = label, Location = new Point(8, y + 3), Size = new Size(112, 20) });
      box.PasswordChar = '*';
      box.Location = new Point(124, y);
      box.Size = new Size(184, 20);
      Controls.Add(box);
    }

    private void buttonOK_Click(object sender, EventArgs e)
    {
      // An empty new password is refused even when both boxes agree.
      if (textBoxNewPassword.Text.Length == 0 || textBoxNewPassword.Text != textBoxConfirm.Text)
      {
        MessageBox.Show(this, "The new password is empty or does not match its confirmation.", "Change Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
      DialogResult = DialogResult.OK;
    }

    public string GetPassword()
    {
      return textBoxPassword.Text;
    }

    public string GetNewPassword()
    {
      return textBoxNewPassword.Text;
    }
  }
}
