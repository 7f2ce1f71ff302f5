/*
 * Hosts the main window of a modem configuration tool: an embedded web browser loads a local HTML
 * page whose scripts draw the interface, and this form links that page to modem access. The page
 * asks for work by setting its status text with a "!!!" prefix. WebBrowser_StatusTextChange turns
 * those messages into a coloured status line, or hands request XML to DispatchModemRequest, which
 * cancels any running request and queues the new one on the thread pool. Menu and toolbar commands
 * either run page scripts through javascript: navigation or build request XML themselves. The last
 * modem, the recent-modem list and the window bounds live in PersistentStorage, and the last modem
 * is reopened once the page has first loaded.
 */
namespace WirelessAce
{
  using System;
  using System.IO;
  using System.Drawing;
  using System.Net.Sockets;
  using System.Threading;
  using System.Windows.Forms;
  using System.Xml;
  using AxSHDocVw;
  using MSHTML;
  using System.Xml.Xsl;
  using System.Xml.XPath;
  using System.Diagnostics;

  public partial class AceForm : System.Windows.Forms.Form
  {
    /// <summary>
    /// Holds either "user" or "root". Only the Ctrl+Shift+D handler changes it, and that handler
    /// also shuts down the current accessor.
    /// </summary>
    private string username = "user";
    private string pathEXE;
    /// <summary>
    /// Set by the change and reset password commands just before they queue their request.
    /// </summary>
    private string newPassword = "";
    /// <summary>
    /// menuItemUpdatePRL_Click parses this as the input to the PRL stylesheet. The initial empty
    /// body element lets that parse succeed before any response exists.
    /// </summary>
    private string lastFullResp = "<body/>";
    /// <summary>
    /// Filled in the constructor by splitting a comma-separated list, then passed to OpenForm along
    /// with smsCarriers.
    /// </summary>
    private string[] commPorts;
    private string[] smsCarriers;
    /// <summary>
    /// Holds the last opened modem spec, the recent modem list and the saved window bounds.
    /// </summary>
    private PersistentStorage storage;
    private AxSHDocVw.AxWebBrowser axWebBrowser;
    /// <summary>
    /// These four DOM references are captured in WebBrowser_DocumentComplete and stay null until
    /// the page has loaded. Refresh Group, including timer ticks, reads elemGroupID.
    /// </summary>
    private MSHTML.IHTMLElement  elemRequestArea;
    private MSHTML.IHTMLElement  elemResponseArea;
    private MSHTML.IHTMLElement  elemGroupID;
    private MSHTML.IHTMLElement  elemPassword;
    private AlvaLio.ISettingManager settings;
    /// <summary>
    /// The current modem accessor. It is cancelled before each new request and set to null on
    /// disconnect or on a privilege switch.
    /// </summary>
    private AlvaLio.IModemAccessor accessor;
    private System.Windows.Forms.MainMenu mainMenu;
    private System.Windows.Forms.MenuItem menuItem1;
    private System.Windows.Forms.MenuItem menuItemLoadTemplate;
    private System.Windows.Forms.MenuItem menuItemSaveTemplate;
    private System.Windows.Forms.MenuItem menuItem2;
    private System.Windows.Forms.MenuItem menuItemOptions;
    private System.Windows.Forms.MenuItem menuItemCopyAll;
    private System.Windows.Forms.MenuItem menuItemClearNew;
    private System.Windows.Forms.MenuItem menuItemRefreshGroup;
    private System.Windows.Forms.MenuItem menuItemRefreshAll;
    private System.Windows.Forms.ToolBar toolBar;
    private System.Windows.Forms.MenuItem menuItem5;
    private System.Windows.Forms.MenuItem menuItemWrite;
    private System.Windows.Forms.MenuItem menuItemReset;
    private System.Windows.Forms.MenuItem menuItemChangePassword;
    private System.Windows.Forms.ContextMenu contextMenuPolling;
    private System.Windows.Forms.ToolBarButton toolBarOpen;
    private System.Windows.Forms.MenuItem menuItemOpen;
    private System.Windows.Forms.MenuItem menuItem9;
    private System.Windows.Forms.ContextMenu contextMenuOpen;
    private System.Windows.Forms.ToolBarButton toolBarRefreshAll;
    private System.Windows.Forms.ToolBarButton toolBarRefreshGroup;
    private System.Windows.Forms.ToolBarButton toolBarButton1;
    private System.Windows.Forms.Timer timerAutoRefresh;
    private System.Windows.Forms.MenuItem menuItem3;
    private System.Windows.Forms.MenuItem menuItem6;
    private System.Windows.Forms.MenuItem menuItemResetPassword;
    private System.Windows.Forms.MenuItem menuItemDisconnect;
    private System.Windows.Forms.MenuItem menuItemExit;
    private System.Windows.Forms.MenuItem menuItem19;
    private System.Windows.Forms.MenuItem menuItem4;
    private System.Windows.Forms.ToolBarButton toolBarDisconnect;
    private System.Windows.Forms.ToolBarButton toolBarWrite;
    private System.Windows.Forms.ToolBarButton toolBarReset;
    private System.Windows.Forms.ToolBarButton toolBarButton2;
    private System.Windows.Forms.ToolBarButton toolBarLoadTemplate;
    private System.Windows.Forms.ToolBarButton toolBarSaveTemplate;
    private System.Windows.Forms.ToolBarButton toolBarCopyAll;
    private System.Windows.Forms.ToolBarButton toolBarClearNew;
    private System.Windows.Forms.Label label1;
    private System.Windows.Forms.ComboBox comboBoxAutoRefresh;
    private System.Windows.Forms.ToolBar toolBar1;
    private System.Windows.Forms.TextBox textBoxResult;
    private System.Windows.Forms.ImageList imageList;
    private System.Windows.Forms.ToolBarButton toolBarButton3;
    private System.Windows.Forms.ToolBarButton toolBarUpdatePRL;
    private System.Windows.Forms.MenuItem menuItem7;
    private System.Windows.Forms.MenuItem menuItemUpdatePRL;
    private System.Windows.Forms.MenuItem menuItem8;
    private System.Windows.Forms.MenuItem menuItemUserGuide;
    private System.Windows.Forms.MenuItem menuItem10;
    private System.Windows.Forms.MenuItem menuItemAbout;
    private System.ComponentModel.IContainer components;
    
