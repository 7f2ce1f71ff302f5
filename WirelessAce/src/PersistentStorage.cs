namespace WirelessAce
{
  using System;
  using System.Collections;
  using System.Drawing;
  using System.IO;
  using System.Xml;

  /// <summary>
  /// Keeps the window place and size, the last modem and the modem history in an XML file in the
  /// user's application data folder. Each modem is { tag, target, password }.
  /// </summary>
  public class PersistentStorage
  {
    private const int maxModems = 10;
    private string path;
    private Point windowLocation = new Point(50, 50);
    private Size windowSize = new Size(828, 700);
    // oldest first, the last entry is the last modem
    private ArrayList modems = new ArrayList();

    public PersistentStorage()
    {
      path = Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "WirelessAce"), "WirelessAce.xml");
      try
      {
        XmlDocument doc = new XmlDocument();
        doc.Load(path);
        XmlElement window = (XmlElement)doc.SelectSingleNode("/storage/window");
        if (window != null)
        {
          windowLocation = new Point(int.Parse(window.GetAttribute("x")), int.Parse(window.GetAttribute("y")));
          windowSize = new Size(int.Parse(window.GetAttribute("width")), int.Parse(window.GetAttribute("height")));
        }
        foreach (XmlElement modem in doc.SelectNodes("/storage/modem"))
        {
          modems.Add(new string[] { modem.GetAttribute("tag"), modem.GetAttribute("target"), modem.GetAttribute("password") });
        }
      }
      catch (Exception)
      {
        // no file yet, or unreadable: start with the defaults
      }
    }

    public Point WindowLocation
    {
      get { return windowLocation; }
    }

    public Size WindowSize
    {
      get { return windowSize; }
    }

    public void SetWindowLocationAndSize(Point location, Size size)
    {
      windowLocation = location;
      windowSize = size;
      Save();
    }

    /// <summary>
    /// The last modem opened, { "", "", "" } before the first. Setting it moves it to the top of the history.
    /// </summary>
    public string[] LastModem
    {
      get { return modems.Count > 0 ? (string[])((string[])modems[modems.Count - 1]).Clone() : new string[] { "", "", "" }; }
      set
      {
        for (int i = modems.Count - 1; i >= 0; i--)
        {
          string[] modem = (string[])modems[i];
          if (modem[0] == value[0] && modem[1] == value[1])
          {
            modems.RemoveAt(i);
          }
        }
        modems.Add(new string[] { value[0], value[1], value[2] });
        if (modems.Count > maxModems)
        {
          modems.RemoveAt(0);
        }
        Save();
      }
    }

    /// <summary>
    /// The modem history, the last modem first when lastFirst is set, else last.
    /// </summary>
    public string[][] GetModemList(bool lastFirst)
    {
      string[][] list = (string[][])modems.ToArray(typeof(string[]));
      if (lastFirst)
      {
        Array.Reverse(list);
      }
      return list;
    }

    private void Save()
    {
      try
      {
        XmlDocument doc = new XmlDocument();
        XmlElement root = (XmlElement)doc.AppendChild(doc.CreateElement("storage"));
        XmlElement window = (XmlElement)root.AppendChild(doc.CreateElement("window"));
        window.SetAttribute("x", windowLocation.X.ToString());
        window.SetAttribute("y", windowLocation.Y.ToString());
        window.SetAttribute("width", windowSize.Width.ToString());
        window.SetAttribute("height", windowSize.Height.ToString());
        foreach (string[] modem in modems)
        {
          XmlElement item = (XmlElement)root.AppendChild(doc.CreateElement("modem"));
          item.SetAttribute("tag", modem[0]);
          item.SetAttribute("target", modem[1]);
          item.SetAttribute("password", modem[2]);
        }
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        doc.Save(path);
      }
      catch (Exception)
      {
        // the settings are only a convenience: the program goes on without them
      }
    }
  }
}
