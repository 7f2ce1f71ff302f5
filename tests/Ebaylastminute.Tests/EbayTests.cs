/*
 * Runs the bidding program end to end under xUnit. Each test gets its own temporary working
 * directory and a Site on a loopback port, and most tests start the real main window on a separate
 * STA thread, then drive it only through Invoke-based helpers. Watch, Click, Row and Until form
 * the usual path: a URL goes into the address box, a button is clicked on the UI thread, and the
 * test polls the list view or the Site until the expected state appears or the timeout fails an
 * assertion. Parallel runs are switched off for the assembly because the current directory is
 * shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Threading;
using System.Windows.Forms;
using Ebay_last_minute;
using EbaySite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ebaylastminute.Tests
{
    /// <summary>
    /// Each test runs in a fresh working directory (blscfg.gen, blsitems.gen, rec/) against the stand-in site on a free port.
    /// </summary>
    public class EbayTests : IDisposable
    {
        readonly Site site;
        /// <summary>
        /// home is read when the field is initialised, before the constructor changes the current
        /// directory, so Dispose can restore it.
        /// </summary>
        readonly string dir, home = Environment.CurrentDirectory;

        public EbayTests()
        {
            // Format "N" gives 32 hex digits with no dashes, so each test gets a directory name no
            // earlier test used.
            dir = Path.Combine(Path.GetTempPath(), "ebay-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The program reads and writes blscfg.gen, blsitems.gen and rec/ relative to the
            // current directory, so switching it here keeps each test's files apart.
            Environment.CurrentDirectory = dir;
            // Binding to port 0 lets the operating system pick a free loopback port; the listener
            // is stopped before site.Start so the Site can bind that same port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            site = new Site(((IPEndPoint)free.LocalEndpoint).Port);
            free.Stop();
            site.Start();
            // These credentials match the user name and password that Settings writes, so sign-in
            // during a bid succeeds.
            site.AddUser("me", "secret");
        }

        public void Dispose()
        {
            // xUnit disposes the class instance after every test, including failed ones, so the
            // directory is always put back.
            site.Stop();
            Environment.CurrentDirectory = home;
        }

        /// <summary>
        /// Zero refresh rates make the program poll without waiting. Call this before Start,
        /// because the main window loads the configuration file when it is constructed.
        /// </summary>
        static Config Settings(double start_bid, double confirm_bid, bool receipts)
        {
            Config c = new Config();
            c.user_name = "me"; c.password = "secret"; c.refresh_rate = 0; c.bid_refresh_rate = 0;
            c.start_bid = start_bid; c.confirm_bid = confirm_bid; c.save_receipts = receipts;
            c.save();
            return c;
        }

        // The main window on its own UI thread, as Main runs it.
        static Mainmenu Start()
        {
            Mainmenu m = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            // The form is created on the new thread so its handle belongs to that thread; Shown
            // fires once the message loop is running, after which Invoke works.
            Thread ui = new Thread(() => { m = new Mainmenu(); m.Shown += delegate { shown.Set(); }; Application.Run(m); });
            // WinForms controls need a single-threaded apartment.
            ui.SetApartmentState(ApartmentState.STA);
            // A background thread cannot keep the test process alive if a window is left open.
            ui.IsBackground = true;
            ui.Start();
            // A window that never shows fails the test after 20 seconds instead of hanging it.
            Assert.True(shown.WaitOne(20000));
            return m;
        }

        /// <summary>
        /// Invoke runs the delegate synchronously on the UI thread and rethrows its exception on
        /// the caller; every read or change of a control goes through these two helpers.
        /// </summary>
        static void On(Mainmenu m, Action a) { m.Invoke(a); }
        static T On<T>(Mainmenu m, Func<T> f) { return (T)m.Invoke(f); }

        static void Close(Mainmenu m) { On(m, () => m.Close()); }

        /// <summary>
        /// Polls every 100 ms until done is true or time runs out, then asserts done once more, so
        /// a condition met at the last moment still passes.
        /// </summary>
        static void Until(Func<bool> done, double seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end) Thread.Sleep(100);
            Assert.True(done());
        }

        /// <summary>
        /// Matches the row whose second column holds the id and returns all its column texts, or
        /// null while no such row exists; Watch polls on that null.
        /// </summary>
        static string[] Row(Mainmenu m, string id)
        {
            return On(m, () => m.list.Items.Cast<ListViewItem>().Where(r => r.SubItems[1].Text == id)
                .Select(r => r.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(s => s.Text).ToArray()).FirstOrDefault());
        }

        // What a click on the main window's button does: the row's selection and the maximum as the user set them.
        static void Click(Mainmenu m, string button, string id = null, string maximum = null)
        {
            On(m, () =>
            {
                // Matching by id also clears every other selection; with id null no row is
                // selected.
                foreach (ListViewItem r in m.list.Items) r.Selected = r.SubItems[1].Text == id;
                if (maximum != null) m.maximum.Text = maximum;
                // Searches only the children of the form's direct children for the first button
                // with exactly this text; First throws if none matches.
                m.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<Button>().First(b => b.Text == button).PerformClick();
            });
        }

        /// <summary>
        /// Returns once the row is listed, so the caller can select it straight away.
        /// </summary>
        static string Watch(Mainmenu m, string url, string id)
        {
            On(m, () => { m.address.Text = url; });
            Click(m, "Watch");
            Until(() => Row(m, id) != null);
            return id;
        }

        [Fact]
        public void FirstRunCreatesTheConfigurationWhichSavesAndLoads()
        {
            // No message loop is needed just to create and load the configuration.
            Mainmenu first = new Mainmenu();
            Assert.True(File.Exists("blscfg.gen"));
            Assert.Equal(DateTime.Today, first.config.start_date);
            Assert.Equal(10, first.config.days_left);
            Assert.Equal("", first.config.password);
            first.config.user_name = "me"; first.config.password = "secret"; first.config.start_bid = 7;
            first.config.save();
            // Latin-1 maps each byte to one char, so the raw file can be searched for the password
            // both as single-byte text and as UTF-16 little-endian, where a zero byte follows each
            // letter.
            string file = File.ReadAllText("blscfg.gen", System.Text.Encoding.GetEncoding("iso-8859-1"));
            Assert.DoesNotContain("secret", file);
            Assert.DoesNotContain("s\0e\0c\0r\0e\0t", file);

            Mainmenu second = new Mainmenu();
            Assert.Equal("me", second.config.user_name);
            Assert.Equal("secret", second.config.password);
            Assert.Equal(7, second.config.start_bid);
            Assert.Equal(DateTime.Today, second.config.start_date);
        }

        [Fact]
        public void TheProgramStartsOnlyWithinTheTenDaysOfTheTrial()
        {
            // The start date has no public setter, so reflection writes the private field named
            // startd.
            FieldInfo start = typeof(Config).GetField("startd", BindingFlags.NonPublic | BindingFlags.Instance);
            Config c = new Config();
            start.SetValue(c, DateTime.Today.AddDays(-9));
            c.save();
            // Nine days after the start leaves 10 - 9 = 1 day.
            Assert.Equal(1, new Mainmenu().config.days_left);
            start.SetValue(c, DateTime.Today.AddDays(-10));
            c.save();
            // At ten days the Mainmenu constructor itself throws.
            ApplicationException refused = Assert.Throws<ApplicationException>(() => new Mainmenu());
            Assert.Contains("trial", refused.Message);
        }

        [Fact]
        public void AWatchedItemShowsItsRowAndRefreshBringsItUpToDate()
        {
            // The row shows 600 as about 9 mins left, 12.50 as the price and bob as the seller.
            Auction a = site.AddAuction(600, 12.50m, "bob", "Old camera");
            site.Bid(a.Id, "alice", 20);
            Mainmenu m = Start();
            Watch(m, site.ItemUrl(a.Id), a.Id);
            string[] row = Row(m, a.Id);
            // Columns run: title, id, price, time left, seller, high bidder, bid count, mode and
            // maximum; the maximum stays empty until a last-minute bid is armed.
            Assert.Equal(new[] { "Old camera", a.Id, "US $12.50" }, row.Take(3));
            // StartsWith because the seconds are already counting down.
            Assert.StartsWith("9 mins", row[3]);
            Assert.Equal(new[] { "bob", "alice", "1 Bids", "Monitor", "" }, row.Skip(4));

            site.Bid(a.Id, "carol", 30);
            Click(m, "Refresh");
            Until(() => Row(m, a.Id)[5] == "carol");
            // With maximums of 20 and 30 the price becomes 20.50, one step of 0.50 above the lower
            // maximum, and carol leads.
            Assert.Equal("US $20.50", Row(m, a.Id)[2]);
            Assert.Equal("2 Bids", Row(m, a.Id)[6]);
            Close(m);
        }

        [Fact]
        public void AnInvalidItemPageIsReportedAndNotListed()
        {
            Mainmenu m = Start();
            // Calling watch directly bypasses the address box; the status text is the only report
            // of the failure.
            On(m, () => m.watch(site.ItemUrl("999")));
            Until(() => On(m, () => m.status.Text).StartsWith("Invalid item page"));
            Assert.Equal(0, On(m, () => m.list.Items.Count));
            Assert.Empty(m.urltable);
            Close(m);

            // An armed item that has gone from the site by the next start: the start goes on and arms nothing.
            System.Collections.Hashtable saved = new System.Collections.Hashtable();
            // An entry saved as armed, with a maximum of 9, for an item the Site never created.
            saved[site.ItemUrl("998")] = new item_details { blm = true, item_id = "998", maxamount = 9 };
            // blsitems.gen holds a Hashtable from item URL to item_details, written with
            // BinaryFormatter and read back when the window starts.
            using (FileStream f = File.Create("blsitems.gen")) new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter().Serialize(f, saved);
            m = Start();
            Until(() => On(m, () => m.status.Text).StartsWith("Invalid item page"));
            Assert.Empty(m.urltable);
            Close(m);
        }

        [Fact]
        public void AColumnClickSortsTheRowsAndASecondTurnsThemRound()
        {
            // Added in the order lamp, vase, clock, so neither sorted order matches the order of
            // insertion.
            Auction b = site.AddAuction(600, 3, "x", "Brass lamp"), v = site.AddAuction(600, 4, "y", "Vase"), c = site.AddAuction(600, 5, "z", "Clock");
            Mainmenu m = Start();
            foreach (Auction a in new[] { b, v, c }) Watch(m, site.ItemUrl(a.Id), a.Id);
            Func<string[]> names = () => On(m, () => m.list.Items.Cast<ListViewItem>().Select(r => r.Text).ToArray());
            On(m, () => m.sort(0));
            Assert.Equal(new[] { "Brass lamp", "Clock", "Vase" }, names());
            On(m, () => m.sort(0));
            Assert.Equal(new[] { "Vase", "Clock", "Brass lamp" }, names());
            Close(m);
        }

        [Fact]
        public void TheReportShowsTheSectionsOfCrystalReport3()
        {
            Mainmenu m = Start();
            // The report form's first child is taken to be the viewer, whose Lines hold the report
            // name and then its sections in order.
            string[] lines = On(m, () => ((CrystalDecisions.Windows.Forms.CrystalReportViewer)m.show_report().Controls[0]).Lines);
            Assert.Equal(new[] { "CrystalReport3.rpt", "Section11", "Section2", "Section6", "Section3", "Section7", "Section4", "Section5" }, lines.Select(l => l.Trim()));
            Close(m);
        }

        [Fact]
        public void ALastMinuteBidSignsInBidsAndConfirmsBeforeTheEndAndWins()
        {
            // save_receipts is on, so the test creates rec/, where the receipt is written.
            Directory.CreateDirectory(Path.Combine(dir, "rec"));
            Settings(5, 2, true);
            // Ten seconds left: the bid has to land within that time, and the asserts below check
            // that it arrives before the end.
            Auction a = site.AddAuction(10, 5, "bob", "Old camera");
            site.Bid(a.Id, "rival", 7);
            Mainmenu m = Start();
            Watch(m, site.ItemUrl(a.Id), a.Id);
            Click(m, "Bid last minute", a.Id, "6");
            // Arming sets the mode to Bidding and the maximum to 6.00 at once, while the Site
            // still has rival as high bidder.
            Assert.Equal(new[] { "Bidding", "6.00" }, Row(m, a.Id).Skip(7));
            Click(m, "Change maximum", a.Id, "12");
            Assert.Equal("12.00", Row(m, a.Id)[8]);
            Assert.Equal("rival", site.Get(a.Id).HighBidder);

            Until(() => site.Get(a.Id).HighBidder == "me", 12);
            Assert.False(site.Get(a.Id).Ended);
            // A Site maximum of 12 shows that the changed maximum was sent, not the first one of
            // 6.
            Assert.Equal(12m, site.Get(a.Id).MaxBid);
            Until(() => site.Get(a.Id).Ended, 5);
            Click(m, "Refresh");
            Until(() => Row(m, a.Id)[7] == "I Won");
            // The price of 7.50 is one step above the rival's 7, well under the maximum of 12.
            Assert.Equal(new[] { "US $7.50", "Auction Ended" }, Row(m, a.Id).Skip(2).Take(2));
            // The receipt is named after the item id and keeps the confirmation page, which shows
            // the maximum bid.
            string receipt = File.ReadAllText(Path.Combine(dir, "rec", a.Id + ".html"));
            Assert.Contains("Review and confirm your bid", receipt);
            Assert.Contains("US $12.00", receipt);
            Close(m);
        }

        [Fact]
        public void AStoppedBidPlacesNothing()
        {
            Settings(4, 2, false);
            Auction a = site.AddAuction(7, 5, "bob", "Old camera");
            Mainmenu m = Start();
            Watch(m, site.ItemUrl(a.Id), a.Id);
            Click(m, "Bid last minute", a.Id, "9");
            // Stop sets the row back to Monitor, so no bid goes out when the auction ends.
            Click(m, "Stop", a.Id);
            Assert.Equal("Monitor", Row(m, a.Id)[7]);
            Until(() => site.Get(a.Id).Ended, 10);
            Thread.Sleep(500);
            Click(m, "Refresh");
            // Finish is the mode shown for an ended auction that was never bid on.
            Until(() => Row(m, a.Id)[7] == "Finish");
            Assert.Equal(0, site.Get(a.Id).Bids);
            Close(m);
        }

        [Fact]
        public void AnArmedBidComesBackWithTheListAtTheNextStartAndLands()
        {
            Settings(4, 2, false);
            Auction a = site.AddAuction(10, 5, "bob", "Old camera"), b = site.AddAuction(600, 3, "carol", "Lamp");
            Mainmenu m = Start();
            Watch(m, site.ItemUrl(a.Id), a.Id);
            Watch(m, site.ItemUrl(b.Id), b.Id);
            Click(m, "Bid last minute", a.Id, "8");
            // Closing the window saves the watched list, including the armed maximum of 8.
            Close(m);

            m = Start();
            // After the second Start both items are listed from blsitems.gen, but only a was
            // armed.
            Until(() => Row(m, a.Id) != null && Row(m, b.Id) != null);
            Until(() => site.Get(a.Id).HighBidder == "me", 12);
            Assert.Equal(0, site.Get(b.Id).Bids);
            Assert.Equal(8m, site.Get(a.Id).MaxBid);
            Close(m);
        }

        static EbayBidderThread Page(string source)
        {
            // Creates the object without running any constructor; only source is set, and the
            // parser properties read from it.
            EbayBidderThread item = (EbayBidderThread)FormatterServices.GetUninitializedObject(typeof(EbayBidderThread));
            item.source = source;
            return item;
        }

        [Fact]
        public void ThePageParsersReadPriceTimeLeftEndAndBids()
        {
            // A price with a thousands separator, a full time-left text, a bids link and a buyer's
            // feedback link.
            EbayBidderThread p = Page("<td>Current bid:</td><td><b>US $1,234.50</b></td><td>Time left:</td><td><b>1 days 2 hours 3 mins 4 secs</b></td>" +
                "<a href=\"/ws/eBayISAPI.dll?ViewBids&amp;item=42\">5 bids</a> Item number: 42 <a href=\"x?ViewFeedback&amp;userid=ann\">ann</a>");
            Assert.Equal(1234.5, p.current_value_money);
            Assert.Equal(new TimeSpan(1, 2, 3, 4), p.current_time_left);
            // One day is written in the singular.
            Assert.Equal("1 day 2 hours 3 mins 4 secs", p.TimeSpan_ToString());
            Assert.False(p.is_bid_ended);
            Assert.Equal("5 Bids", p.Bids_ToString());
            Assert.Equal("ann", p.buyer_names);

            // A unit word in other text does not stop the scan; a page without a time gives MaxValue.
            Assert.Equal(TimeSpan.FromSeconds(9), Page("<i>Two days only</i><b>0 days 0 hours 0 mins 9 secs</b>").current_time_left);
            Assert.Equal(TimeSpan.MaxValue, Page("<b>US $1.00</b>").current_time_left);

            // An ended page reports zero time left, and with a Quantity label its bid text is
            // "Quantity".
            EbayBidderThread ended = Page("<b>US $7.50</b><b>Bidding has ended for this item</b> Item number: 7 <a>0 bids</a> Quantity: 3");
            Assert.True(ended.is_bid_ended);
            Assert.Equal(TimeSpan.Zero, ended.current_time_left);
            Assert.Equal("Auction Ended", ended.TimeSpan_ToString());
            Assert.Equal("Quantity", ended.Bids_ToString());
            // A page with no price gives -1.
            Assert.Equal(-1, Page("<p>no price here</p>").current_value_money);
            // A feedback link on a page without the bids link yields None rather than the name.
            Assert.Equal("None", Page("Item number: 8 <a href=\"x?ViewFeedback&amp;userid=bob\">bob</a>").buyer_names);
        }
    }
}