    /// <summary>
    /// Separates the modem name from the application name in the window title. OpenModem replaces
    /// everything before its first occurrence.
    /// </summary>
    private const string titleSep = " - ";

    // modem spec menu item
    private class OpenMenuItem : System.Windows.Forms.MenuItem
    {
      private string[] modemSpec;
      public string[] GetModem()
      {
        return modemSpec;
      }

      /// <summary>
      /// Labels follow the method. UDP and HTTP use "UDP -&gt;" or "TCP -&gt;" plus element 1, and
      /// SMS uses the method text plus element 1. PPP takes the text from index 12 up to the next
      /// ")": "Direct PPP (COM1) SOS" becomes "PPP+SOS -&gt; COM1". A spec that matches none of
      /// these keeps an empty label.
      /// </summary>
      public OpenMenuItem(string[] modemSpec)
      {
        this.modemSpec = modemSpec;

        if (modemSpec[0] == "Direct UDP")
        {
          Text = "UDP -> " + modemSpec[1];
        }
        else if (modemSpec[0] == "Direct HTTP")
        {
          Text = "TCP -> " + modemSpec[1];
        }
        else if (modemSpec[0].StartsWith("Direct PPP"))
        {
          if (modemSpec[0].IndexOf("SOS") >= 0)
          {
            // The spec must contain a ")" after index 12. Otherwise IndexOf returns -1, the length
            // goes negative and Substring throws ArgumentOutOfRangeException.
            Text = "PPP+SOS -> " + modemSpec[0].Substring(12, modemSpec[0].IndexOf(")", 12)-12);
          }
          else
          {
            Text = "PPP -> " + modemSpec[0].Substring(12, modemSpec[0].IndexOf(")", 12)-12);
          }
        }
        else if (modemSpec[0].StartsWith("SMS:"))
        {
          Text = modemSpec[0] + " -> " + modemSpec[1];
        }
      }
    }

    public AceForm()
    {
      // Must run first so that every control and menu used below exists.
      InitializeComponent();
      // Inserted at position 1 of the Help menu, so it sits between User Guide and the separator
      // above About.
      menuItem8.MenuItems.Add(1, new MenuItem("Check for Updates...", new EventHandler(menuItemCheckUpdates_Click)));

      // Storage is created before LoadModemMRUList, which reads the modem list from it.
      settings = new AlvaLio.SettingManagerClass();

      storage = new PersistentStorage();

      // add XML file MRU menu items to the open context menu
      LoadModemMRUList();

      // obtain list of available COM ports
      AlvaLio.ModemUtilityClass util = new AlvaLio.ModemUtilityClass();
      // Both lists come back as comma-separated strings. An empty string would give a one-element
      // array holding "".
      commPorts = util.GetCommPortList().Split(',');
      smsCarriers = util.GetSMSCarrierList().Split(',');

      // constrain window bounds to primary display
      Rectangle rect = new Rectangle(storage.WindowLocation, storage.WindowSize);
      // Screen.FromRectangle picks the display that holds the largest part of the saved rectangle,
      // and the bounds below are clamped to that display.
      Screen screen = Screen.FromRectangle(rect);

      // Width and height are clamped before the position, so the shifts further down can never
      // push the left or top edge off the screen.
      if (rect.Width > screen.Bounds.Width)
      {
        rect.Width = screen.Bounds.Width;
      }
      if (rect.Height > screen.Bounds.Height)
      {
        rect.Height = screen.Bounds.Height;
      }
      if (rect.X < screen.Bounds.Left)
      {
        rect.X = screen.Bounds.Left;
      }
      if (rect.Y < screen.Bounds.Top)
      {
        rect.Y = screen.Bounds.Top;
      }
      if (rect.Right > screen.Bounds.Right)
      {
        // Slides the window back inside the screen. Example: on a 1920-wide screen, X=1500 with
        // width 800 gives Right=2300, so X becomes 1500-380=1120.
        rect.X = rect.X - (rect.Right - screen.Bounds.Right);
      }
      if (rect.Bottom > screen.Bounds.Bottom)
      {
        rect.Y = rect.Y - (rect.Bottom - screen.Bounds.Bottom);
      }

      // Applied before the move and resize handlers are attached, so this first placement is not
      // written back to storage by them.
      Location = rect.Location;
      Size = rect.Size;

      // subscribe to "window moved" and "window resized" events
      LocationChanged += new System.EventHandler(onLocationOrSizeChanged);
      SizeChanged += new System.EventHandler(onLocationOrSizeChanged);

      // set keyboard processing
      KeyPreview = true;
      //add a KeyDown event handler
      KeyDown += new KeyEventHandler(AceForm_KeyDown);

      // setup timer and its callback function        
      comboBoxAutoRefresh.SelectedIndex = 0;
      // Timer ticks reuse the Refresh Group handler, so auto refresh reads whichever group ID the
      // page shows at that moment. Selecting index 0 ("Disabled") above fires
      // SelectedIndexChanged, which leaves the timer off.
      timerAutoRefresh.Tick += new EventHandler(menuItemRefreshGroup_Click);
    
      // override embedded browser events
      axWebBrowser.StatusTextChange += new AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEventHandler(WebBrowser_StatusTextChange);
      // The DocumentComplete handler detaches itself after the first load.
      axWebBrowser.DocumentComplete += new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(WebBrowser_DocumentComplete);

      // pathEXE always ends with the directory separator, so file names are appended directly.
      pathEXE = Path.GetDirectoryName(typeof(AceForm).Assembly.Location) + Path.DirectorySeparatorChar;

      // load the HTML resource containing embedded scripts
      axWebBrowser.Navigate(pathEXE + "wirelessace.htm");
    }


