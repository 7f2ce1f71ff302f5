namespace WirelessAce
{
  using System;
  using System.Drawing;
  using System.Xml;

  public partial class AceForm
  {
    private delegate void ResponseHandler(string request, string response, string error);

    /// <summary>
    /// The modem spec the accessor was opened from.
    /// </summary>
    private string accessorModem = "";

    /// <summary>
    /// Runs on a pool thread (DispatchModemRequest): sends the request to the accessor, first opening it
    /// from the last modem with the current user when there is none or another modem was chosen, then shows
    /// the result on the form's thread.
    /// </summary>
    private void ProcessModemRequest(object state)
    {
      string request = (string)state;
      string response = null;
      string error = null;

      try
      {
        AlvaLio.IModemAccessor current = accessor;
        string[] modem = storage.LastModem;
        if (current == null || accessorModem != string.Join("\n", modem))
        {
          if (modem[0].Length == 0)
          {
            throw new Exception("No modem connected: use Modem / Connect first.");
          }
          if (current != null)
          {
            current.Shutdown();
          }
          current = settings.CreateAccessor(modem[0], modem[1], username, modem[2]);
          ((AlvaLio._IModemAccessorEvents_Event)current).Progress2 += delegate(object sender, string msg)
          {
            BeginInvoke(new AlvaLio._IModemAccessorEvents_Progress2EventHandler(ModemAccessor_Progress2), sender, msg);
          };
          accessor = current;
          accessorModem = string.Join("\n", modem);
        }
        response = current.Request(request);
      }
      catch (Exception ex)
      {
        error = ex.Message;
      }
      Invoke(new ResponseHandler(ShowModemResponse), request, response, error);
    }

    /// <summary>
    /// Puts the request and the response into the page, keeps the last read response for Update PRL and
    /// finishes a password change: the modem spec keeps the new password and the accessor is dropped, so the
    /// next request opens it with the new one.
    /// </summary>
    private void ShowModemResponse(string request, string response, string error)
    {
      if (error == null)
      {
        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(response);
        XmlNode errorNode = doc.SelectSingleNode("/body/error");
        error = errorNode == null ? null : errorNode.InnerText;
        if (error == null && doc.SelectSingleNode("/body/read") != null)
        {
          lastFullResp = response;
        }
      }

      if (elemRequestArea != null)
      {
        elemRequestArea.setAttribute("value", request, 0);
        elemResponseArea.setAttribute("value", response == null ? "" : response, 0);
      }

      if (error != null)
      {
        newPassword = "";
        SetStatus(error, Color.Red, Color.White);
        return;
      }

      if (newPassword.Length > 0)
      {
        string[] modem = storage.LastModem;
        modem[2] = newPassword;
        storage.LastModem = modem;
        newPassword = "";
        if (accessor != null)
        {
          accessor.Shutdown();
          accessor = null;
        }
        SetStatus("Password changed", Color.Green, Color.White);
        return;
      }
      SetStatus("Done", Color.Green, Color.White);
    }
  }
}
