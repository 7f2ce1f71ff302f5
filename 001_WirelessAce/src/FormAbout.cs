namespace WirelessAce
{
  using System.Drawing;
  using System.IO;
  using System.Reflection;
  using System.Windows.Forms;
  using System.Xml;

  /// <summary>
  /// Shows the program's version, where it runs from and the version of its PRL definitions.
  /// </summary>
  public class FormAbout : Form
  {
    public FormAbout(string pathEXE)
    {
      string prlVersion = "unknown";
      try
      {
        XmlDocument prlDef = new XmlDocument();
        prlDef.Load(Path.Combine(Path.Combine(pathEXE, "XSL"), "prldef.xml"));
        XmlElement version = (XmlElement)prlDef.SelectSingleNode("/body/version");
        prlVersion = version.GetAttribute("major") + "." + version.GetAttribute("minor");
      }
      catch (System.Exception)
      {
      }
      Text = "About JalleTro AceManager";
      FormBorderStyle = FormBorderStyle.FixedDialog;
      StartPosition = FormStartPosition.CenterParent;
      ClientSize = new Size(360, 120);
      MaximizeBox = MinimizeBox = false;
      Controls.Add(new Label()
      {
        Text = "JalleTro AceManager " + Assembly.GetExecutingAssembly().GetName().Version + "\n\nPRL definitions " + prlVersion + "\nInstalled in " + pathEXE,
        Location = new Point(12, 12),
        Size = new Size(336, 64)
      });
      Button buttonOK = new Button() { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(272, 86) };
      Controls.Add(buttonOK);
      AcceptButton = CancelButton = buttonOK;
    }
  }
}