    /// <summary>
    /// Disposes the designer container, and with it the timer and image list that were created with
    /// it.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AceForm));
      this.axWebBrowser = new AxSHDocVw.AxWebBrowser();
      this.mainMenu = new System.Windows.Forms.MainMenu();
      this.menuItem1 = new System.Windows.Forms.MenuItem();
      this.menuItemExit = new System.Windows.Forms.MenuItem();
      this.menuItem2 = new System.Windows.Forms.MenuItem();
      this.menuItemOpen = new System.Windows.Forms.MenuItem();
      this.menuItemDisconnect = new System.Windows.Forms.MenuItem();
      this.menuItem9 = new System.Windows.Forms.MenuItem();
      this.menuItemRefreshAll = new System.Windows.Forms.MenuItem();
      this.menuItemRefreshGroup = new System.Windows.Forms.MenuItem();
      this.menuItem5 = new System.Windows.Forms.MenuItem();
      this.menuItemWrite = new System.Windows.Forms.MenuItem();
      this.menuItemReset = new System.Windows.Forms.MenuItem();
      this.menuItem6 = new System.Windows.Forms.MenuItem();
      this.menuItemChangePassword = new System.Windows.Forms.MenuItem();
      this.menuItemResetPassword = new System.Windows.Forms.MenuItem();
      this.menuItem7 = new System.Windows.Forms.MenuItem();
      this.menuItemUpdatePRL = new System.Windows.Forms.MenuItem();
      this.menuItem19 = new System.Windows.Forms.MenuItem();
      this.menuItemLoadTemplate = new System.Windows.Forms.MenuItem();
      this.menuItemSaveTemplate = new System.Windows.Forms.MenuItem();
      this.menuItem4 = new System.Windows.Forms.MenuItem();
      this.menuItemCopyAll = new System.Windows.Forms.MenuItem();
      this.menuItemClearNew = new System.Windows.Forms.MenuItem();
      this.menuItem3 = new System.Windows.Forms.MenuItem();
      this.menuItemOptions = new System.Windows.Forms.MenuItem();
      this.menuItem8 = new System.Windows.Forms.MenuItem();
      this.menuItemUserGuide = new System.Windows.Forms.MenuItem();
      this.menuItem10 = new System.Windows.Forms.MenuItem();
      this.menuItemAbout = new System.Windows.Forms.MenuItem();
      this.toolBar = new System.Windows.Forms.ToolBar();
      this.toolBarOpen = new System.Windows.Forms.ToolBarButton();
      this.contextMenuOpen = new System.Windows.Forms.ContextMenu();
      this.toolBarRefreshGroup = new System.Windows.Forms.ToolBarButton();
      this.toolBarRefreshAll = new System.Windows.Forms.ToolBarButton();
      this.toolBarDisconnect = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton1 = new System.Windows.Forms.ToolBarButton();
      this.toolBarWrite = new System.Windows.Forms.ToolBarButton();
      this.toolBarReset = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton2 = new System.Windows.Forms.ToolBarButton();
      this.toolBarLoadTemplate = new System.Windows.Forms.ToolBarButton();
      this.toolBarSaveTemplate = new System.Windows.Forms.ToolBarButton();
      this.toolBarCopyAll = new System.Windows.Forms.ToolBarButton();
      this.toolBarClearNew = new System.Windows.Forms.ToolBarButton();
      this.toolBarButton3 = new System.Windows.Forms.ToolBarButton();
      this.toolBarUpdatePRL = new System.Windows.Forms.ToolBarButton();
      this.imageList = new System.Windows.Forms.ImageList(this.components);
      this.contextMenuPolling = new System.Windows.Forms.ContextMenu();
      this.timerAutoRefresh = new System.Windows.Forms.Timer(this.components);
      this.comboBoxAutoRefresh = new System.Windows.Forms.ComboBox();
      this.label1 = new System.Windows.Forms.Label();
      this.toolBar1 = new System.Windows.Forms.ToolBar();
      this.textBoxResult = new System.Windows.Forms.TextBox();
      ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).BeginInit();
      this.SuspendLayout();
      // 
      // axWebBrowser
      // 
      this.axWebBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
      this.axWebBrowser.Enabled = true;
      this.axWebBrowser.Location = new System.Drawing.Point(0, 74);
      this.axWebBrowser.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("axWebBrowser.OcxState")));
      this.axWebBrowser.Size = new System.Drawing.Size(820, 567);
      this.axWebBrowser.TabIndex = 0;
      // 
      // mainMenu
      // 
      this.mainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                             this.menuItem1,
                                                                             this.menuItem2,
                                                                             this.menuItem19,
                                                                             this.menuItem3,
                                                                             this.menuItem8});
      // 
      // menuItem1
      // 
      this.menuItem1.Index = 0;
      this.menuItem1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                              this.menuItemExit});
      this.menuItem1.Text = "File";
      // 
      // menuItemExit
      // 
      this.menuItemExit.Index = 0;
      this.menuItemExit.Text = "Exit";
      this.menuItemExit.Click += new System.EventHandler(this.menuItemExit_Click);
      // 
      // menuItem2
      // 
      this.menuItem2.Index = 1;
      this.menuItem2.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                               this.menuItemOpen,
                                                                               this.menuItemDisconnect,
                                                                               this.menuItem9,
                                                                               this.menuItemRefreshAll,
                                                                               this.menuItemRefreshGroup,
                                                                               this.menuItem5,
                                                                               this.menuItemWrite,
                                                                               this.menuItemReset,
                                                                               this.menuItem6,
                                                                               this.menuItemChangePassword,
                                                                               this.menuItemResetPassword,
                                                                               this.menuItem7,
                                                                               this.menuItemUpdatePRL});
      this.menuItem2.Text = "Modem";
      // 
      // menuItemOpen
      // 
      this.menuItemOpen.Index = 0;
      this.menuItemOpen.Text = "Connect";
      this.menuItemOpen.Click += new System.EventHandler(this.menuItemOpen_Click);
      // 
      // menuItemDisconnect
      // 
      this.menuItemDisconnect.Enabled = false;
      this.menuItemDisconnect.Index = 1;
      this.menuItemDisconnect.Text = "Disconnect";
      this.menuItemDisconnect.Click += new System.EventHandler(this.menuItemDisconnect_Click);
      // 
      // menuItem9
      // 
      this.menuItem9.Index = 2;
      this.menuItem9.Text = "-";
      // 
      // menuItemRefreshAll
      // 
      this.menuItemRefreshAll.Index = 3;
      this.menuItemRefreshAll.Text = "Refresh All";
      this.menuItemRefreshAll.Click += new System.EventHandler(this.menuItemRefreshAll_Click);
      // 
      // menuItemRefreshGroup
      // 
      this.menuItemRefreshGroup.Index = 4;
      this.menuItemRefreshGroup.Text = "Refresh Group";
      this.menuItemRefreshGroup.Click += new System.EventHandler(this.menuItemRefreshGroup_Click);
      // 
      // menuItem5
      // 
      this.menuItem5.Index = 5;
      this.menuItem5.Text = "-";
      // 
      // menuItemWrite
      // 
      this.menuItemWrite.Index = 6;
      this.menuItemWrite.Text = "Write Configuration";
      this.menuItemWrite.Click += new System.EventHandler(this.menuItemWrite_Click);
      // 
      // menuItemReset
      // 
      this.menuItemReset.Index = 7;
      this.menuItemReset.Text = "Reset";
      this.menuItemReset.Click += new System.EventHandler(this.menuItemReset_Click);
      // 
      // menuItem6
      // 
      this.menuItem6.Index = 8;
      this.menuItem6.Text = "-";
      // 
      // menuItemChangePassword
      // 
      this.menuItemChangePassword.Index = 9;
      this.menuItemChangePassword.Text = "Change Password";
      this.menuItemChangePassword.Click += new System.EventHandler(this.menuItemChangePassword_Click);
      // 
      // menuItemResetPassword
      // 
      this.menuItemResetPassword.Index = 10;
      this.menuItemResetPassword.Text = "Reset Password";
      this.menuItemResetPassword.Click += new System.EventHandler(this.menuItemResetPassword_Click);
      // 
      // menuItem7
      // 
      this.menuItem7.Index = 11;
      this.menuItem7.Text = "-";
      // 
      // menuItemUpdatePRL
      // 
      this.menuItemUpdatePRL.Index = 12;
      this.menuItemUpdatePRL.Text = "Update PRL";
      this.menuItemUpdatePRL.Click += new System.EventHandler(this.menuItemUpdatePRL_Click);
      // 
      // menuItem19
      // 
      this.menuItem19.Index = 2;
      this.menuItem19.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                               this.menuItemLoadTemplate,
                                                                               this.menuItemSaveTemplate,
                                                                               this.menuItem4,
                                                                               this.menuItemCopyAll,
                                                                               this.menuItemClearNew});
      this.menuItem19.Text = "Template";
      // 
      // menuItemLoadTemplate
      // 
      this.menuItemLoadTemplate.Index = 0;
      this.menuItemLoadTemplate.Text = "Load Template";
      this.menuItemLoadTemplate.Click += new System.EventHandler(this.menuItemLoadTemplate_Click);
      // 
      // menuItemSaveTemplate
      // 
      this.menuItemSaveTemplate.Index = 1;
      this.menuItemSaveTemplate.Text = "Save Template";
      this.menuItemSaveTemplate.Click += new System.EventHandler(this.menuItemSaveTemplate_Click);
      // 
      // menuItem4
      // 
      this.menuItem4.Index = 2;
      this.menuItem4.Text = "-";
      // 
      // menuItemCopyAll
      // 
      this.menuItemCopyAll.Index = 3;
      this.menuItemCopyAll.Text = "Copy All";
      this.menuItemCopyAll.Click += new System.EventHandler(this.menuItemCopyAll_Click);
      // 
      // menuItemClearNew
      // 
      this.menuItemClearNew.Index = 4;
      this.menuItemClearNew.Text = "Clear New";
      this.menuItemClearNew.Click += new System.EventHandler(this.menuItemClearNew_Click);
      // 
      // menuItem3
      // 
      this.menuItem3.Index = 3;
      this.menuItem3.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                              this.menuItemOptions});
      this.menuItem3.Text = "Tools";
      // 
      // menuItemOptions
      // 
      this.menuItemOptions.Index = 0;
      this.menuItemOptions.Text = "Options...";
      this.menuItemOptions.Click += new System.EventHandler(this.menuItemOptions_Click);
      // 
      // menuItem8
      // 
      this.menuItem8.Index = 4;
      this.menuItem8.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
                                                                              this.menuItemUserGuide,
                                                                              this.menuItem10,
                                                                              this.menuItemAbout});
      this.menuItem8.Text = "&Help";
      // 
      // menuItemUserGuide
      // 
      this.menuItemUserGuide.Index = 0;
      this.menuItemUserGuide.Text = "&User Guide";
      this.menuItemUserGuide.Click += new System.EventHandler(this.menuItemUserGuide_Click);
      // 
      // menuItem10
      // 
      this.menuItem10.Index = 1;
      this.menuItem10.Text = "-";
      // 
      // menuItemAbout
      // 
      this.menuItemAbout.Index = 2;
      this.menuItemAbout.Text = "&About JalleTro AceManager";
      this.menuItemAbout.Click += new System.EventHandler(this.menuItemAbout_Click);
      // 
      // toolBar
      // 
      this.toolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
      this.toolBar.AutoSize = false;
      this.toolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
                                                                               this.toolBarOpen,
                                                                               this.toolBarRefreshGroup,
                                                                               this.toolBarRefreshAll,
                                                                               this.toolBarDisconnect,
                                                                               this.toolBarButton1,
                                                                               this.toolBarWrite,
                                                                               this.toolBarReset,
                                                                               this.toolBarButton2,
                                                                               this.toolBarLoadTemplate,
                                                                               this.toolBarSaveTemplate,
                                                                               this.toolBarCopyAll,
                                                                               this.toolBarClearNew,
                                                                               this.toolBarButton3,
                                                                               this.toolBarUpdatePRL});
      this.toolBar.DropDownArrows = true;
      this.toolBar.ImageList = this.imageList;
      this.toolBar.Location = new System.Drawing.Point(0, 0);
      this.toolBar.Name = "toolBar";
      this.toolBar.ShowToolTips = true;
      this.toolBar.Size = new System.Drawing.Size(820, 46);
      this.toolBar.TabIndex = 2;
      this.toolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar_ButtonClick);
      // 
      // toolBarOpen
      // 
      this.toolBarOpen.DropDownMenu = this.contextMenuOpen;
      this.toolBarOpen.ImageIndex = 0;
      this.toolBarOpen.Style = System.Windows.Forms.ToolBarButtonStyle.DropDownButton;
      this.toolBarOpen.Text = "Connect";
      this.toolBarOpen.ToolTipText = "Connect to a modem";
      // 
      // toolBarRefreshGroup
      // 
      this.toolBarRefreshGroup.ImageIndex = 1;
      this.toolBarRefreshGroup.Text = "Refresh";
      this.toolBarRefreshGroup.ToolTipText = "Refresh info group or current selected group";
      // 
      // toolBarRefreshAll
      // 
      this.toolBarRefreshAll.ImageIndex = 2;
      this.toolBarRefreshAll.Text = "Refresh All";
      this.toolBarRefreshAll.ToolTipText = "Refresh all data";
      // 
      // toolBarDisconnect
      // 
      this.toolBarDisconnect.ImageIndex = 3;
      this.toolBarDisconnect.Text = "Disconnect";
      this.toolBarDisconnect.ToolTipText = "Disconnect the Direct PPP session with the modem";
      // 
      // toolBarButton1
      // 
      this.toolBarButton1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // toolBarWrite
      // 
      this.toolBarWrite.ImageIndex = 4;
      this.toolBarWrite.Text = "Write";
      this.toolBarWrite.ToolTipText = "Write values in the \"New Value\" column to the modem";
      // 
      // toolBarReset
      // 
      this.toolBarReset.ImageIndex = 5;
      this.toolBarReset.Text = "Reset";
      this.toolBarReset.ToolTipText = "Reset the modem";
      // 
      // toolBarButton2
      // 
      this.toolBarButton2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // toolBarLoadTemplate
      // 
      this.toolBarLoadTemplate.ImageIndex = 6;
      this.toolBarLoadTemplate.Text = "Load";
      this.toolBarLoadTemplate.ToolTipText = "Load config data from an XML document into the \"New Value\" column";
      // 
      // toolBarSaveTemplate
      // 
      this.toolBarSaveTemplate.ImageIndex = 7;
      this.toolBarSaveTemplate.Text = "Save";
      this.toolBarSaveTemplate.ToolTipText = "Save config data from the \"New Value\" column into an XML document";
      // 
      // toolBarCopyAll
      // 
      this.toolBarCopyAll.ImageIndex = 8;
      this.toolBarCopyAll.Text = "Copy";
      this.toolBarCopyAll.ToolTipText = "Copy config data from the \"Value\" column to the \"New Value\" column";
      // 
      // toolBarClearNew
      // 
      this.toolBarClearNew.ImageIndex = 9;
      this.toolBarClearNew.Text = "Clear";
      this.toolBarClearNew.ToolTipText = "Clear config data in the \"New Value\" column";
      // 
      // toolBarButton3
      // 
      this.toolBarButton3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
      // 
      // toolBarUpdatePRL
      // 
      this.toolBarUpdatePRL.ImageIndex = 10;
      this.toolBarUpdatePRL.Text = "Update PRL";
      this.toolBarUpdatePRL.ToolTipText = "Update the modem\'s Preferred Roaming List";
      // 
      // imageList
      // 
      this.imageList.ImageSize = new System.Drawing.Size(16, 16);
      this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
      this.imageList.TransparentColor = System.Drawing.Color.Transparent;
      // 
      // timerAutoRefresh
      // 
      this.timerAutoRefresh.Interval = 3600000;
      // 
      // comboBoxAutoRefresh
      // 
      this.comboBoxAutoRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.comboBoxAutoRefresh.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.comboBoxAutoRefresh.Items.AddRange(new object[] {
                                                             "Disabled",
                                                             "5 sec",
                                                             "10 sec",
                                                             "20 sec",
                                                             "1 min",
                                                             "2 min",
                                                             "5 min",
                                                             "10 min",
                                                             "20 min",
                                                             "1 hour"});
      this.comboBoxAutoRefresh.Location = new System.Drawing.Point(743, 13);
      this.comboBoxAutoRefresh.MaxDropDownItems = 25;
      this.comboBoxAutoRefresh.Name = "comboBoxAutoRefresh";
      this.comboBoxAutoRefresh.Size = new System.Drawing.Size(65, 21);
      this.comboBoxAutoRefresh.TabIndex = 3;
      this.comboBoxAutoRefresh.SelectedIndexChanged += new System.EventHandler(this.comboBoxAutoRefresh_SelectedIndexChanged);
      // 
      // label1
      // 
      this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.label1.Location = new System.Drawing.Point(664, 13);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(73, 23);
      this.label1.TabIndex = 4;
      this.label1.Text = "Auto Refresh:";
      this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
      // 
      // toolBar1
      // 
      this.toolBar1.AutoSize = false;
      this.toolBar1.ButtonSize = new System.Drawing.Size(16, 16);
      this.toolBar1.DropDownArrows = true;
      this.toolBar1.Location = new System.Drawing.Point(0, 46);
      this.toolBar1.Name = "toolBar1";
      this.toolBar1.ShowToolTips = true;
      this.toolBar1.Size = new System.Drawing.Size(820, 28);
      this.toolBar1.TabIndex = 5;
      // 
      // textBoxResult
      // 
      this.textBoxResult.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
        | System.Windows.Forms.AnchorStyles.Right)));
      this.textBoxResult.BackColor = System.Drawing.SystemColors.Control;
      this.textBoxResult.Location = new System.Drawing.Point(3, 50);
      this.textBoxResult.Name = "textBoxResult";
      this.textBoxResult.ReadOnly = true;
      this.textBoxResult.Size = new System.Drawing.Size(813, 20);
      this.textBoxResult.TabIndex = 6;
      this.textBoxResult.Text = "";
      // 
      // AceForm
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(820, 641);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.label1,
                                                                  this.comboBoxAutoRefresh,
                                                                  this.textBoxResult,
                                                                  this.axWebBrowser,
                                                                  this.toolBar1,
                                                                  this.toolBar});
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.MaximumSize = new System.Drawing.Size(828, 1200);
      this.Menu = this.mainMenu;
      this.MinimumSize = new System.Drawing.Size(828, 540);
      this.Name = "AceForm";
      this.Text = " - JalleTro AceManager";
      ((System.ComponentModel.ISupportInitialize)(this.axWebBrowser)).EndInit();
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// The ActiveX browser and the COM objects need a single-threaded apartment on the UI thread.
    /// </summary>
    [STAThread]
    static void Main() 
    {
      try
      { 
        Application.EnableVisualStyles();
        Application.DoEvents();
        
        // run the application
        Application.Run(new AceForm());
      }
      catch (Exception ex)
      {									 
        // Any exception that escapes the constructor or the message loop is shown in full, and
        // then Main returns, ending the program.
        MessageBox.Show(ex.ToString(), "Error",MessageBoxButtons.OK, MessageBoxIcon.Error );
      }
    }




    /// <summary>
    /// Color.Empty falls back to the system control colour for both colours, so "" with two empty
    /// colours makes the bar look blank.
    /// </summary>
    void SetStatus(string text, Color fore, Color back)
    {
      textBoxResult.Text = text;
      textBoxResult.ForeColor = (fore == Color.Empty ? SystemColors.Control: fore);
      textBoxResult.BackColor = (back == Color.Empty ? SystemColors.Control: back);
    }

    /// <summary>
    /// The page signals through status text. "!!!" alone clears the bar. "!!!+text" shows green on
    /// white and "!!!-text" shows red on white. "!!!&gt;xml" queues a modem request. Status text
    /// without the prefix, or with any other fourth character, is ignored. Line breaks become
    /// spaces because the bar is a single-line text box.
    /// </summary>
    private void WebBrowser_StatusTextChange(object sender, AxSHDocVw.DWebBrowserEvents2_StatusTextChangeEvent e)
    {
      if (e.text.StartsWith("!!!"))
      {
        if (e.text.Length == 3)
        {
          // error JS invocation
          SetStatus("", Color.Empty, Color.Empty);

        }
        else if (e.text[3] == '+')
        {
          // success status message
          SetStatus(e.text.Substring(4).Replace("\r", " ").Replace("\n", " "), Color.Green, Color.White);
        }
        else if (e.text[3] == '-')
        {
          // error status message
          SetStatus(e.text.Substring(4).Replace("\r", " ").Replace("\n", " "), Color.Red, Color.White);
        }
        else if (e.text[3] == '>')
        {
          // asynchronous modem request
          DispatchModemRequest(e.text.Remove(0, 4));
        }
      }
    }

    private void WebBrowser_DocumentComplete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
    {
      MSHTML.IHTMLDocument3 doc;

      // get references to embedded browser DOM elements
      doc = (MSHTML.IHTMLDocument3)axWebBrowser.Document;
      // The cast to IHTMLDocument3 gives access to getElementById. A missing element id leaves the
      // matching field null.
      elemRequestArea =  doc.getElementById("InputRequestArea");
      elemResponseArea =  doc.getElementById("InputResponseArea");
      elemGroupID = doc.getElementById("GroupID");
      elemPassword = doc.getElementById("Password");

      // open the last used modem
      if (storage.LastModem[0].Length > 0)
      {
        // Passes false so that no Refresh All is sent at startup. The title, the recent list and
        // the Disconnect state are still updated.
        OpenModem(storage.LastModem, false);
      }

      // keep additional DocumentComplete events from kicking in when the user navigates around the form
      axWebBrowser.DocumentComplete -= new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(WebBrowser_DocumentComplete);
    }

    /// <summary>
    /// Progress from any accessor other than the current one is dropped, so a cancelled or replaced
    /// request cannot overwrite the status line.
    /// </summary>
    private void ModemAccessor_Progress2(object sender, string msg)
    {
      // check for current request
      if (sender == accessor)
      {
        SetStatus(msg, Color.Black, Color.White);
      }
    }

    private void menuItemExit_Click(object sender, System.EventArgs e)
    {
        Application.Exit();
    }

    /// <summary>
    /// Rebuilds the whole Connect drop-down from storage each time. OpenModem calls it after
    /// storing LastModem, so the list reflects that change.
    /// </summary>
    private void LoadModemMRUList()
    {
      string[][] modemList = storage.GetModemList(true);
      MenuItem menuItem;

      // clear the current items
      contextMenuOpen.MenuItems.Clear();

      // rebuild the menu items list
      for (int i = 0; i < modemList.Length; i++)
      {
        menuItem = new OpenMenuItem(modemList[i]);
        menuItem.Click += new System.EventHandler(this.OpenMenuItem_Click);
        contextMenuOpen.MenuItems.Add(menuItem);
      }
    }

    /// <summary>
    /// Sets the title, records the spec as the last modem, rebuilds the recent list, and enables
    /// Disconnect only for PPP. It sends Refresh All when refresh is true.
    /// </summary>
    private void OpenModem(string[] modemSpec, bool refresh)
    {
      if (modemSpec[0].StartsWith("Direct PPP"))
      {
        // Keeps the title from the first titleSep onward. For example, " - App" with "Direct PPP
        // (COM3) SOS" becomes "COM3 SOS - App". Other methods put element 1 in front instead.
        this.Text = modemSpec[0].Substring(12, modemSpec[0].IndexOf(")", 12)-12) + (modemSpec[0].IndexOf("SOS")>=0?" SOS":"") + this.Text.Remove(0, this.Text.IndexOf(titleSep));
      }
      else
      {
        this.Text = modemSpec[1] + this.Text.Remove(0, this.Text.IndexOf(titleSep));
      }

      // save as favorite
      storage.LastModem = modemSpec;

      // update the menu with a new open -> xml file item on top
      LoadModemMRUList();

      // enable PPP disconnect
      menuItemDisconnect.Enabled = modemSpec[0].StartsWith("Direct PPP");
      toolBarDisconnect.Enabled = modemSpec[0].StartsWith("Direct PPP");

      // refresh
      if (refresh)
      {
        menuItemRefreshAll_Click(this, new EventArgs());
      }     
    }

    private void DispatchModemRequest(string request)
    {
      // cancel existing request if necessary
      try
      {
        // Swallows every exception, including the NullReferenceException thrown while no accessor
        // exists, so a new request is always queued.
        accessor.Cancel();
      }
      catch (Exception)
      {
      }

      // hit the modem with new request
      ThreadPool.QueueUserWorkItem(new WaitCallback(ProcessModemRequest), request);
      return;
    }

    // user selects saved modem XML file from the drop down menu
    private void OpenMenuItem_Click(object sender, System.EventArgs e)
    {
      // The cast holds because LoadModemMRUList attaches this handler only to OpenMenuItem
      // instances.
      OpenMenuItem item = (OpenMenuItem)sender;

      OpenModem(item.GetModem(), true);
    }

    // user clicked the Open Modem command button
    private void menuItemOpen_Click(object sender, System.EventArgs e)
    {
      OpenForm openForm = new OpenForm(commPorts, smsCarriers, storage.GetModemList(false));

      // Only an OK result opens the chosen modem, and it does so with a full refresh.
      if (openForm.ShowDialog(this) == DialogResult.OK)
      {
        OpenModem(openForm.GetModem(), true);
      }
    }

    // user clicked the PPP Disconnect command button
    private void menuItemDisconnect_Click(object sender, System.EventArgs e)
    {
      // disconnect
      try
      {
        // Runs Cancel, then Shutdown, then clears the field. Any exception, including a null
        // accessor, is swallowed and skips the status message.
        accessor.Cancel();
        accessor.Shutdown();
        accessor = null;
        SetStatus("Modem disconnected", Color.Green, Color.White);
      }
      catch (Exception)
      {
      }
    }

    // user clicked the Load Templates command button
    private void menuItemLoadTemplate_Click(object sender, System.EventArgs e)
    {
      // A javascript: URL runs the named function inside the loaded page instead of leaving it.
      axWebBrowser.Navigate("javascript:loadTemplate()");
    }

    // user clicked the Save Templates command button
    private void menuItemSaveTemplate_Click(object sender, System.EventArgs e)
    {
      axWebBrowser.Navigate("javascript:saveTemplate()");
    }

    // user clicked the Copy All command button
    private void menuItemCopyAll_Click(object sender, System.EventArgs e)
    {
      axWebBrowser.Navigate("javascript:copyAll()");
    }

    // user clicked the Clear New command button
    private void menuItemClearNew_Click(object sender, System.EventArgs e)
    {
      axWebBrowser.Navigate("javascript:clearNew()");
    }

    // user clicked the Refresh Group command button
    private void menuItemRefreshGroup_Click(object sender, System.EventArgs e)
    {
        // The group ID comes from the value of the page's GroupID element and is placed inside a
        // single read/data element.
        DispatchModemRequest("<body>" + "<read>" + "<data id=\"" + (string)elemGroupID.getAttribute("value",0) + "\"/>" + "</read>" + "</body>");
    }

    // user clicked the Refresh All command button
    private void menuItemRefreshAll_Click(object sender, System.EventArgs e)
    {
      // Reads the three data ids 0, 16384 and 20000 in one request body.
      DispatchModemRequest("<body>" + "<read>" + "<data id=\"0\"/>" + "<data id=\"16384\"/>" + "<data id=\"20000\"/>" + "</read>" + "</body>");
    }

    // user clicked the Write Configuration command button
    private void menuItemWrite_Click(object sender, System.EventArgs e)
    {
      // Writing is done by the page's ProcessWriteDoc script rather than by building the request
      // here.
      axWebBrowser.Navigate("javascript:ProcessWriteDoc()");
    }

    // user clicked the Reset command button
    private void menuItemReset_Click(object sender, System.EventArgs e)
    {
        DispatchModemRequest("<body>" + "<reset/>" + "</body>");
    }

    // user clicked the Options command button
    private void menuItemOptions_Click(object sender, System.EventArgs e)
    {
      OptionsForm optionsForm = new OptionsForm();

      optionsForm.ShowDialog(this);
    }

    // user clicked the Change Password command button
    private void menuItemChangePassword_Click(object sender, System.EventArgs e)
    {
      ChangePasswordForm passwordForm = new ChangePasswordForm(storage.LastModem);

      if (passwordForm.ShowDialog(this) == DialogResult.OK)
      {
        AlvaLio.ModemUtilityClass util = new AlvaLio.ModemUtilityClass();

        // Records the new password before the request is queued.
        newPassword = passwordForm.GetNewPassword();
        // The old and new passwords go to EncryptAESMD5, and the result is written as config id
        // 1163 marked enc="aesmd5".
        DispatchModemRequest("<body><write><cfg id=\"1163\" enc=\"aesmd5\">" + util.EncryptAESMD5(passwordForm.GetPassword(), passwordForm.GetNewPassword()) + "</cfg></write></body>");
      }
    }

    // user clicked the Reset Password command button
    private void menuItemResetPassword_Click(object sender, System.EventArgs e)
    {
        AlvaLio.ModemUtilityClass util = new AlvaLio.ModemUtilityClass();


        // Checks the stored authorisation first. Only when that check fails is the user prompted
        // with the challenge, and the answer is stored only if it passes the same check.
        if ((!util.ResetPasswordAuthCheck(settings.WirelessAcePasswordAuth)))
        {
            ResetPasswordForm authForm = new ResetPasswordForm(util.ResetPasswordChallenge);

            if (authForm.ShowDialog() == DialogResult.OK)
            {
                if (util.ResetPasswordAuthCheck(authForm.GetPassword()))
                    settings.WirelessAcePasswordAuth = authForm.GetPassword();
                else
                    MessageBox.Show(this, @"Invalid daily password.", @"Error");

            }
        }

        // Checks the stored value again, so a rejected answer skips the reset entirely.
        if (util.ResetPasswordAuthCheck(settings.WirelessAcePasswordAuth))
        {
            if (MessageBox.Show(this, @"Ready to reset your modem password to factory default.  Proceed?", @"warning", MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                newPassword = "12345";
                // Unlike the other requests, this one is sent as a bare resetPassword element
                // carrying the authorisation value, with no body wrapper.
                DispatchModemRequest("<resetPassword>" + settings.WirelessAcePasswordAuth + "</resetPassword>");
            }
        }
    }

    private void menuItemUpdatePRL_Click(object sender, System.EventArgs e)
    {
      XmlDocument xmlDoc = new XmlDocument();
      // With the resolver set to null, no external resources are fetched while the last response
      // is parsed.
      xmlDoc.XmlResolver = null;

      // open CUST_PRL_VERSION base XML file
      try
      {
        // With no accessor, this line throws NullReferenceException, which the general catch below
        // shows as an error message.
        if (accessor.method == "Direct HTTP") 
        {
          throw new Exception("Cannot update PRL over TCP connection.\nPlease reconnect using another method and try again.");
        }

        xmlDoc.LoadXml(lastFullResp);

        // merge with static XSL data
        XslTransform xslDoc = new XslTransform();

        xslDoc.Load(pathEXE + @"XSL\prlproc.xsl");

        // create a new PRL update form
        StringWriter writer = new StringWriter();
        // The transform gets its own XmlUrlResolver so the stylesheet can load files it
        // references. The output replaces the contents of the same XmlDocument.
        xslDoc.Transform(xmlDoc, null, writer, new XmlUrlResolver());
        xmlDoc.LoadXml(writer.ToString());

        UpdatePRLForm prlForm = new UpdatePRLForm(accessor, pathEXE + @"prl\", xmlDoc);

        prlForm.settings = this.settings;
        prlForm.modemSpec = this.storage.LastModem;

        // process it
        prlForm.ShowDialog(this);

        // Takes back the accessor from the dialog, since the PRL form may have replaced it.
        accessor = prlForm.accessor;

        // force the modem to come up again in non-flash mode
        menuItemDisconnect_Click(this, new EventArgs());

        // refresh
        menuItemRefreshAll_Click(this, new EventArgs());
      }
      catch (XsltException xsltEx)
      {   
        string error = xsltEx.Message;

        if (error.StartsWith(@"Transform terminated: '"))
        {
          // Strips the 23-character prefix and the last two characters. Example: "Transform
          // terminated: 'Bad file'." has length 33, and 33-25=8 characters give "Bad file".
          error = error.Substring(23, error.Length - 25);
        }
        MessageBox.Show(this, error, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
      catch (Exception ex)
      {
        MessageBox.Show(this, ex.Message, @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
      }
    }

    private void menuItemUserGuide_Click(object sender, System.EventArgs e)
    {
      // get user guide filename
      string[] pdfs = Directory.GetFiles(pathEXE, "AceManager_UserGuide*.pdf");

      if (pdfs.Length > 0)
      {
        // After sorting, the last name wins, so "..._v2.pdf" is opened in preference to
        // "..._v1.pdf". Process.Start opens it with the associated viewer.
        Array.Sort(pdfs);
        Process.Start(pdfs[pdfs.Length-1]);
      }
      else
      {
        MessageBox.Show(this, @"User guide not found!", @"Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        return;
      }
    }

    private void menuItemCheckUpdates_Click(object sender, System.EventArgs e)
    {
      UpdateWizard.FormUpdateWizard updateUI = new UpdateWizard.FormUpdateWizard();

      // add components to the set
      updateUI.UpdatePRL(pathEXE + @"XSL\prldef.xml", pathEXE + @"prl");
      updateUI.UpdateXML(pathEXE + @"XSL\modemdef.xml", @"http://updates.example/WebAce/modemdef", @"Modem definitions");

      // show the dialog
      updateUI.ShowDialog(this);
    }

    // user clicked the About command button
    private void menuItemAbout_Click(object sender, System.EventArgs e)
    {
      FormAbout form = new FormAbout(pathEXE);

      form.ShowDialog(this);
    }

    private void onLocationOrSizeChanged(object sender, EventArgs e)
    {
      // Every move or resize writes the current bounds to storage.
      storage.SetWindowLocationAndSize(Location, Size);
    }

    /// <summary>
    /// Maps each toolbar button to its menu handler. Separators, which have no entry here, do
    /// nothing. The toolbar is passed as sender, which those handlers do not use.
    /// </summary>
    private void toolBar_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
    {
      // process toolbar clicks
      if (e.Button == toolBarOpen)
      {
        menuItemOpen_Click(sender, e);
      }
      else if (e.Button == toolBarRefreshAll)
      {
        menuItemRefreshAll_Click(sender, e);
      }
      else if (e.Button == toolBarRefreshGroup)
      {
        menuItemRefreshGroup_Click(sender, e);
      }
      else if (e.Button == toolBarDisconnect)
      {
        menuItemDisconnect_Click(sender, e);
      }
      else if (e.Button == toolBarWrite)
      {
        menuItemWrite_Click(sender, e);
      }
      else if (e.Button == toolBarReset)
      {
        menuItemReset_Click(sender, e);
      }
      else if (e.Button == toolBarLoadTemplate)
      {
        menuItemLoadTemplate_Click(sender, e);
      }
      else if (e.Button == toolBarSaveTemplate)
      {
        menuItemSaveTemplate_Click(sender, e);
      }
      else if (e.Button == toolBarCopyAll)
      {
        menuItemCopyAll_Click(sender, e);
      }
      else if (e.Button == toolBarClearNew)
      {
        menuItemClearNew_Click(sender, e);
      }
      else if (e.Button == toolBarUpdatePRL)
      {
        menuItemUpdatePRL_Click(sender, e);
      }
    }

    private void comboBoxAutoRefresh_SelectedIndexChanged(object sender, System.EventArgs e)
    {
      string text = (string)comboBoxAutoRefresh.SelectedItem;
      int i;

      // Sets SelectedIndex to the index of the item that is already selected.
      for (i = 0; i < comboBoxAutoRefresh.Items.Count; i++)
      {
        if (comboBoxAutoRefresh.Items[i].ToString() == text)
        {
          comboBoxAutoRefresh.SelectedIndex = i;
        }
      }

      // Turns the label into milliseconds. "5 sec" gives 5000, "2 min" gives 2000*60=120000, and
      // "1 hour" gives 1000*3600=3600000. "Disabled" splits into one part, so the timer is turned
      // off.
      string[] pair = text.Split(' ');

      if (pair.Length == 2)
      {
        timerAutoRefresh.Interval = int.Parse(pair[0]) * 1000;
        if (pair[1].StartsWith("min"))
        {
          timerAutoRefresh.Interval *= 60;
        }
        else if (pair[1].StartsWith("hour"))
        {
          timerAutoRefresh.Interval *= 3600;
        }
        // A parsed value of 0 would leave the timer disabled.
        timerAutoRefresh.Enabled = timerAutoRefresh.Interval > 0;
      }
      else
      {
        timerAutoRefresh.Enabled = false;
      }
    }

    /// <summary>
    /// Ctrl+Shift+D switches between user and root mode. KeyPreview lets the form see the key
    /// before the focused control does.
    /// </summary>
    private void AceForm_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
    {
      //if Ctrl+Shift+D is pressed
      if (e.KeyCode == Keys.D && e.Control && e.Shift)
      {
        if (username == "user") 
        {
          FormPrivPassword formPrivPassword = new FormPrivPassword();
          formPrivPassword.ShowDialog();

          // A success sets username to "root" and shuts down the current accessor, so it is not
          // used after the switch.
          if (formPrivPassword.Password == "PRIVILEGED_MODE_PASSWORD")
          {
            MessageBox.Show(this,"Password accepted.\nClick \"Refresh All\" to access privileged values.","Access granted",MessageBoxButtons.OK,MessageBoxIcon.Information);
            username = "root";
            if (accessor != null)
            {
              accessor.Shutdown();
              accessor = null;
            }
          }
          else
            MessageBox.Show(this,"Invalid password.","Access denied",MessageBoxButtons.OK,MessageBoxIcon.Error);
        }
        else
        {
          // Switching back needs OK, and it also drops the accessor.
          if(MessageBox.Show(this, "Switch back to normal mode?", "Privileged mode", MessageBoxButtons.OKCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.OK)
          {
            username = "user";
            if (accessor != null)
            {
              accessor.Shutdown();
              accessor = null;
            }
          }
        }
        // Marks the key combination as handled, in both modes, so no control processes it.
        e.Handled = true;
      }
    }

  }
}
