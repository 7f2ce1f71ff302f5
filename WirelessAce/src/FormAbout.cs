/*
 * About box showing the executing assembly's version, the install path, and the PRL definition
 * version read from XSL\prldef.xml under pathEXE.
 */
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
  public class FormAbout : AceDialog
  {
    public FormAbout(string pathEXE)
      : base("About JalleTro AceManager", 360, 120)
    {
      string prlVersion = "unknown";
      // Any failure is swallowed and prlVersion stays "unknown": a missing file, bad XML, or no
      // /body/version element, whose null result makes GetAttribute throw.
      try
      {
        XmlDocument prlDef = new XmlDocument();
        prlDef.Load(Path.Combine(Path.Combine(pathEXE, "XSL"), "prldef.xml"));
        XmlElement version = (XmlElement)prlDef.SelectSingleNode("/body/version");
        // major 2 and minor 5 give "2.5"; a missing attribute reads as an empty string, giving for
        // example "2.".
        prlVersion = version.GetAttribute("major") + "." + version.GetAttribute("minor");
      }
      catch (System.Exception)
      {
      }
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
