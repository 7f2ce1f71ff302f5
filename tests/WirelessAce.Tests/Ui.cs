using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using WirelessAce;

// Drives the program's forms as a user would: private handlers and fields by name, modal dialogs answered from a timer.
static class Ui
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

    public static T Get<T>(object o, string field)
    {
        for (Type t = o.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, Any);
            if (f != null) return (T)f.GetValue(o);
        }
        throw new MissingFieldException(field);
    }

    public static void Call(object o, string method, params object[] args)
    {
        o.GetType().GetMethod(method, Any).Invoke(o, args);
    }

    public static void Click(object form, string handler)
    {
        Call(form, handler, form, EventArgs.Empty);
    }

    public static void WaitFor(Func<bool> done, int ms = 20000)
    {
        Stopwatch watch = Stopwatch.StartNew();
        while (!done())
        {
            if (watch.ElapsedMilliseconds > ms) throw new TimeoutException();
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }

    /// <summary>
    /// A new main window with its own settings file, after its page has loaded; lastModem is stored first.
    /// </summary>
    public static AceForm Start(string[] lastModem = null)
    {
        string home = Path.Combine(Path.GetTempPath(), "WirelessAce.Tests", Guid.NewGuid().ToString());
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        if (lastModem != null) new PersistentStorage().LastModem = lastModem;
        AceForm form = new AceForm();
        form.Show();
        WaitFor(() => Get<object>(form, "elemResponseArea") != null);
        return form;
    }

    public static string Status(AceForm form) => Get<TextBox>(form, "textBoxResult").Text;

    public static string Response(AceForm form) => (string)Get<MSHTML.IHTMLElement>(form, "elemResponseArea").getAttribute("value", 0);

    /// <summary>
    /// Runs an action that sends a modem request and waits for its result in the status box (green or red).
    /// </summary>
    public static string Request(AceForm form, Action send)
    {
        TextBox status = Get<TextBox>(form, "textBoxResult");
        status.Text = "";
        status.ForeColor = SystemColors.Control;
        send();
        WaitFor(() => status.ForeColor == Color.Green || status.ForeColor == Color.Red);
        return status.Text;
    }

    /// <summary>
    /// Connects through Modem / Connect, answering OpenForm with the given method and target.
    /// </summary>
    public static void Connect(AceForm form, string method, string target, string password = "12345")
    {
        Func<Form, bool> answer = Answer<OpenForm>(f =>
        {
            if (method == "SMS") Get<ComboBox>(f, "comboBoxNumber").Text = target;
            else if (method == "UDP" || method == "TCP") Get<ComboBox>(f, "comboBoxAddress").Text = target;
            Get<TextBox>(f, "textBoxPassword").Text = password;
        });
        // Ethernet is answered once the discovery thread has filled the address list
        using (new Dialogs(f =>
        {
            if (!(f is OpenForm)) return false;
            ListBox methods = Get<ListBox>(f, "listBoxMethod");
            if ((string)methods.SelectedItem != method) methods.SelectedItem = method;
            return (method != "Ethernet" || Get<ComboBox>(f, "comboBoxEthernetAddress").Text.StartsWith("127.")) && answer(f);
        }))
        {
            Request(form, () => Click(form, "menuItemOpen_Click"));
        }
    }

    /// <summary>
    /// The first input box that the browser shows after the text that starts with line, once pending redraws are shown.
    /// </summary>
    public static TextBox Box(AceForm form, string line)
    {
        Control view = Get<AxSHDocVw.AxWebBrowser>(form, "axWebBrowser").Controls[0];
        TextBox box = null;
        Application.DoEvents();
        WaitFor(() => (box = view.Controls.Cast<Control>().SkipWhile(c => !(c is Label && c.Text.StartsWith(line))).OfType<TextBox>().FirstOrDefault()) != null);
        return box;
    }

    /// <summary>
    /// Answers the page's prompt() with text.
    /// </summary>
    public static Func<Form, bool> Prompt(string text)
    {
        return f =>
        {
            if (f.Text != "Explorer User Prompt") return false;
            f.Controls.OfType<TextBox>().Single().Text = text;
            ((Button)f.AcceptButton).PerformClick();
            return true;
        };
    }

    public static Func<Form, bool> Answer<T>(Action<T> fill, DialogResult result = DialogResult.OK) where T : Form
    {
        return f =>
        {
            if (!(f is T)) return false;
            fill((T)f);
            if (result == DialogResult.OK && f.AcceptButton != null) ((Button)f.AcceptButton).PerformClick();
            else f.DialogResult = result;
            return true;
        };
    }
}

/// <summary>
/// Answers modal dialogs in turn while alive: each step is tried on the open modal form until it returns true.
/// Message boxes are answered Yes/OK and their texts kept.
/// </summary>
class Dialogs : IDisposable
{
    readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
    readonly Queue<Func<Form, bool>> steps;
    public readonly List<string> Messages = new List<string>();

    public Dialogs(params Func<Form, bool>[] steps)
    {
        this.steps = new Queue<Func<Form, bool>>(steps);
        timer.Tick += Tick;
        timer.Start();
    }

    void Tick(object sender, EventArgs e)
    {
        foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToArray())
        {
            if (f.GetType().Name == "MessageBoxForm")
            {
                Messages.Add(Ui.Get<string>(f, "msgbox_text"));
                MessageBoxButtons buttons = Ui.Get<MessageBoxButtons>(f, "msgbox_buttons");
                f.DialogResult = buttons == MessageBoxButtons.YesNo || buttons == MessageBoxButtons.YesNoCancel ? DialogResult.Yes : DialogResult.OK;
            }
            else if (steps.Count > 0 && steps.Peek()(f))
            {
                steps.Dequeue();
            }
        }
    }

    public void Dispose()
    {
        timer.Dispose();
    }
}
