// Stand-in for the AlvaLio modem access COM server (a device library): keeps each modem's configuration in memory, no network.
namespace AlvaLio
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Ports;
    using System.Security.Cryptography;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;

    /// <summary>
    /// One simulated modem: configuration values by id, in groups 0 (configuration), 16384 (status) and
    /// 20000 (privileged, "root" only). Id 1163 is the password, never read back.
    /// </summary>
    internal class Modem
    {
        internal static readonly Dictionary<string, Modem> All = new Dictionary<string, Modem>();
        internal static readonly int[] Groups = { 0, 16384, 20000 };
        internal const int PasswordId = 1163;
        internal const int PrlVersionId = 16387;

        internal string Password = "12345";
        internal readonly SortedDictionary<int, string> Values = new SortedDictionary<int, string>();
        internal readonly Dictionary<int, string> Names = new Dictionary<int, string>();

        internal Modem(string address)
        {
            Set(1001, "Device Name", "Ace Modem");
            Set(1010, "APN", "internet");
            Set(1020, "Keep Alive Interval", "15");
            Set(16385, "Phone Number", address);
            Set(16386, "Firmware Version", "1.0");
            Set(PrlVersionId, "PRL Version", "9000");
            Set(20001, "Serial Number", (address.GetHashCode() & 0x7fffffff).ToString());
        }

        private void Set(int id, string name, string value)
        {
            Names[id] = name;
            Values[id] = value;
        }

        internal static Modem At(string address)
        {
            lock (All)
            {
                Modem modem;
                if (!All.TryGetValue(address, out modem))
                {
                    All[address] = modem = new Modem(address);
                }
                return modem;
            }
        }

        internal static int GroupOf(int id)
        {
            int group = 0;
            foreach (int g in Groups)
            {
                if (id >= g) group = g;
            }
            return group;
        }

        internal static byte[] Md5Key(string password)
        {
            using (MD5 md5 = MD5.Create())
            {
                return md5.ComputeHash(Encoding.UTF8.GetBytes(password));
            }
        }
    }

    public class SettingManagerClass : SettingManager
    {
        private static string passwordAuth = "";
        private static int timeout = 30;
        private static int retries = 3;

        public string WirelessAcePasswordAuth
        {
            get { return passwordAuth; }
            set { passwordAuth = value; }
        }

        public int Timeout
        {
            get { return timeout; }
            set { timeout = value; }
        }

        public int Retries
        {
            get { return retries; }
            set { retries = value; }
        }

        public IModemAccessor CreateAccessor(string method, string address, string username, string password)
        {
            return new ModemAccessorClass(method, address, username, password);
        }
    }

    public class ModemAccessorClass : ModemAccessor
    {
        private readonly string methodName;
        private readonly string username;
        private readonly string password;
        private bool shutdown;
        private volatile bool cancelled;
        internal readonly Modem modem;

        public event _IModemAccessorEvents_ProgressEventHandler Progress;
        public event _IModemAccessorEvents_Progress2EventHandler Progress2;

        public ModemAccessorClass(string method, string address, string username, string password)
        {
            this.methodName = method;
            this.username = username;
            this.password = password;
            modem = Modem.At(address);
        }

        public string method
        {
            get { return methodName; }
        }

        public void Cancel()
        {
            cancelled = true;
        }

        public void Shutdown()
        {
            shutdown = true;
        }

        private void Report(string msg, int percent)
        {
            if (Progress2 != null) Progress2(this, msg);
            if (Progress != null) Progress(this, percent);
        }

        /// <summary>
        /// Answers a request document: &lt;body&gt; with read/data, write/cfg and reset, or
        /// &lt;resetPassword&gt;auth&lt;/resetPassword&gt;. Failures come back as &lt;error&gt; elements.
        /// </summary>
        public string Request(string request)
        {
            if (shutdown)
            {
                throw new InvalidOperationException("The modem connection is shut down");
            }
            cancelled = false;
            Report("Sending request over " + methodName + "...", 10);

            XmlDocument req = new XmlDocument();
            req.XmlResolver = null;
            req.LoadXml(request);
            XmlDocument rsp = new XmlDocument();
            XmlElement body = rsp.CreateElement("body");
            rsp.AppendChild(body);

            lock (modem)
            {
                if (password != modem.Password)
                {
                    Error(body, "Access denied: wrong password");
                }
                else if (req.DocumentElement.Name == "resetPassword")
                {
                    if (new ModemUtilityClass().ResetPasswordAuthCheck(req.DocumentElement.InnerText))
                        modem.Password = "12345";
                    else
                        Error(body, "Reset password refused: the daily password is not valid");
                }
                else
                {
                    foreach (XmlNode op in req.DocumentElement.ChildNodes)
                    {
                        if (cancelled)
                        {
                            Error(body, "Request cancelled");
                            break;
                        }
                        if (op.Name == "read") Read(op, body);
                        else if (op.Name == "write") Write(op, body);
                        else if (op.Name == "reset") Append(body, "reset").SetAttribute("status", "ok");
                        else if (op.NodeType == XmlNodeType.Element) Error(body, "Unknown request: " + op.Name);
                    }
                }
            }

            Report(body.SelectSingleNode("error") == null ? "Response received" : body.SelectSingleNode("error").InnerText, 100);
            return rsp.OuterXml;
        }

        private void Read(XmlNode op, XmlElement body)
        {
            XmlElement read = Append(body, "read");
            foreach (XmlNode data in op.SelectNodes("data"))
            {
                int id;
                if (!int.TryParse(data.Attributes["id"] != null ? data.Attributes["id"].Value : "", out id))
                {
                    Error(body, "Invalid data id");
                    continue;
                }
                XmlElement group = Append(read, "data");
                group.SetAttribute("id", id.ToString());
                foreach (KeyValuePair<int, string> value in modem.Values)
                {
                    bool wanted = Array.IndexOf(Modem.Groups, id) >= 0 ? Modem.GroupOf(value.Key) == id : value.Key == id;
                    if (wanted && (Modem.GroupOf(value.Key) != 20000 || username == "root"))
                    {
                        XmlElement cfg = Append(group, "cfg");
                        cfg.SetAttribute("id", value.Key.ToString());
                        cfg.SetAttribute("name", modem.Names.ContainsKey(value.Key) ? modem.Names[value.Key] : "");
                        cfg.InnerText = value.Value;
                    }
                }
            }
        }

        private void Write(XmlNode op, XmlElement body)
        {
            XmlElement write = Append(body, "write");
            foreach (XmlElement cfg in op.SelectNodes("cfg"))
            {
                int id;
                XmlElement result = Append(write, "cfg");
                result.SetAttribute("id", cfg.GetAttribute("id"));
                if (!int.TryParse(cfg.GetAttribute("id"), out id))
                {
                    Error(body, "Invalid cfg id " + cfg.GetAttribute("id"));
                }
                else if (id == Modem.PasswordId)
                {
                    string newPassword = cfg.GetAttribute("enc") == "aesmd5" ? Decrypt(cfg.InnerText, modem.Password) : null;
                    if (newPassword == null)
                    {
                        Error(body, "Password not changed: the old password does not match");
                        continue;
                    }
                    modem.Password = newPassword;
                }
                else if (Modem.GroupOf(id) == 16384 || (Modem.GroupOf(id) == 20000 && username != "root"))
                {
                    Error(body, "Value " + id + " is read-only");
                    continue;
                }
                else
                {
                    modem.Values[id] = cfg.InnerText;
                }
                result.SetAttribute("status", "ok");
            }
        }

        /// <summary>
        /// Reverses ModemUtilityClass.EncryptAESMD5 with the modem's current password; null if that key doesn't fit.
        /// </summary>
        internal static string Decrypt(string data, string oldPassword)
        {
            try
            {
                byte[] all = Convert.FromBase64String(data.Trim());
                using (Aes aes = Aes.Create())
                {
                    aes.Key = Modem.Md5Key(oldPassword);
                    byte[] iv = new byte[16];
                    Array.Copy(all, iv, 16);
                    aes.IV = iv;
                    byte[] plain = aes.CreateDecryptor().TransformFinalBlock(all, 16, all.Length - 16);
                    string text = Encoding.UTF8.GetString(plain);
                    // the plain text carries the old password's MD5 first, so a wrong key is refused
                    string check = Convert.ToBase64String(Modem.Md5Key(oldPassword));
                    return text.StartsWith(check + ":") ? text.Substring(check.Length + 1) : null;
                }
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static XmlElement Append(XmlElement parent, string name)
        {
            return (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement(name));
        }

        private static void Error(XmlElement body, string text)
        {
            Append(body, "error").InnerText = text;
        }
    }

    public class ModemUtilityClass : ModemUtility
    {
        private static readonly string challenge = new Random().Next(100000, 999999).ToString();

        /// <summary>
        /// The machine's serial ports as comma-separated numbers (COM3 or /dev/ttyS3 give "3").
        /// </summary>
        public string GetCommPortList()
        {
            List<string> ports = new List<string>();
            foreach (string name in SerialPort.GetPortNames())
            {
                Match m = Regex.Match(name, @"(\d+)$");
                if (m.Success && !ports.Contains(m.Value)) ports.Add(m.Value);
            }
            ports.Sort((a, b) => int.Parse(a).CompareTo(int.Parse(b)));
            return string.Join(",", ports.ToArray());
        }

        public string GetSMSCarrierList()
        {
            return "Example Wireless,Sample Mobile";
        }

        /// <summary>
        /// Sends nothing: lists the simulated modems reached so far by address, and the one on this machine.
        /// </summary>
        public string EthernetDiscover()
        {
            Modem.At("127.0.0.1");
            lock (Modem.All)
            {
                List<string> addresses = new List<string>();
                foreach (string address in Modem.All.Keys)
                {
                    if (Regex.IsMatch(address, @"^\d+\.\d+\.\d+\.\d+$")) addresses.Add(address);
                }
                addresses.Sort(string.CompareOrdinal);
                return string.Join(",", addresses.ToArray());
            }
        }

        /// <summary>
        /// AES-CBC with the MD5 of the old password as key: base64 of IV + cipher of "md5(old):new".
        /// </summary>
        public string EncryptAESMD5(string oldPassword, string newPassword)
        {
            using (Aes aes = Aes.Create())
            {
                aes.Key = Modem.Md5Key(oldPassword);
                aes.GenerateIV();
                byte[] plain = Encoding.UTF8.GetBytes(Convert.ToBase64String(aes.Key) + ":" + newPassword);
                byte[] cipher = aes.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length);
                byte[] all = new byte[16 + cipher.Length];
                aes.IV.CopyTo(all, 0);
                cipher.CopyTo(all, 16);
                return Convert.ToBase64String(all);
            }
        }

        /// <summary>
        /// The vendor's daily-password authorisation: the stand-in has no such server and refuses always.
        /// </summary>
        public bool ResetPasswordAuthCheck(string auth)
        {
            return false;
        }

        public string ResetPasswordChallenge
        {
            get { return challenge; }
        }
    }

    public class ModemUpdaterClass : ModemUpdater
    {
        public event _IModemUpdaterEvents_InitEventHandler Init;
        public event _IModemUpdaterEvents_Init2EventHandler Init2;
        public event _IModemUpdaterEvents_ProgressEventHandler Progress;

        /// <summary>
        /// Sends a PRL file to the accessor's modem in 64-byte blocks; the modem takes the PRL id from bytes 2-3
        /// (PR_LIST_ID) and restarts, so the accessor is shut down afterwards.
        /// </summary>
        public void UpdatePRL(IModemAccessor accessor, string prlFile)
        {
            ModemAccessorClass target = (ModemAccessorClass)accessor;
            byte[] prl = File.ReadAllBytes(prlFile);
            if (prl.Length < 4 || (prl[0] << 8 | prl[1]) != prl.Length)
            {
                throw new InvalidDataException("Not a PRL file: " + Path.GetFileName(prlFile));
            }
            int blocks = (prl.Length + 63) / 64;
            if (Init2 != null) Init2(this, "Sending " + Path.GetFileName(prlFile));
            if (Init != null) Init(this, blocks);
            for (int i = 1; i <= blocks; i++)
            {
                if (Progress != null) Progress(this, i);
            }
            lock (target.modem)
            {
                target.modem.Values[Modem.PrlVersionId] = (prl[2] << 8 | prl[3]).ToString();
            }
            accessor.Shutdown();
        }
    }
}
