namespace WirelessAce
{
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// The frame of the program's dialogs: fixed border, centred on the owner, no minimize or maximize box.
  /// </summary>
  public class AceDialog : Form
  {
    protected AceDialog(string title, int width, int height)
    {
      Text = title;
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(width, height);
      MaximizeBox = MinimizeBox = false;
    }

    /// <summary>
    /// Adds OK and Cancel at the bottom right as the Enter and Esc buttons; returns OK.
    /// </summary>
    protected Button AddOKCancel()
    {
      Button buttonOK = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(ClientSize.Width - 168, ClientSize.Height - 32) };
      Button buttonCancel = new Button() { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(ClientSize.Width - 84, ClientSize.Height - 32) };
      Controls.AddRange(new Control[] { buttonOK, buttonCancel });
      AcceptButton = buttonOK;
      CancelButton = buttonCancel;
      return buttonOK;
    }
  }
}
