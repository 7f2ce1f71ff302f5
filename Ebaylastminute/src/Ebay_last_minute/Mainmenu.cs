/*
 * Runs the main window of an auction bidding tool. urltable maps each watched item's URL to its
 * EbayBidderThread, and that object reports back from its own fetch thread through
 * add_item_to_Monitor_list or invalid_page. Both methods re-post themselves onto the UI thread
 * before touching the list or urltable. A timer refreshes every item at the configured rate, and
 * the buttons act on the first selected row. Closing saves an item_details record per URL to a
 * binary file and kills each item, and the next start recreates them from that file. The
 * constructor throws when the trial is over, and Main then shows the message and exits.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Ebay_last_minute
{
    /// <summary>
    /// The main window: the watched items, one row each, and the commands on them.
    /// </summary>
    public class Mainmenu : Form
    {
        public Config config=new Config();
        /// <summary>URL -> EbayBidderThread of every watched item.</summary>
        public Hashtable urltable=new Hashtable();
        public ListView list=new ListView();
        public TextBox address=new TextBox();
        public TextBox maximum=new TextBox();
        public StatusBar status=new StatusBar();
        private Timer refresher=new Timer();
        /// <summary>
        /// A sort_column of -1 means no column has been sorted yet, so the first click on any
        /// column sorts with sort_up at 1.
        /// </summary>
        private int sort_column=-1, sort_up=1;
        /// <summary>
        /// This is a relative path, so the file is read and written in the process's current
        /// directory.
        /// </summary>
        private const string items_file="blsitems.gen";
        /// <summary>
        /// These delegates let the two callback methods re-invoke themselves on the UI thread with
        /// the same arguments.
        /// </summary>
        private delegate void add_delegate(EbayBidderThread item, bool blm, double max);
        private delegate void invalid_delegate(EbayBidderThread item);

        [STAThread]
        static void Main()
        {
            Mainmenu menu;
            // An ApplicationException from the constructor, such as the trial check, ends the
            // program before Application.Run.
            try { menu=new Mainmenu(); }
            catch (ApplicationException e)
            {
                MessageBox.Show(e.Message, "Ebay last minute");
                return;
            }
            Application.Run(menu);
        }

        public Mainmenu()
        {
            // The first run creates the configuration, and with it the trial's start date.
            if (File.Exists("blscfg.gen")) config.load();
            else
            {
                // A refresh_rate of 1 gives the refresher an interval of 1 * 60000 = 60000 ms, one
                // refresh a minute.
                config.refresh_rate=1; config.bid_refresh_rate=1; config.start_bid=60; config.confirm_bid=10;
                config.save();
            }
            if (config.days_left<=0) throw new ApplicationException("The ten-day trial of Ebay last minute is over.");

            Text="Ebay last minute ("+config.days_left+" days left)";
            ClientSize=new Size(980, 420);
            list.View=View.Details; list.FullRowSelect=true; list.HideSelection=false; list.Dock=DockStyle.Fill;
            // The nine columns are in the same order as the cells array in show; adding or moving
            // a column means changing both.
            foreach (string column in new string[] {"Name", "Item number", "Price", "Time left", "Seller", "High bidder", "Bids", "Status", "Maximum"})
                list.Columns.Add(column, column=="Name" ? 200 : 95);
            list.ColumnClick+=delegate(object s, ColumnClickEventArgs e) { sort(e.Column); };
            address.Width=430; maximum.Width=70;
            FlowLayoutPanel bar=new FlowLayoutPanel();
            bar.Dock=DockStyle.Top; bar.AutoSize=true;
            bar.Controls.AddRange(new Control[] {
                new Label {Text="Item address:", AutoSize=true, Padding=new Padding(0, 6, 0, 0)}, address,
                button("Watch", delegate { watch(address.Text.Trim()); }),
                new Label {Text="Maximum US $", AutoSize=true, Padding=new Padding(0, 6, 0, 0)}, maximum,
                button("Bid last minute", delegate { with_selected(true, delegate(EbayBidderThread i, double max) { i.bid_last_min(max); }); }),
                button("Change maximum", delegate { with_selected(true, delegate(EbayBidderThread i, double max) { i.change_max_amount(max); }); }),
                button("Stop", delegate { with_selected(false, delegate(EbayBidderThread i, double max) { i.bid_last_min_stop(); }); }),
                button("Refresh", delegate { refresh_all(); }),
                button("Settings", delegate { new settings(this).ShowDialog(this); }),
                button("Report", delegate { show_report(); })});
            Controls.Add(list);
            Controls.Add(bar);
            Controls.Add(status);
            refresher.Tick+=delegate { refresh_all(); };
            // This is called after the Tick handler is attached, so the first tick already
            // refreshes.
            set_refresh_rate();
        }

        private static Button button(string text, EventHandler click)
        {
            Button b=new Button();
            b.Text=text; b.AutoSize=true;
            b.Click+=click;
            return b;
        }

        public void set_refresh_rate()
        {
            // A rate of zero or less stops the timer; otherwise the rate is read as minutes, so
            // 2.5 gives (int)150000 ms.
            refresher.Enabled=config.refresh_rate>0;
            if (refresher.Enabled) refresher.Interval=(int)(config.refresh_rate*60000);
        }

        /// <summary>Watches the item at the address the user typed; the row appears once its page is read.</summary>
        public void watch(string url)
        {
            // An empty address, or one already in urltable, is ignored.
            if (url=="" || urltable.ContainsKey(url)) return;
            status.Text="Opening "+url;
            // The new object is not kept here; it enters urltable only when
            // add_item_to_Monitor_list is called for it.
            new EbayBidderThread(url, this, false);
        }

        private delegate void item_command(EbayBidderThread item, double max);

        private void with_selected(bool needs_max, item_command command)
        {
            double max=0;
            if (list.SelectedItems.Count==0) { status.Text="Select an item first."; return; }
            // max stays 0 for commands that do not need it; the parse uses the current culture's
            // number format.
            if (needs_max && !double.TryParse(maximum.Text, out max)) { status.Text="Enter the maximum bid."; return; }
            // Only the first selected row is acted on; its Tag is the item that show stored there.
            EbayBidderThread item=(EbayBidderThread)list.SelectedItems[0].Tag;
            command(item, max);
            // The row is redrawn at once, so a changed status or maximum shows without waiting for
            // a refresh.
            show(item);
        }

        public void refresh_all()
        {
            foreach (EbayBidderThread item in urltable.Values) item.refreshToList();
        }

        public bool isOnline()
        {
            return NetworkInterface.GetIsNetworkAvailable();
        }

        public void invalid_page(EbayBidderThread item)
        {
            // On another thread the call is queued to the UI thread and returns at once, so
            // urltable and the status bar change only on the UI thread.
            if (InvokeRequired) { BeginInvoke(new invalid_delegate(invalid_page), item); return; }
            urltable.Remove(item.URL);
            status.Text="Invalid item page: "+item.URL;
        }

        /// <summary>Adds the item's row, or brings it up to date; called from the item's fetch thread.</summary>
        public void add_item_to_Monitor_list(EbayBidderThread item, bool blm, double max)
        {
            if (InvokeRequired) { BeginInvoke(new add_delegate(add_item_to_Monitor_list), item, blm, max); return; }
            // The indexer adds the URL or replaces the entry already there, so a refresh of a
            // known item does not create a duplicate.
            urltable[item.URL]=item;
            show(item);
            status.Text="Read "+item.URL;
        }

        private void show(EbayBidderThread item)
        {
            ListViewItem row=null;
            // Rows are matched to items by reference through Tag, with a linear scan over every
            // row.
            foreach (ListViewItem r in list.Items) if (r.Tag==item) row=r;
            if (row==null)
            {
                // The row starts with one empty cell per column, so SubItems has an entry for each
                // of the cells filled below.
                row=new ListViewItem(new string[list.Columns.Count]);
                row.Tag=item;
                list.Items.Add(row);
            }
            EbayBidderThread.Status s=item.getStatus();
            // A status such as More_Max_amount is shown as "More Max amount"; the Maximum cell
            // stays empty unless a last-minute bid is armed.
            string[] cells={item.item_name, item.item_ID, "US $"+item.current_value_money.ToString("0.00"), item.TimeSpan_ToString(),
                item.sellers_names, item.buyer_names, item.Bids_ToString(), s.ToString().Replace('_', ' '), bidding(s) ? item.MAXAMOUNT.ToString("0.00") : ""};
            for (int i=0; i<cells.Length; i++) row.SubItems[i].Text=cells[i];
        }

        /// <summary>An armed last-minute bid: waiting for the close, or above its maximum already.</summary>
        private static bool bidding(EbayBidderThread.Status s)
        {
            return s==EbayBidderThread.Status.Bidding || s==EbayBidderThread.Status.More_Max_amount;
        }

        /// <summary>Sorts by the column; a second click on the same column turns the order round.</summary>
        public void sort(int column)
        {
            // Clicking column 2 twice gives 1 and then -1; a click on column 3 after that starts
            // again at 1.
            sort_up=(column==sort_column) ? -sort_up : 1;
            sort_column=column;
            list.ListViewItemSorter=new ListViewItemComparer(column, sort_up);
            list.Sort();
        }

        public Form show_report()
        {
            // Each call opens a new, non-modal report window owned by the main window.
            Form f=new Form();
            f.Text="Report"; f.ClientSize=new Size(420, 300);
            CrystalDecisions.Windows.Forms.CrystalReportViewer viewer=new CrystalDecisions.Windows.Forms.CrystalReportViewer();
            viewer.Dock=DockStyle.Fill;
            viewer.ReportSource=new CrystalReport3();
            f.Controls.Add(viewer);
            f.Show(this);
            return f;
        }

        /// <summary>The watched items come back at the next start, an armed last-minute bid with its maximum.</summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!File.Exists(items_file)) return;
            Hashtable saved;
            // The file holds the URL-to-item_details Hashtable that OnFormClosing writes.
            using (FileStream f=new FileStream(items_file, FileMode.Open, FileAccess.Read)) saved=(Hashtable)new BinaryFormatter().Deserialize(f);
            foreach (DictionaryEntry entry in saved) new EbayBidderThread((string)entry.Key, this, (item_details)entry.Value);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Hashtable saved=new Hashtable();
            foreach (EbayBidderThread item in urltable.Values)
            {
                item_details d=new item_details();
                // blm is saved as true only for the two statuses bidding accepts, so a stopped bid
                // comes back unarmed.
                d.blm=bidding(item.getStatus());
                d.item_id=item.item_ID; d.item_name=item.item_name; d.sellers_name=item.sellers_names; d.maxamount=item.MAXAMOUNT;
                saved[item.URL]=d;
                // The item is killed only after its details have been copied into the saved table.
                item.kill();
            }
            // FileMode.Create replaces any earlier file, so items removed during this run are gone
            // at the next start.
            using (FileStream f=new FileStream(items_file, FileMode.Create, FileAccess.Write)) new BinaryFormatter().Serialize(f, saved);
            base.OnFormClosing(e);
        }
    }
}
