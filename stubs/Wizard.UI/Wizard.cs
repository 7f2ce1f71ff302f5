// Stand-in for the Wizard.UI library (not served): a wizard sheet that moves between pages, with the members the update wizard calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Wizard.UI
{
    [Flags]
    public enum WizardButtons
    {
        None = 0,
        Next = 1,
        Finish = 2,
        Cancel = 4
    }

    /// <summary>
    /// A dialog showing one page at a time above Back / Next / Finish / Cancel. A page becomes active
    /// through SetActive, where it sets the buttons it allows.
    /// </summary>
    public class WizardSheet : Form
    {
        private readonly List<WizardPage> pages = new List<WizardPage>();
        private readonly Panel pagePanel = new Panel();
        private int current = -1;
        protected readonly Button backButton = new Button();
        protected readonly Button nextButton = new Button();
        protected readonly Button finishButton = new Button();
        protected readonly Button cancelButton = new Button();

        public WizardSheet()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            pagePanel.Dock = DockStyle.Fill;
            Panel buttons = new Panel();
            buttons.Dock = DockStyle.Bottom;
            buttons.Height = 40;
            int x = 8;
            foreach (Button b in new Button[] { backButton, nextButton, finishButton, cancelButton })
            {
                b.Location = new Point(x, 8);
                x += 84;
                buttons.Controls.Add(b);
            }
            backButton.Text = "< Back";
            nextButton.Text = "Next >";
            finishButton.Text = "Finish";
            cancelButton.Text = "Cancel";
            // Back and Next move one index without asking the page that is being left. In the
            // Wizard.UI library, the page first gets WizardBack or WizardNext and can pick another
            // page or stay; Finish here likewise closes with OK directly, rather than first
            // raising WizardFinish on the page.
            backButton.Click += delegate { SetActivePage(current - 1); };
            nextButton.Click += delegate { SetActivePage(current + 1); };
            finishButton.Click += delegate { DialogResult = DialogResult.OK; Close(); };
            cancelButton.Click += delegate { Close(); };
            Controls.Add(pagePanel);
            Controls.Add(buttons);
        }

        public IList<WizardPage> Pages
        {
            get { return pages; }
        }

        public WizardPage ActivePage
        {
            get { return current >= 0 ? pages[current] : null; }
        }

        protected override void OnLoad(EventArgs e)
        {
            Size largest = Size.Empty;
            foreach (WizardPage page in pages)
            {
                largest = new Size(Math.Max(largest.Width, page.Width), Math.Max(largest.Height, page.Height));
            }
            ClientSize = new Size(Math.Max(largest.Width, 344), largest.Height + 40);
            base.OnLoad(e);
            SetActivePage(0);
        }

        /// <summary>
        /// Shows the page at index and raises its SetActive; a page that cancels it is not shown.
        /// </summary>
        public void SetActivePage(int index)
        {
            if (index < 0 || index >= pages.Count)
                return;
            WizardPage page = pages[index];
            if (page.Parent != pagePanel)
            {
                page.Dock = DockStyle.Fill;
                pagePanel.Controls.Add(page);
            }
            int previous = current;
            current = index;
            backButton.Enabled = index > 0;
            CancelEventArgs e = new CancelEventArgs();
            page.RaiseSetActive(e);
            if (e.Cancel)
            {
                current = previous;
                return;
            }
            foreach (WizardPage other in pages)
                other.Visible = other == page;
        }

        public void SetWizardButtons(WizardButtons buttons)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<WizardButtons>(SetWizardButtons), buttons);
                return;
            }
            nextButton.Enabled = (buttons & WizardButtons.Next) != 0 && current < pages.Count - 1;
            finishButton.Enabled = (buttons & WizardButtons.Finish) != 0;
            cancelButton.Enabled = (buttons & WizardButtons.Cancel) != 0;
            backButton.Enabled = current > 0 && buttons != WizardButtons.None;
        }

        /// <summary>
        /// Closing other than by Finish asks the active page first (OnQueryCancel).
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (DialogResult != DialogResult.OK && ActivePage != null)
            {
                ActivePage.OnQueryCancel(e);
                if (!e.Cancel)
                    DialogResult = DialogResult.Cancel;
            }
            base.OnClosing(e);
        }
    }

    public class WizardPage : UserControl
    {
        public event CancelEventHandler SetActive;

        public WizardPage()
        {
            Size = new Size(465, 320);
        }

        internal void RaiseSetActive(CancelEventArgs e)
        {
            if (SetActive != null)
                SetActive(this, e);
        }

        protected WizardSheet GetWizard()
        {
            return FindForm() as WizardSheet ?? (Parent != null ? Parent.Parent as WizardSheet : null);
        }

        protected void SetWizardButtons(WizardButtons buttons)
        {
            WizardSheet wizard = GetWizard();
            if (wizard != null)
                wizard.SetWizardButtons(buttons);
        }

        /// <summary>
        /// Called when the wizard is cancelled while this page is active; set e.Cancel to stay.
        /// </summary>
        public virtual void OnQueryCancel(CancelEventArgs e)
        {
        }
    }

    public class WizardBanner : UserControl
    {
        private readonly Label title = new Label();
        private readonly Label subtitle = new Label();

        public WizardBanner()
        {
            BackColor = Color.White;
            Height = 64;
            title.Font = new Font(Font, FontStyle.Bold);
            title.Location = new Point(16, 8);
            title.Size = new Size(400, 20);
            subtitle.Location = new Point(32, 30);
            subtitle.Size = new Size(400, 28);
            Controls.Add(title);
            Controls.Add(subtitle);
        }

        public string Title
        {
            get { return title.Text; }
            set { title.Text = value; }
        }

        public string Subtitle
        {
            get { return subtitle.Text; }
            set { subtitle.Text = value; }
        }
    }

    /// <summary>
    /// An inner page: banner on top, a status label and a progress bar at the bottom.
    /// </summary>
    public class InternalWizardPage : WizardPage
    {
        protected WizardBanner Banner = new WizardBanner();
        protected Label labelStatus = new Label();
        protected ProgressBar progressBarStatus = new ProgressBar();

        public InternalWizardPage()
        {
            Banner.Dock = DockStyle.Top;
            labelStatus.Location = new Point(56, 248);
            labelStatus.Size = new Size(352, 20);
            progressBarStatus.Location = new Point(56, 272);
            progressBarStatus.Size = new Size(352, 16);
            progressBarStatus.Visible = false;
            Controls.Add(Banner);
            Controls.Add(labelStatus);
            Controls.Add(progressBarStatus);
        }
    }

    /// <summary>
    /// An outer page (welcome, completion): a sidebar picture on the left.
    /// </summary>
    public class ExternalWizardPage : WizardPage
    {
        protected Panel Sidebar = new Panel();

        public ExternalWizardPage()
        {
            BackColor = Color.White;
            Sidebar.Dock = DockStyle.Left;
            Sidebar.Width = 165;
            Controls.Add(Sidebar);
        }
    }
}
