/*
 * Runs the PRL and modem-definition updaters against a local file server, then the Update PRL
 * command and the Check for Updates wizard on an AceForm. xUnit builds a new instance for each
 * test, so the constructor gives every test fresh copies of the served site and of the local XSL
 * and prl folders, and it starts the server on port 18731; Dispose stops the server and deletes
 * both copies. Tests set up version and customer cases by editing the served or local definition
 * files with string replacements. They then check the ref message, the installed files and the
 * version attributes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using UpdateWizard;
using WirelessAce;
using Xunit;

// Update PRL and Check for Updates against the stand-in update server (App.config points UpdateServer at it).
public class UpdateTests : IDisposable
{
    /// <summary>
    /// Build output folder: it holds the site template and the definition files, and the wizard
    /// test also works on files here.
    /// </summary>
    readonly string bin = AppDomain.CurrentDomain.BaseDirectory;
    readonly string site = Temp();
    readonly string local = Temp();
    readonly UpdateServer.FileServer server;
    readonly Label status = new Label();
    readonly ProgressBar progress = new ProgressBar { Minimum = 0, Maximum = 2000000 };
    /// <summary>
    /// Receives the text of each CheckUpdate or ApplyUpdate call by ref.
    /// </summary>
    string msg;

    public UpdateTests()
    {
        Copy(Path.Combine(bin, "site"), site);
        Copy(Path.Combine(bin, "XSL"), Path.Combine(local, "XSL"));
        Copy(Path.Combine(bin, "prl"), Path.Combine(local, "prl"));
        server = new UpdateServer.FileServer(site, 18731);
    }

    public void Dispose()
    {
        server.Dispose();
        Directory.Delete(site, true);
        Directory.Delete(local, true);
    }

    static string Temp()
    {
        string dir = Path.Combine(Path.GetTempPath(), "WirelessAce.Tests", Guid.NewGuid().ToString());
        Directory.CreateDirectory(dir);
        return dir;
    }

    static void Copy(string from, string to)
    {
        foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
        {
            // from.Length + 1 removes the source folder and its separator, which leaves the
            // relative path to rebuild under the target.
            string target = Path.Combine(to, file.Substring(from.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target, true);
        }
    }

    string ServerFile(string path) => Path.Combine(site, "ace", "current", path);

    /// <summary>
    /// Throws if the XPath matches nothing, because SelectSingleNode then returns null.
    /// </summary>
    static string Attribute(string file, string xpath) => new XmlDocument { InnerXml = File.ReadAllText(file) }.SelectSingleNode(xpath).Value;

    UpdatePRL Prl() => new UpdatePRL(Path.Combine(local, "XSL", "prldef.xml"), Path.Combine(local, "prl"));

    UpdateXML Xml() => new UpdateXML(Path.Combine(local, "XSL", "modemdef.xml"), "http://updates.example/WebAce/modemdef", "Modem definitions");

    [Fact]
    public void PrlCheckThenApplyInstallsTheListedFiles()
    {
        // as in the wizard, the status controls are shown on a window's thread and the updater runs on another
        Form window = null;
        var shown = new System.Threading.ManualResetEvent(false);
        var ui = new System.Threading.Thread(() =>
        {
            window = new Form();
            window.Controls.AddRange(new Control[] { status, progress });
            window.Shown += delegate { shown.Set(); };
            Application.Run(window);
        });
        ui.Start();
        // Waits up to 20 seconds for the window to show before any updater call uses its controls.
        Assert.True(shown.WaitOne(20000));
        // With this set, any direct use of status or progress from the test thread throws, so the
        // updater must go through the window's thread.
        Control.CheckForIllegalCrossThreadCalls = true;
        UpdatePRL prl = Prl();
        try
        {
            Assert.True(prl.CheckUpdate(status, progress, ref msg));
            Assert.Equal("PRLs (0 to 1)", msg);
            Assert.True(prl.ApplyUpdate(status, progress, ref msg));
        }
        finally
        {
            Control.CheckForIllegalCrossThreadCalls = false;
            // Close has to run on the window's thread; Application.Run then returns and Join waits
            // for that thread to end.
            window.Invoke((MethodInvoker)window.Close);
            ui.Join();
        }
        Assert.Equal(File.ReadAllBytes(ServerFile("prl/prl_10001.prl")), File.ReadAllBytes(Path.Combine(local, "prl", "prl_10001.prl")));
        // The local definitions file now records the server's minor version, 1.
        Assert.Equal("1", Attribute(Path.Combine(local, "XSL", "prldef.xml"), "/body/version/@minor"));
    }

    [Fact]
    public void PrlMinorVersionsCompareAsNumbers()
    {
        string localDef = Path.Combine(local, "XSL", "prldef.xml");
        // Local minor is 9 and the server's is 10: as strings, "10" sorts before "9", so finding
        // an update shows the comparison is numeric.
        File.WriteAllText(localDef, File.ReadAllText(localDef).Replace("minor=\"0\"", "minor=\"9\""));
        File.WriteAllText(ServerFile("XSL/prldef.xml"), File.ReadAllText(ServerFile("XSL/prldef.xml")).Replace("minor=\"1\"", "minor=\"10\""));
        Assert.True(Prl().CheckUpdate(status, progress, ref msg));
        Assert.Equal("PRLs (9 to 10)", msg);
    }

    [Theory]
    [InlineData("1", "0", "PRLs 0 are up-to-date")]
    [InlineData("2", "1", "Updated PRLs are not supported.\nPlease upgrade this application.")]
    public void PrlMajorMustMatchAndMinorBeHigher(string major, string minor, string expected)
    {
        // Major 1 with minor 0 equals the local version; major 2 differs from the local major.
        File.WriteAllText(ServerFile("XSL/prldef.xml"), File.ReadAllText(ServerFile("XSL/prldef.xml"))
            .Replace("major=\"1\" minor=\"1\"", "major=\"" + major + "\" minor=\"" + minor + "\""));
        UpdatePRL prl = Prl();
        try
        {
            // A refusal may come back as false with msg or as an exception; either way, its text
            // ends up in msg.
            Assert.False(prl.CheckUpdate(status, progress, ref msg));
        }
        catch (Exception ex)
        {
            msg = ex.Message;
        }
        Assert.Equal(expected, msg);
    }

    [Fact]
    public void AFailedDownloadInstallsNothing()
    {
        // With the listed PRL gone from the server, the check still passes, but the download fails
        // during apply.
        File.Delete(ServerFile("prl/prl_10001.prl"));
        UpdatePRL prl = Prl();
        Assert.True(prl.CheckUpdate(status, progress, ref msg));
        Exception ex = Assert.ThrowsAny<Exception>(() => prl.ApplyUpdate(status, progress, ref msg));
        Assert.Equal("Cannot access CalriTra website", ex.Message);
        // The local minor stays 0 and no PRL file is left, so the failed apply installed nothing.
        Assert.Equal("0", Attribute(Path.Combine(local, "XSL", "prldef.xml"), "/body/version/@minor"));
        Assert.False(File.Exists(Path.Combine(local, "prl", "prl_10001.prl")));
    }

    [Fact]
    public void XmlCheckThenApplyReplacesTheDefinitions()
    {
        UpdateXML xml = Xml();
        Assert.True(xml.CheckUpdate(status, progress, ref msg));
        Assert.Equal("New version found 1.1", msg);
        Assert.True(xml.ApplyUpdate(status, progress, ref msg));
        Assert.Equal(File.ReadAllText(ServerFile("config/modemdef.xml")), File.ReadAllText(Path.Combine(local, "XSL", "modemdef.xml")));
    }

    [Theory]
    [InlineData("JalleTro", "0", "Up to date with Modem definitions (1.0)")]
    [InlineData("Other", "1", "Invalid Local Configuration")]
    public void XmlNeedsTheSameCustomerAndAnotherVersion(string customer, string minor, string expected)
    {
        // The same customer with minor 0 matches the local 1.0 and is reported as up to date; a
        // different customer is refused whatever its version.
        File.WriteAllText(ServerFile("config/modemdef.xml"), File.ReadAllText(ServerFile("config/modemdef.xml"))
            .Replace("Customer=\"JalleTro\" Major=\"1\" Minor=\"1\"", "Customer=\"" + customer + "\" Major=\"1\" Minor=\"" + minor + "\""));
        Assert.False(Xml().CheckUpdate(status, progress, ref msg));
        Assert.Equal(expected, msg);
    }

    [Fact]
    public void UpdatePrlSendsTheChosenFileToTheModem()
    {
        AceForm form = Ui.Start(new[] { "Direct UDP", "127.0.1.10", "12345" });
        Ui.Request(form, () => Ui.Click(form, "menuItemRefreshAll_Click"));
        Assert.Contains("<cfg id=\"16387\" name=\"PRL Version\">9000</cfg>", Ui.Response(form));
        // The handler acts only on the PRL form: it presses Update, then sets DialogResult, which
        // closes the modal form; every other form gets false.
        using (new Dialogs(f =>
        {
            if (!(f is UpdatePRLForm)) return false;
            Ui.Get<Button>(f, "buttonUpdate").PerformClick();
            f.DialogResult = DialogResult.Cancel;
            return true;
        }))
        {
            Ui.Click(form, "menuItemUpdatePRL_Click");
        }
        // The modem's reported PRL Version goes from 9000 to 10000 once the chosen file has been
        // sent.
        Ui.WaitFor(() => Ui.Response(form).Contains("<cfg id=\"16387\" name=\"PRL Version\">10000</cfg>"));
        form.Close();
    }

    [Fact]
    public void UpdatePrlIsRefusedOverTcp()
    {
        AceForm form = Ui.Start(new[] { "Direct HTTP", "127.0.1.11", "12345" });
        Ui.Request(form, () => Ui.Click(form, "menuItemRefreshAll_Click"));
        using (Dialogs dialogs = new Dialogs())
        {
            Ui.Click(form, "menuItemUpdatePRL_Click");
            // The refusal is the only dialog message recorded.
            Assert.Equal(new[] { "Cannot update PRL over TCP connection.\nPlease reconnect using another method and try again." }, dialogs.Messages);
        }
        form.Close();
    }

    /// <summary>
    /// Goes through the wizard with Next until Finish is offered; notes each page left and its list of messages.
    /// </summary>
    static List<string> RunWizard(AceForm form)
    {
        List<string> pages = new List<string>();
        // For other forms, or while Next and Finish are both disabled, it returns false and
        // presses nothing. Otherwise it records the page and its label text, then presses Next, or
        // Finish once Next is disabled, and returns true only after Finish.
        Func<Form, bool> step = f =>
        {
            FormUpdateWizard wizard = f as FormUpdateWizard;
            if (wizard == null) return false;
            Button next = Ui.Get<Button>(wizard, "nextButton"), finish = Ui.Get<Button>(wizard, "finishButton");
            if (!next.Enabled && !finish.Enabled) return false;
            Wizard.UI.WizardPage page = wizard.ActivePage;
            string name = page.GetType().Name;
            pages.Add(name + ": " + (name == "CheckPage" ? Ui.Get<Label>(page, "labelToDo").Text : name == "UpdatePage" ? Ui.Get<Label>(page, "labelDone").Text : ""));
            bool last = !next.Enabled;
            (last ? finish : next).PerformClick();
            return last;
        };
        // forms left from before are finalized now, not while the wizard runs (Mono then ends its modal loop)
        GC.Collect();
        GC.WaitForPendingFinalizers();
        // Single throws unless exactly one child item has this text.
        MenuItem checkUpdates = Ui.Get<MenuItem>(form, "menuItem8").MenuItems.Cast<MenuItem>().Single(m => m.Text == "Check for Updates...");
        using (new Dialogs(step))
        {
            checkUpdates.PerformClick();
        }
        return pages;
    }

    [Fact]
    public void CheckForUpdatesInstallsThenFindsNothingNew()
    {
        // The wizard writes into the build output folder, so the original files are read first and
        // written back in finally, and the downloaded PRL is deleted.
        string prlDef = File.ReadAllText(Path.Combine(bin, "XSL", "prldef.xml")), modemDef = File.ReadAllText(Path.Combine(bin, "XSL", "modemdef.xml"));
        AceForm form = Ui.Start();
        try
        {
            Assert.Equal(new[] { "WelcomePage: ", "CheckPage: PRLs (0 to 1)\nNew version found 1.1\n",
                "UpdatePage: PRLs updated\nRF Configuration Tags: 1.0 -> Modem definitions (format 1)\n", "CompletePage: " }, RunWizard(form));
            Assert.True(File.Exists(Path.Combine(bin, "prl", "prl_10001.prl")));
            Assert.Equal(File.ReadAllText(ServerFile("config/modemdef.xml")), File.ReadAllText(Path.Combine(bin, "XSL", "modemdef.xml")));

            // On the second pass there is nothing new: the list ends at CheckPage, where Finish is
            // pressed, and no UpdatePage appears.
            Assert.Equal(new[] { "WelcomePage: ", "CheckPage: PRLs 1 are up-to-date\nUp to date with Modem definitions (1.1)\n" }, RunWizard(form));
        }
        finally
        {
            File.WriteAllText(Path.Combine(bin, "XSL", "prldef.xml"), prlDef);
            File.WriteAllText(Path.Combine(bin, "XSL", "modemdef.xml"), modemDef);
            File.Delete(Path.Combine(bin, "prl", "prl_10001.prl"));
            form.Close();
        }
    }
}
