/*
 * Shows a "Connect to Modem" dialog that lets the user pick a connection method (UDP, TCP, SMS,
 * PPP or Ethernet) and fill in its target and password. The constructor fills the lists from the
 * available ports, the carriers and a history of earlier connections, and preselects controls from
 * that history. Changing the method shows only the controls that method uses. For Ethernet it
 * starts a background scan whose results are posted back to the UI thread. After the dialog
 * closes, GetModem turns the current choices into a tag, target and password triple in the same
 * tag format the constructor parses.
 */
namespace WirelessAce
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class OpenForm : Form
    {
        
        private Button buttonOK;
        private Button buttonCancel;
        private Label label2;
        private TextBox textBoxPassword;
        private ComboBox comboBoxAddress;
        private Label labelAddress;
        private ListBox listBoxMethod;
        private ComboBox comboBoxNumber;
        private ComboBox comboBoxCarrier;
        private ComboBox comboBoxPort;
        private Label labelCarrier;
        private CheckBox checkBoxUseSOS;
        private ComboBox comboBoxEthernetAddress;
        
        private Container components = null;

        /// <summary>
        /// Each modemHistory entry must hold at least three strings: a tag, a target and a
        /// password. commPorts holds bare port names, which get the "COM" prefix here, so "3"
        /// becomes "COM3".
        /// </summary>
        public OpenForm(string[] commPorts, string[] smsCarriers, 
          string[][] modemHistory)
        {
            InitializeComponent();

            for (int i = 0; i < commPorts.Length; i++)
            {
                comboBoxPort.Items.Add("COM" + commPorts[i]);
            }
            comboBoxCarrier.Items.AddRange(smsCarriers);

            // Walks the history from the last entry to the first, so the last entry is the first
            // to set each empty selection and its address or number lands at index 0. Earlier
            // entries only add items to the lists.
            for (int i = modemHistory.Length - 1; i >= 0; i--)
            {
                if (modemHistory[i][0].StartsWith("Direct UDP"))
                {
                    comboBoxAddress.Items.Add(modemHistory[i][1]);
                    // Setting listBoxMethod.SelectedIndex fires
                    // listBoxMethod_SelectedIndexChanged, which shows the matching controls.
                    if (listBoxMethod.SelectedIndex < 0)
                    {
                        listBoxMethod.SelectedIndex = 0;
                    }
                    if (comboBoxAddress.SelectedIndex < 0)
                    {
                        comboBoxAddress.SelectedIndex = 0;
                    }
                }
                else if (modemHistory[i][0].StartsWith("Direct HTTP"))
                {
                    comboBoxAddress.Items.Add(modemHistory[i][1]);
                    if (listBoxMethod.SelectedIndex < 0)
                    {
                        listBoxMethod.SelectedIndex = 1;
                    }
                    if (comboBoxAddress.SelectedIndex < 0)
                    {
                        comboBoxAddress.SelectedIndex = 0;
                    }
                }
                else if (modemHistory[i][0].StartsWith("SMS:"))
                {
                    comboBoxNumber.Items.Add(modemHistory[i][1]);
                    if (listBoxMethod.SelectedIndex < 0)
                    {
                        listBoxMethod.SelectedIndex = 2;
                    }
                    if (comboBoxNumber.SelectedIndex < 0)
                    {
                        comboBoxNumber.SelectedIndex = 0;
                    }
                    if (comboBoxCarrier.SelectedIndex < 0)
                    {
                        // The carrier name is the tag after the five-character "SMS: " prefix, so
                        // "SMS: X" matches a carrier item "X".
                        for (int j = 0; j < comboBoxCarrier.Items.Count; j++)
                        {
                            if (comboBoxCarrier.Items[j].ToString() ==
                              modemHistory[i][0].Substring(5))
                            {
                                comboBoxCarrier.SelectedIndex = j;
                                break;
                            }
                        }
                    }
                }
                else if (modemHistory[i][0].StartsWith("Direct PPP"))
                {
                    if (listBoxMethod.SelectedIndex < 0)
                    {
                        listBoxMethod.SelectedIndex = 3;
                    }
                    if (comboBoxPort.SelectedIndex < 0)
                    {
                        for (int j = 0; j < comboBoxPort.Items.Count; j++)
                        {
                            // Cuts the port out of the tag between the 12-character "Direct PPP ("
                            // prefix and the next ")". For example, "Direct PPP (COM3) SOS" gives
                            // "COM3". A tag with no ")" after that point makes IndexOf return -1
                            // and Substring throw.
                            if (comboBoxPort.Items[j].ToString() ==
                              modemHistory[i][0].Substring(12, 
                              modemHistory[i][0].IndexOf(")", 12) - 12))
                            {
                                comboBoxPort.SelectedIndex = j;
                                break;
                            }
                        }
                    }
                }
                // The password comes from the first history entry that sets it, scanning from the
                // end.
                if (textBoxPassword.Text == "")
                {
                    textBoxPassword.Text = modemHistory[i][2];
                }
            }
            // Fallbacks for an empty history or unmatched entries. An empty carrier or port list
            // would make index 0 out of range here.
            if (listBoxMethod.SelectedIndex < 0)
            {
                listBoxMethod.SelectedIndex = 0;
            }
            if (comboBoxCarrier.SelectedIndex < 0)
            {
                comboBoxCarrier.SelectedIndex = 0;
            }
            if (comboBoxPort.SelectedIndex < 0)
            {
                comboBoxPort.SelectedIndex = 0;
            }
            if (textBoxPassword.Text == "")
            {
                textBoxPassword.Text = "12345";
            }
        }

        /// <summary>
        /// Builds {tag, target, password} from the selected method. For example, SMS with carrier
        /// "X" and number "555" gives {"SMS: X", "555", password}. The tags match the prefixes the
        /// constructor looks for, so a returned entry can be fed back in as history.
        /// </summary>
        public string[] GetModem()
        {
            string tag;
            string target;
            if (listBoxMethod.SelectedItem.ToString() == "UDP")
            {
                tag = "Direct UDP";
                target = comboBoxAddress.Text;
            }
            else if (listBoxMethod.SelectedItem.ToString() == "TCP")
            {
                tag = "Direct HTTP";
                target = comboBoxAddress.Text;
            }
            else if (listBoxMethod.SelectedItem.ToString() == "SMS")
            {
                tag = "SMS: " + 
                  comboBoxCarrier.SelectedItem.ToString();
                target = comboBoxNumber.Text;
            }
            else if (listBoxMethod.SelectedItem.ToString() == "PPP")
            {
                // With the SOS box checked, the tag becomes, for example, "Direct PPP (COM3) SOS".
                // The constructor's port parsing stops at ")", so the suffix does not affect port
                // matching.
                tag = "Direct PPP (" + comboBoxPort.SelectedItem.ToString() + ")";
                if (checkBoxUseSOS.Checked)
                {
                    tag += " SOS";
                }
                target = "10.0.0.1";
            }
            else if (listBoxMethod.SelectedItem.ToString() == "Ethernet")
            {
                // Ethernet results are returned under the same "Direct UDP" tag as UDP, so in the
                // history they read back as UDP entries.
                tag = "Direct UDP";
                target = comboBoxEthernetAddress.Text;
            }
            else
            {
                tag = "Direct UDP";
                target = "10.0.0.1";
            }
            return new string[] { tag, target, textBoxPassword.Text };
        }

        protected override void Dispose(bool disposing)
        {
            if(disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.listBoxMethod = new System.Windows.Forms.ListBox();
            this.labelAddress = new System.Windows.Forms.Label();
            this.comboBoxAddress = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxPassword = new System.Windows.Forms.TextBox();
            this.comboBoxNumber = new System.Windows.Forms.ComboBox();
            this.labelCarrier = new System.Windows.Forms.Label();
            this.comboBoxCarrier = new System.Windows.Forms.ComboBox();
            this.comboBoxPort = new System.Windows.Forms.ComboBox();
            this.checkBoxUseSOS = new System.Windows.Forms.CheckBox();
            this.comboBoxEthernetAddress = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonOK.Location = new System.Drawing.Point(169, 96);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.TabIndex = 9;
            this.buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.buttonCancel.Location = new System.Drawing.Point(271, 96);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.TabIndex = 10;
            this.buttonCancel.Text = "Cancel";
            // 
            // listBoxMethod
            // 
            this.listBoxMethod.IntegralHeight = false;
            this.listBoxMethod.Items.AddRange(new object[] {
            "UDP",
            "TCP",
            "SMS",
            "PPP",
            "Ethernet"});
            this.listBoxMethod.Location = new System.Drawing.Point(16, 16);
            this.listBoxMethod.Name = "listBoxMethod";
            this.listBoxMethod.Size = new System.Drawing.Size(48, 72);
            this.listBoxMethod.TabIndex = 1;
            this.listBoxMethod.SelectedIndexChanged += new System.EventHandler(this.listBoxMethod_SelectedIndexChanged);
            // 
            // labelAddress
            // 
            this.labelAddress.Location = new System.Drawing.Point(72, 16);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(64, 23);
            this.labelAddress.TabIndex = 7;
            this.labelAddress.Text = "Address:";
            this.labelAddress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxAddress
            // 
            this.comboBoxAddress.Location = new System.Drawing.Point(144, 16);
            this.comboBoxAddress.MaxDropDownItems = 25;
            this.comboBoxAddress.Name = "comboBoxAddress";
            this.comboBoxAddress.Size = new System.Drawing.Size(352, 21);
            this.comboBoxAddress.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(72, 48);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(64, 23);
            this.label2.TabIndex = 9;
            this.label2.Text = "Password:";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // textBoxPassword
            // 
            this.textBoxPassword.Location = new System.Drawing.Point(144, 52);
            this.textBoxPassword.Name = "textBoxPassword";
            this.textBoxPassword.PasswordChar = '*';
            this.textBoxPassword.Size = new System.Drawing.Size(352, 20);
            this.textBoxPassword.TabIndex = 8;
            this.textBoxPassword.Text = "";
            // 
            // comboBoxNumber
            // 
            this.comboBoxNumber.Location = new System.Drawing.Point(144, 16);
            this.comboBoxNumber.Name = "comboBoxNumber";
            this.comboBoxNumber.Size = new System.Drawing.Size(144, 21);
            this.comboBoxNumber.TabIndex = 4;
            // 
            // labelCarrier
            // 
            this.labelCarrier.Location = new System.Drawing.Point(288, 16);
            this.labelCarrier.Name = "labelCarrier";
            this.labelCarrier.Size = new System.Drawing.Size(48, 23);
            this.labelCarrier.TabIndex = 12;
            this.labelCarrier.Text = "Carrier:";
            this.labelCarrier.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCarrier
            // 
            this.comboBoxCarrier.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCarrier.Location = new System.Drawing.Point(344, 16);
            this.comboBoxCarrier.MaxDropDownItems = 25;
            this.comboBoxCarrier.Name = "comboBoxCarrier";
            this.comboBoxCarrier.Size = new System.Drawing.Size(152, 21);
            this.comboBoxCarrier.TabIndex = 5;
            // 
            // comboBoxPort
            // 
            this.comboBoxPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPort.Location = new System.Drawing.Point(144, 16);
            this.comboBoxPort.MaxDropDownItems = 25;
            this.comboBoxPort.Name = "comboBoxPort";
            this.comboBoxPort.Size = new System.Drawing.Size(144, 21);
            this.comboBoxPort.TabIndex = 3;
            // 
            // checkBoxUseSOS
            // 
            this.checkBoxUseSOS.Location = new System.Drawing.Point(336, 16);
            this.checkBoxUseSOS.Name = "checkBoxUseSOS";
            this.checkBoxUseSOS.TabIndex = 13;
            this.checkBoxUseSOS.Text = "Use SOS Mode";
            // 
            // comboBoxEthernetAddress
            // 
            this.comboBoxEthernetAddress.DropDownStyle = 
              System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEthernetAddress.Location = new System.Drawing.Point(144, 16);
            this.comboBoxEthernetAddress.MaxDropDownItems = 25;
            this.comboBoxEthernetAddress.Name = "comboBoxEthernetAddress";
            this.comboBoxEthernetAddress.Size = new System.Drawing.Size(352, 21);
            this.comboBoxEthernetAddress.TabIndex = 3;
            // 
            // OpenForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(514, 136);
            this.Controls.Add(this.comboBoxEthernetAddress);
            this.Controls.Add(this.checkBoxUseSOS);
            this.Controls.Add(this.comboBoxPort);
            this.Controls.Add(this.comboBoxCarrier);
            this.Controls.Add(this.labelCarrier);
            this.Controls.Add(this.comboBoxNumber);
            this.Controls.Add(this.textBoxPassword);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.comboBoxAddress);
            this.Controls.Add(this.labelAddress);
            this.Controls.Add(this.listBoxMethod);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "OpenForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Connect to Modem";
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Every branch sets the visibility of every method-specific control, so switching methods
        /// in any order leaves only the current method's controls visible. The address and Ethernet
        /// boxes, the number box and the port box all sit at the same location.
        /// </summary>
        private void listBoxMethod_SelectedIndexChanged(object sender, 
          System.EventArgs e)
        {
            string method = listBoxMethod.SelectedItem.ToString();
            if (method == "UDP" || method == "TCP")
            {
                this.labelAddress.Text = "Address:";
                this.comboBoxAddress.Visible = true;
                this.comboBoxEthernetAddress.Visible = false;
                this.comboBoxNumber.Visible = false;
                this.labelCarrier.Visible = false;
                this.comboBoxCarrier.Visible = false;
                this.comboBoxPort.Visible = false;
                this.checkBoxUseSOS.Visible = false;
            }
            else if (method == "Ethernet")
            {
                this.labelAddress.Text = "Address:";
                this.comboBoxAddress.Visible = false;
                this.comboBoxEthernetAddress.Visible = true;
                // The list stays disabled until the discovery thread delivers its results.
                this.comboBoxEthernetAddress.Enabled = false;
                this.comboBoxNumber.Visible = false;
                this.labelCarrier.Visible = false;
                this.comboBoxCarrier.Visible = false;
                this.comboBoxPort.Visible = false;
                this.checkBoxUseSOS.Visible = false;

                // start network discovery
                this.comboBoxEthernetAddress.Items.Clear();
                // A placeholder item is selected so the box shows a status while the scan runs. It
                // is replaced when results arrive.
                this.comboBoxEthernetAddress.Items.Add(
                  "Scanning for Examplecorp modems, please wait...");
                this.comboBoxEthernetAddress.SelectedIndex = 0;
                // Discovery runs off the UI thread so the dialog stays responsive. Each new
                // selection of Ethernet starts another thread.
                new System.Threading.Thread(
                  new System.Threading.ThreadStart(EthernetDiscoverThread)).Start();
            }
            else if (method == "SMS")
            {
                this.labelAddress.Text = "Number:";
                this.comboBoxAddress.Visible = false;
                this.comboBoxEthernetAddress.Visible = false;
                this.comboBoxNumber.Visible = true;
                this.labelCarrier.Visible = true;
                this.comboBoxCarrier.Visible = true;
                this.comboBoxPort.Visible = false;
                this.checkBoxUseSOS.Visible = false;
            }
            else if (method == "PPP")
            {
                this.labelAddress.Text = "Port:";
                this.comboBoxAddress.Visible = false;
                this.comboBoxEthernetAddress.Visible = false;
                this.comboBoxNumber.Visible = false;
                this.labelCarrier.Visible = false;
                this.comboBoxCarrier.Visible = false;
                this.comboBoxPort.Visible = true;
                this.checkBoxUseSOS.Visible = true;
            }
        }

        /// <summary>
        /// Runs on a worker thread, so every change to controls or dialogs goes through Invoke onto
        /// the UI thread.
        /// </summary>
        private void EthernetDiscoverThread()
        {
            try 
            {
                AlvaLio.ModemUtility modemUtility = 
                  new AlvaLio.ModemUtilityClass();
                modemUtility.GetSMSCarrierList();
                // The discovery result is a comma-separated string, and each part becomes one list
                // item.
                string[] addresses = modemUtility.EthernetDiscover().Split(',');
                this.Invoke(new MethodInvoker(delegate
                {
                    this.comboBoxEthernetAddress.Items.Clear();
                    this.comboBoxEthernetAddress.Items.AddRange(addresses); 
                    // Split always returns at least one element, so an empty result still gives
                    // one empty item, which is selected and enables the list.
                    if (comboBoxEthernetAddress.Items.Count > 0)
                    {
                        this.comboBoxEthernetAddress.SelectedIndex = 0;
                        this.comboBoxEthernetAddress.Enabled = true;
                    }
                }));
            }
            catch (System.Exception e)
            {
                // Any failure, including creating the utility object, is reported in a message box
                // owned by this form.
                this.Invoke(new MethodInvoker(delegate
                {
                    MessageBox.Show(this, e.Message, "Error", 
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                }));
            }
        }
    }
}
