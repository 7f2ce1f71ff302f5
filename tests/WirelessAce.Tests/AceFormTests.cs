/*
 * Drives the main modem window end to end through reflection helpers. Each test starts a fresh
 * window with its own settings directory, sometimes pre-storing the last modem as method, address
 * and password. It then invokes private menu handlers and waits until the status box turns green
 * or red. While a Dialogs scope is open, modal dialogs such as the connect form, password forms
 * and the page's prompt are answered from a timer, and message box texts are collected. Results
 * are read from the page's request and response areas, the generated input boxes and the persisted
 * settings.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WirelessAce;
using Xunit;

public class AceFormTests
{
    [Fact]
    public void StartReopensLastModemAndConnectRefreshesAll()
    {
        // The entry is stored before the window opens, and the title shows its address, so the
        // window reopened that modem by itself.
        AceForm form = Ui.Start(new[] { "Direct UDP", "127.0.1.1", "12345" });
        Assert.StartsWith("127.0.1.1 - ", form.Text);

        // Connecting through the open dialog switches to a new address and refreshes all values,
        // which fills the response area with the device name and PRL version configs.
        Ui.Connect(form, "UDP", "127.0.1.2");
        Assert.StartsWith("127.0.1.2 - ", form.Text);
        Assert.Contains("<cfg id=\"1001\" name=\"Device Name\">Ace Modem</cfg>", Ui.Response(form));
        Assert.Contains("<cfg id=\"16387\" name=\"PRL Version\">9000</cfg>", Ui.Response(form));
        // The open menu lists recent modems newest first, each as method, arrow, address.
        Assert.Equal(new[] { "UDP -> 127.0.1.2", "UDP -> 127.0.1.1" },
            Ui.Get<ContextMenu>(form, "contextMenuOpen").MenuItems.Cast<MenuItem>().Select(m => m.Text));
        form.Close();
    }

    [Theory]
    [InlineData("TCP", "127.0.1.3", "127.0.1.3 - ", "Direct HTTP")]
    [InlineData("SMS", "5550100", "5550100 - ", "SMS: Example Wireless")]
    [InlineData("PPP", "", "COM", "Direct PPP (COM")]
    [InlineData("Ethernet", "", "127.0.0.1 - ", "Direct UDP")]
    public void ConnectByEachMethod(string method, string target, string title, string tag)
    {
        AceForm form = Ui.Start();
        Assert.Equal("Done", Ui.Request(form, () => Ui.Connect(form, method, target)));
        Assert.StartsWith(title, form.Text);
        // Read through a new PersistentStorage, so this checks what was persisted.
        Assert.StartsWith(tag, new PersistentStorage().LastModem[0]);
        // Only a PPP session enables Disconnect.
        Assert.Equal(method == "PPP", Ui.Get<MenuItem>(form, "menuItemDisconnect").Enabled);
        form.Close();
    }

    [Fact]
    public void WriteTypedNewValueThenRefreshGroupReadsIt()
    {
        AceForm form = Ui.Start(new[] { "Direct UDP", "127.0.1.4", "12345" });
        Ui.Request(form, () => Ui.Click(form, "menuItemRefreshAll_Click"));
        // Right after a refresh no new value has been typed, so Write sends nothing and says so.
        Assert.Equal("No new values to write", Ui.Request(form, () => Ui.Click(form, "menuItemWrite_Click")));

        // The box after the label starting with id 1010 takes the new value. Write then sends only
        // that config inside a write element.
        Ui.Box(form, "1010 ").Text = "apn.example";
        Assert.Equal("Done", Ui.Request(form, () => Ui.Click(form, "menuItemWrite_Click")));
        Assert.Contains("<write><cfg id=\"1010\">apn.example</cfg></write>", (string)Ui.Get<MSHTML.IHTMLElement>(form, "elemRequestArea").getAttribute("value", 0));

        // Group 0 holds 1010 but not 16387. The group refresh returns the written APN, omits the
        // PRL version, and shows a box labelled with id, name and value.
        Ui.Box(form, "Group:").Text = "0";
        Ui.Request(form, () => Ui.Click(form, "menuItemRefreshGroup_Click"));
        Assert.Contains("<cfg id=\"1010\" name=\"APN\">apn.example</cfg>", Ui.Response(form));
        Assert.DoesNotContain("id=\"16387\"", Ui.Response(form));
        Assert.NotNull(Ui.Box(form, "1010 APN apn.example"));
        form.Close();
    }

    [Fact]
    public void CopySaveClearThenLoadTemplate()
    {
        AceForm form = Ui.Start(new[] { "Direct UDP", "127.0.1.12", "12345" });
        Ui.Request(form, () => Ui.Click(form, "menuItemRefreshAll_Click"));
        // Copy All fills the new-value boxes from the values just read, so box 1001 now holds the
        // device name.
        Ui.Click(form, "menuItemCopyAll_Click");
        Assert.Equal("Ace Modem", Ui.Box(form, "1001 ").Text);
        Ui.Box(form, "1010 ").Text = "apn.saved";
        string file = Path.Combine(Path.GetTempPath(), "WirelessAce.Tests", Guid.NewGuid() + ".xml");
        // Saving asks for a file name through the page's prompt, and Dialogs answers it with the
        // temp path.
        using (new Dialogs(Ui.Prompt(file)))
        {
            Assert.Equal("Template saved to " + file, Ui.Request(form, () => Ui.Click(form, "menuItemSaveTemplate_Click")));
        }

        // Clearing empties the boxes, so the values checked after loading can only come from the
        // template.
        Ui.Click(form, "menuItemClearNew_Click");
        Assert.Equal("", Ui.Box(form, "1001 ").Text);
        using (new Dialogs(Ui.Prompt(file)))
        {
            Assert.Equal("Template loaded from " + file, Ui.Request(form, () => Ui.Click(form, "menuItemLoadTemplate_Click")));
        }
        Assert.Equal("Ace Modem", Ui.Box(form, "1001 ").Text);
        Assert.Equal("apn.saved", Ui.Box(form, "1010 ").Text);

        // A missing file gives a read error and turns the status box red.
        using (new Dialogs(Ui.Prompt(file + ".missing")))
        {
            Assert.Equal("Cannot read template " + file + ".missing", Ui.Request(form, () => Ui.Click(form, "menuItemLoadTemplate_Click")));
        }
        Assert.Equal(Color.Red, Ui.Get<TextBox>(form, "textBoxResult").ForeColor);
        form.Close();
    }

    [Fact]
    public void AutoRefreshReadsTheGroupOnTheTimer()
    {
        AceForm form = Ui.Start(new[] { "Direct UDP", "127.0.1.5", "12345" });
        // Setting the group id and choosing 5 sec starts a 5000 ms timer. The wait allows 15 s for
        // one tick to read group 16384 into the response area.
        Ui.Get<MSHTML.IHTMLElement>(form, "elemGroupID").setAttribute("value", "16384");
        Ui.Get<ComboBox>(form, "comboBoxAutoRefresh").SelectedItem = "5 sec";
        Assert.Equal(5000, Ui.Get<Timer>(form, "timerAutoRefresh").Interval);
        Ui.WaitFor(() => Ui.Response(form).Contains("<data id=\"16384\">"), 15000);
        Ui.Get<ComboBox>(form, "comboBoxAutoRefresh").SelectedItem = "Disabled";
        Assert.False(Ui.Get<Timer>(form, "timerAutoRefresh").Enabled);
        form.Close();
    }

    [Fact]
    public void ResetIsAnswered()
    {
        AceForm form = Ui.Start(new[] { "Direct UDP", "127.0.1.6", "12345" });
        Assert.Equal("Done", Ui.Request(form, () => Ui.Click(form, "menuItemReset_Click")));
        Assert.Contains("<reset status=\"ok\" />", Ui.Response(form));
        form.Close();
    }

    [Fact]
    public void ChangePasswordThenOnlyTheNewOneConnects()
    {
        AceForm form = Ui.Start(new[] { "Direct UDP", "127.0.1.7", "12345" });
        // The change dialog gets matching new and confirm values and is accepted. The new password
        // then becomes the third field of the stored last modem.
        using (new Dialogs(Ui.Answer<ChangePasswordForm>(f =>
        {
            Ui.Get<TextBox>(f, "textBoxNewPassword").Text = "s3cret";
            Ui.Get<TextBox>(f, "textBoxConfirm").Text = "s3cret";
        })))
        {
            Assert.Equal("Password changed", Ui.Request(form, () => Ui.Click(form, "menuItemChangePassword_Click")));
        }
        Assert.Equal("s3cret", new PersistentStorage().LastModem[2]);
        Assert.Equal("Done", Ui.Request(form, () => Ui.Click(form, "menuItemRefreshAll_Click")));

        // Reconnecting with the old password is refused with an access denied status; only the new
        // one connects.
        Ui.Connect(form, "UDP", "127.0.1.7", "12345");
        Assert.Equal("Access denied: wrong password", Ui.Status(form));
        Ui.Connect(form, "UDP", "127.0.1.7", "s3cret");
        Assert.Equal("Done", Ui.Status(form));
        form.Close();
    }

    [Fact]
    public void ResetPasswordEndsBehindTheRefusedDailyPasswordCheck()
    {
        AceForm form = Ui.Start(new[] { "Direct UDP", "127.0.1.8", "12345" });
        Ui.Request(form, () => Ui.Click(form, "menuItemRefreshAll_Click"));
        // The reset dialog's daily password is refused by a message box. No resetPassword request
        // is sent, and the stored password auth setting stays empty.
        using (Dialogs dialogs = new Dialogs(Ui.Answer<ResetPasswordForm>(f => Ui.Get<TextBox>(f, "textBoxPassword").Text = "424242")))
        {
            Ui.Click(form, "menuItemResetPassword_Click");
            Assert.Equal(new[] { "Invalid daily password." }, dialogs.Messages);
        }
        // Lets queued window messages run first, so a request sent late would still show in the
        // request area.
        Application.DoEvents();
        Assert.DoesNotContain("resetPassword", (string)Ui.Get<MSHTML.IHTMLElement>(form, "elemRequestArea").getAttribute("value", 0));
        Assert.Equal("", new AlvaLio.SettingManagerClass().WirelessAcePasswordAuth);
        form.Close();
    }

    [Fact]
    public void DisconnectDropsThePppSession()
    {
        AceForm form = Ui.Start();
        Ui.Connect(form, "PPP", "");
        // A PPP connection keeps an accessor on the form; Disconnect clears it and reports the
        // modem disconnected.
        Assert.NotNull(Ui.Get<object>(form, "accessor"));
        Ui.Click(form, "menuItemDisconnect_Click");
        Assert.Equal("Modem disconnected", Ui.Status(form));
        Assert.Null(Ui.Get<object>(form, "accessor"));
        form.Close();
    }

    [Fact]
    public void PrivilegedModeNeedsItsPasswordAndShowsPrivilegedValues()
    {
        AceForm form = Ui.Start(new[] { "Direct UDP", "127.0.1.9", "12345" });
        // Ctrl+Shift+D on the main window opens the privileged password dialog.
        KeyEventArgs ctrlShiftD = new KeyEventArgs(Keys.D | Keys.Control | Keys.Shift);
        using (Dialogs dialogs = new Dialogs(Ui.Answer<FormPrivPassword>(f => Ui.Get<TextBox>(f, "textBoxPassword").Text = "guess")))
        {
            Ui.Call(form, "AceForm_KeyDown", form, ctrlShiftD);
            Assert.Equal(new[] { "Invalid password." }, dialogs.Messages);
        }
        // After the refused guess, a full refresh still omits the privileged config 20001.
        Ui.Request(form, () => Ui.Click(form, "menuItemRefreshAll_Click"));
        Assert.DoesNotContain("id=\"20001\"", Ui.Response(form));

        using (new Dialogs(Ui.Answer<FormPrivPassword>(f => Ui.Get<TextBox>(f, "textBoxPassword").Text = "PRIVILEGED_MODE_PASSWORD")))
        {
            Ui.Call(form, "AceForm_KeyDown", form, ctrlShiftD);
        }
        // With the expected password the username becomes root, and the next refresh includes
        // config 20001.
        Assert.Equal("root", Ui.Get<string>(form, "username"));
        Ui.Request(form, () => Ui.Click(form, "menuItemRefreshAll_Click"));
        Assert.Contains("id=\"20001\"", Ui.Response(form));
        form.Close();
    }

    [Fact]
    public void OptionsKeepsTheTimeout()
    {
        AceForm form = Ui.Start();
        // The timeout is set to 45 and accepted, then read back from a new settings manager, so it
        // must have been persisted.
        using (new Dialogs(Ui.Answer<OptionsForm>(f => Ui.Get<NumericUpDown>(f, "numericTimeout").Value = 45)))
        {
            Ui.Click(form, "menuItemOptions_Click");
        }
        Assert.Equal(45, new AlvaLio.SettingManagerClass().Timeout);
        form.Close();
    }

    [Fact]
    public void AboutShowsTheVersions()
    {
        AceForm form = Ui.Start();
        string text = null;
        // The dialog's first control holds the version text; it is captured while the dialog is
        // still open.
        using (new Dialogs(Ui.Answer<FormAbout>(f => text = f.Controls[0].Text)))
        {
            Ui.Click(form, "menuItemAbout_Click");
        }
        Assert.Contains("PRL definitions 1.0", text);
        form.Close();
    }
}
