/*
 * Tracks one auction item page: it fetches the page's HTML on a background thread and reads price,
 * time left, bid count, seller and top bidder out of the raw text. On request it drives an
 * embedded browser through a last-moment bid. Constructors start makesource, which stores the page
 * in source, checks it on the first fetch and registers the item with the container; refresh and
 * refreshToList repeat that fetch. bid_last_min hooks doc_complete to a new browser and starts a
 * worker thread; each new page then moves a chain of flags (blm, place_bid_flag, insert_amount,
 * confirm, fin) on by one step. timer raises confirmation_event near the end, and blm_stop gates
 * every step.
 */
using System;
using System.Net;
using System.IO;
using System.Threading;
using System.Collections;
using AxSHDocVw;

namespace Ebay_last_minute
{
	[Serializable()]
	public partial class EbayBidderThread : IBidderItem
	{
		
		#region OLE Enumerations
		/// <summary>
		/// Each member is a single distinct bit, so several can be OR-ed into one navigation flags
		/// value.
		/// </summary>
		private enum BrowserNavConstants : int
		{
			navOpenInNewWindow = 0x1,
			navNoHistory  = 0x2,
			navNoReadFromCache  = 0x4,
			navNoWriteToCache  = 0x8,
			navAllowAutosearch  = 0x10,
			navBrowserBar  = 0x20,
			navHyperlink  = 0x40
		}

		private enum RefreshConstants: int 
		{
			REFRESH_NORMAL        = 0,  // Default.
			REFRESH_IFEXPIRED     = 1,  // Fetch if remote page is newer than local.
			REFRESH_CONTINUE      = 2,  // Internal, do not use in programs.
			REFRESH_COMPLETELY    = 3   // Fetch page from remote server.
		}
		#endregion

		/// <summary>
		/// Returned by getStatus: the first two apply once bidding has ended, the other three while
		/// it runs.
		/// </summary>
		public enum Status : int
		{
			I_Won = 0,
			Finish = 1,
			Bidding = 2,
			Monitor = 3,
			More_Max_amount = 4
		}

		/// <summary>
		/// Supplies the config, the online check, the URL table and the monitor list this object
		/// reports to.
		/// </summary>
		private Mainmenu container=null;
		 /// <summary>
		 /// False until makesource accepts the first fetch; while false, makesource checks the page
		 /// and registers it. doc_complete also clears it during a bid.
		 /// </summary>
		 public bool ready=false;
		/// <summary>
		/// Raw HTML of the last successful fetch; every parsing property reads it, so they must not
		/// run before the first fetch fills it.
		/// </summary>
		private string mySource;
		private string myURL;
		public double MAXAMOUNT=0;

		/// <summary>
		/// Taken from browserForm in bid_last_min; doc_complete, bid_last_min0 and createReceipt
		/// work on it.
		/// </summary>
		private AxWebBrowser WebBrowser;

		private itembrowser browserForm;
		/// <summary>
		/// URL of the last page doc_complete handled, so a repeated completion for the same page is
		/// ignored.
		/// </summary>
		private string lastURL=null;
		/// <summary>
		/// Armed by bid_last_min; the next distinct page clears it and starts the bid sequence.
		/// </summary>
		private bool blm=false;
		/// <summary>
		/// True whenever no bid run is active; every step in doc_complete and confirmation checks
		/// it first.
		/// </summary>
		private bool blm_stop=true;
		/// <summary>
		/// Marks a bid run in progress: it blocks a second bid_last_min and makes getStatus report
		/// Bidding rather than Monitor.
		/// </summary>
		private bool one_blm=false;
		/// <summary>
		/// Set after place_bid, so the next page performs sign-in.
		/// </summary>
		private bool place_bid_flag=false;
		/// <summary>
		/// Set after sign-in, so the amount is entered on the same or next page.
		/// </summary>
		private bool insert_amount=false;
		/// <summary>
		/// Set when bidamount succeeds; confirmation acts only while it is true.
		/// </summary>
		private bool confirm=false;
		/// <summary>
		/// Cleared by refresh and set in makesource's finally block; the item constructor polls it.
		/// </summary>
		private bool refreshdone=false;
		private bool nav_complete=false;
		/// <summary>
		/// Set after the bid is confirmed; the next page then refreshes the item and closes the
		/// browser window.
		/// </summary>
		private bool fin=false;
		/// <summary>
		/// The remaining time that bid_last_min2 and timer subtract their lead times from.
		/// </summary>
		private System.TimeSpan backcounter;
		/// <summary>
		/// Kept apart from URL because makesource may replace URL from the container's table;
		/// bid_last_min0 always navigates here.
		/// </summary>
		private string originalURL;
		
		

		private Thread bidThread=null;
		private Thread confirmThread=null;

		/// <summary>
		/// Each constructor subscribes confirmation; timer raises it on the confirm thread.
		/// </summary>
		private event System.EventHandler confirmation_event;

		/// <summary>
		/// Cached values; once set, by the item constructor or a first parse, the getters return
		/// them without reading source.
		/// </summary>
		private string itemId=null;
		private string itemName=null;
		private string itemSeller=null;


		#region Builders

		/// <summary>
		/// ready stays false, so the first fetch checks the page and registers the item with the
		/// given blm flag.
		/// </summary>
		public EbayBidderThread(string URL, Mainmenu container, bool blm) 
		{
			this.container=container;
			this.blm=blm; one_blm=false;
			this.URL=URL; originalURL=URL;

			confirmation_event+=new System.EventHandler(confirmation);

			Thread t=new Thread(new ThreadStart(makesource));
			t.Start();
			
		}

		/// <summary>
		/// ready is set before the fetch starts, so makesource skips the page checks and does not
		/// register the item.
		/// </summary>
		public EbayBidderThread(string URL, Mainmenu container) 
		{
			this.container=container;
			blm=false; one_blm=false;
			this.URL=URL; originalURL=URL;
			ready=true;

			confirmation_event+=new System.EventHandler(confirmation);

			Thread t=new Thread(new ThreadStart(makesource));
			t.Start();
			
		}

		/// <summary>
		/// The item's id, name and seller are preset, so their getters never parse the page for
		/// this instance.
		/// </summary>
		public EbayBidderThread(string URL, Mainmenu container, item_details item) 
		{
			this.container=container;
			blm=item.blm; one_blm=false;
			itemId=item.item_id;
			itemName=item.item_name;
			itemSeller=item.sellers_name;

			this.URL=URL; originalURL=URL;

			confirmation_event+=new System.EventHandler(confirmation);

			Thread t=new Thread(new ThreadStart(makesource));
			t.Start();

			// The bid is armed only after the first fetch has finished, polling once a second, and
			// only while the auction runs on a page that passed the checks. If the container goes
			// offline first, it gives up.
			if (item.blm)
			{
				bool id_ok=true;
				while (!refreshdone) 
				{
					Thread.Sleep(1000);
					if (!container.isOnline()) 
					{
						id_ok=false;
						break;
					}
				}
				// A zero time left means the auction has ended, so no bid is armed; a MaxValue
				// result, meaning unparsed, does not block it.
				if (id_ok && ready && source!=null && current_time_left!=new System.TimeSpan(0)) bid_last_min(item.maxamount);
			}
		}
		#endregion
		

		#region timespan - string Convertion
		/// <summary>
		/// Zero parts are omitted and a zero span becomes "Auction Ended"; for example 1 day, 2
		/// hours, 0 min, 5 s gives "1 day 2 hours 5 secs". Without seconds the text ends in a
		/// space.
		/// </summary>
		public string timespan_to_Ebay_String(System.TimeSpan time)
		{
			string ret="";
			if (time.Days>1) ret=ret+time.Days+" days ";
			if (time.Days==1)ret=ret+time.Days+" day ";
			if (time.Hours>1)ret=ret+time.Hours+" hours ";
			if (time.Hours==1)ret=ret+time.Hours+" hour ";
			if (time.Minutes>1)ret=ret+time.Minutes+" mins ";
			if (time.Minutes==1)ret=ret+time.Minutes+" min ";
			if (time.Seconds>1)ret=ret+time.Seconds+" secs";
			if (time.Seconds==1)ret=ret+time.Seconds+" sec";
			if (time.Ticks==0) ret="Auction Ended";
			return ret;
		}
		#endregion

		#region User Passes
		/// <summary>
		/// Read live from the container's config on every call, so config changes apply to the next
		/// sign-in.
		/// </summary>
		public string USER
		{
			get{ return container.config.user_name;}
		}

		public string PASS
		{
			get{ return container.config.password;}
		}

		#endregion

		#region Bid time setters

		/// <summary>
		/// bid_last_min2 subtracts it as seconds from backcounter and also adds it to the refresh
		/// threshold in minutes.
		/// </summary>
		public double STARTBID
		{
			get{return container.config.start_bid;}
		}


		/// <summary>
		/// Seconds before the end at which timer raises the confirmation.
		/// </summary>
		public double PLACEBID
		{
			get{return container.config.confirm_bid;}
		}

		/// <summary>
		/// Minutes bid_last_min2 sleeps between checks while the end is still far off; the sleep
		/// casts it to int.
		/// </summary>
		public double REFRESH_INTERVAL_MIN
		{
			get {return container.config.bid_refresh_rate;}
		}

		#endregion

		#region getting and Setting
		public string TimeSpan_ToString()
		{
			return timespan_to_Ebay_String(this.current_time_left);
		}

		/// <summary>
		/// Turns the sentinels from bids_number into text; -1 (nothing found) is not mapped and
		/// prints as "-1 Bids".
		/// </summary>
		public string Bids_ToString()
		{
			int bids = this.bids_number;

			switch(bids)
			{
				case -3: 
					return "Quantity";
				case -2: 
					return "Buy it now";
			}

			return (bids.ToString()+" Bids");
		

		}

		public string URL
		{
			get{return myURL;}
			set{myURL=value;}
		}

		public string source
		{
			get{return mySource;}
			set{mySource=value;}
		}

        /// <summary>
        /// Turns &amp;nbsp; into spaces and splits on tag and bracket characters. Pieces holding
        /// "US $" are tried first, and a piece holding "Approximately" is parsed after the prefix
        /// is stripped. If neither gives a value, any piece with "$" is tried. For example "US
        /// $12.50" parses to 12.5; -1 means no price was found, which makesource treats as not yet
        /// loaded.
        /// </summary>
        public double current_value_money
        {
            get{
                char[] delim={'>','<',')','\'','('};
                string[] split=source.Replace("&nbsp;"," ").Split(delim);
                for (int i=0; i<split.Length; i++)
                {
                    if (split[i].IndexOf("US $")!=-1)
                    {
                        double ret=string_money_to_double(split[i]);
                        if (ret!=-1) return ret;
                    }
                    if (split[i].IndexOf("Approximately")!=-1)
                    {
                        return double.Parse(split[i].Replace("ApproximatelyUS$",""));
                    }
                }
                for (int i=0; i<split.Length; i++)
                    if (split[i].IndexOf("$")!=-1)
                    {
                        double ret=string_money_to_double(split[i]);
                        if (ret!=-1) return ret;
                    }					

                return -1;
            }
        }


        /// <summary>
        /// An ended page gives zero at once. Otherwise the first piece naming a time unit that
        /// string_date_to_timespan can read wins. If none parses, the ended-item phrase gives zero
        /// and anything else gives MaxValue, so callers must tell "unknown" (MaxValue) from "over"
        /// (zero).
        /// </summary>
        public System.TimeSpan current_time_left
        {
            get{
                if (is_bid_ended) return new TimeSpan(0);

                System.TimeSpan ret;
                char[] delim={'>','<','&',';',')'};
                string[] split=source.Split(delim);
                for (int i=0; i<split.Length;i++)
                {
                    if ((split[i].IndexOf("days")!=-1) || (split[i].IndexOf("mins")!=-1) || (split[i].IndexOf("hours")!=-1) || (split[i].IndexOf("secs")!=-1))
                    {
                        ret=string_date_to_timespan(split[i]);
                        if (!ret.Equals(System.TimeSpan.MaxValue)) 
                            return ret;
                    }
                }

                if (source.ToLower().IndexOf("item has ended")!=-1) return System.TimeSpan.Zero;
                return System.TimeSpan.MaxValue;
            }
        }

        /// <summary>
        /// Finds the piece with the item title heading, needs a non-empty piece after it, and joins
        /// the pieces up to the closing "/h1". The result is cached in itemName.
        /// </summary>
        public string item_name
        {
            get{
                if (itemName==null)
                {
                    char[] delim={'>','<'};
                    string[] split=source.Split(delim);
                    for (int i=0; i<split.Length;i++)
                    {
                        if ((split[i].IndexOf("h1 class=\"itemTitle\"")!=-1) && (!split[i+1].Equals("")))
                        {
                            itemName="";
                            i=i+1;
                            while (split[i]!="/h1")
                            {
                                itemName=itemName+split[i].Replace("&nbsp;"," ");
                                i++;
                            }
                            return itemName;
                        }
                    }
		
                    return null;
                }
                else return itemName;
            }
            set{itemName=value;}
        }


        /// <summary>
        /// Takes the token after the first one holding "number:", strips tabs and line breaks, and
        /// caches it; null if the marker never appears.
        /// </summary>
        public string item_ID
        {
            get{
                if (itemId==null)
                {
                    char[] delim={' ','<','>'};
                    string[] split=source.Split(delim);
                    for (int i=0; i<split.Length; i++)
                    {
                        if (split[i].IndexOf("number:")!=-1)
                        {
                            itemId=split[i+1];
                            itemId=itemId.Replace("\t","");
                            itemId=itemId.Replace("\r","");
                            itemId=itemId.Replace("\n","");
                            return itemId;
                        }
                    }

                    return null;
                }
                else return itemId;
            }
            set{ itemId=value;}
        }
        /// <summary>
        /// Past the first "Seller:" piece, the first piece holding "userid" marks the name, which
        /// is the piece right after it.
        /// </summary>
        public string sellers_names
        {
            get{
                if (itemSeller==null)
                {
                    char[] delim={'=',';','&','"','>','<'};
                    string[] split=source.Split(delim);
                    for (int i=0; i<split.Length;i++)
                    {
                        if (split[i].IndexOf("Seller:")!=-1)
                        {
                            for (;i<split.Length;i++) 
                                if (split[i].IndexOf("userid")!=-1)
                                {
                                    itemSeller=(split[i+1]);
                                    return itemSeller;
                                }
                        }
                    }

                    return null;
                }
                else return itemSeller;
            }
            set{itemSeller=value;}
        }
        /// <summary>
        /// Uses the piece after the first "userid" anywhere in the page, but only when bids_number
        /// is neither 0 nor -1; otherwise "None".
        /// </summary>
        public string buyer_names
        {
            get{
                char[] delim={'=',';','&','"','>','<'};
                string[] split=source.Split(delim);
                int bids=this.bids_number;
                for (int i=0;i<split.Length;i++)
                    if (split[i].IndexOf("userid")!=-1)
                    {
                        if (bids!=0 && bids!=-1) return split[i+1];
                        return "None";
                    }

                return "None"; 
            }
        }
        /// <summary>
        /// Finds the bid-history link for this item's id; the token after it is the count, or -2
        /// when it reads "Bidders". A token that won't parse moves the search on. With no link, a
        /// "Quantity:" field gives -3 and anything else -1. Calling item_ID here may parse and
        /// cache the id.
        /// </summary>
        public int bids_number
        {
            get{
                char[] delim={'>','<',' '};
                string[] split=source.Split(delim);
                int i=0;
                string id=this.item_ID;
                for (;i<split.Length; i++) 
                    if (split[i].IndexOf("eBayISAPI.dll?ViewBids&amp;item="+id+"\"")!=-1) 
                        try
                        {
                            return (split[i+1]=="Bidders")?-2: int.Parse(split[i+1]);
                        }
                        catch 
                        {
                            continue;
                        }
			
                if (source.IndexOf("Quantity:")!=-1) return -3;

                return -1;
            }
        }

        /// <summary>
        /// True only when the ended-bidding sentence occurs in source.
        /// </summary>
        public bool is_bid_ended
        {
            get{return !(source.IndexOf("Bidding has ended for this item")==-1);}
        }

        /// <summary>
        /// Ended: I_Won if the top bidder matches the configured user, else Finish. Running: during
        /// a bid run, More_Max_amount when the price exceeds MAXAMOUNT, else Bidding. A price of -1
        /// counts as Bidding; with no run it is Monitor.
        /// </summary>
        public Status getStatus() 
        {		
            if (is_bid_ended)
                if (buyer_names.Equals(container.config.user_name))
                    return Status.I_Won;
                else return Status.Finish;
            else
                if (one_blm)
                    if (MAXAMOUNT<current_value_money) return Status.More_Max_amount;
                    else return Status.Bidding;
                else return Status.Monitor;
        }
        #endregion

        #region Methodes
        /// <summary>
        /// Each distinct page moves the bid sequence on one step: the first page arms the confirm
        /// timer and places the bid; the next signs in; then the amount is entered. After
        /// confirmation the next page refreshes the item and closes the window.
        /// </summary>
        private void doc_complete(object sender, AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEvent e)
        {
            if (lastURL!=null && WebBrowser.LocationURL.Equals(lastURL)) return;
            lastURL=WebBrowser.LocationURL;
            nav_complete=true;
            // Marks the item as busy while the browser sequence runs.
            ready=false;

            if(blm && !blm_stop)
            {
                blm=false; 
                // Any earlier timer thread is aborted so only one confirmation can be pending.
                if (confirmThread!=null) confirmThread.Abort();
                confirmThread= new Thread(new ThreadStart(timer));
                confirmThread.Start();
                place_bid();
                place_bid_flag=true;
            }
            else
            {
                if(place_bid_flag && !blm_stop)
                {
                bool logged=signin(this.USER, this.PASS);
                    place_bid_flag=false;
                    insert_amount=true;
                    // When sign-in reports true, the amount waits for the next page; otherwise it
                    // is entered on this same page.
                    if (logged) return;
                }
                if (insert_amount && !blm_stop) 
                {
                    if (bidamount(MAXAMOUNT)) confirm=true;
                    insert_amount=false;
                }
                else
                    if (fin)
                    {
                        // Clearing ready through refreshToList makes the next fetch register the
                        // item again with its new state.
                        refreshToList();
                        browserForm.Close();
                        browserForm=null;
                    }
            }
        }


        /// <summary>
        /// Runs on the timer thread. It acts only if bidamount succeeded and the run was not
        /// stopped; the receipt is saved from the browser page before confirmbid runs.
        /// </summary>
        private void confirmation(object sender, EventArgs e)
        {
            if (confirm && !blm_stop) 
            {
                confirm=false;
                if (container.config.save_receipts) createReceipt();

                confirmbid();
                one_blm=false;
                fin=true;
            }
        }


        /// <summary>
        /// The lock serialises fetches for this item; it is reentrant, so the recursive calls below
        /// run inside the same lock.
        /// </summary>
        private void makesource()
        {
            lock(this)
            {
                try
                {
                    HttpWebRequest req=(HttpWebRequest)WebRequest.Create(URL);
                    HttpWebResponse response=(HttpWebResponse)req.GetResponse();
                    StreamReader sr =new StreamReader(response.GetResponseStream());
                    source=sr.ReadToEnd();
                    // Closing hands the connection back; the open ones would stall every later fetch.
                    response.Close();
                    // Checks and registration happen only while ready is false; later refreshes
                    // just replace source.
                    if (!this.ready) 
                    {
                        ready=true;
                        // The container is told about the invalid page, and ready is set back to
                        // false.
                        if (mySource.IndexOf("<HTML><HEAD><TITLE>Invalid Item")==0) 
                        {
                            container.invalid_page(this);
                            ready=false;
                            return;
                        }
                        // Switches URL to a container table key that contains the item id (the
                        // last match wins) and fetches again.
                        if (mySource.IndexOf("<HTML><HEAD><TITLE>Invalid syntax")==0) 
                        {
                            IDictionaryEnumerator i=container.urltable.GetEnumerator();
                            while (i.MoveNext())
                            {
                                if (i.Key.ToString().IndexOf(item_ID)!=-1) URL=i.Key.ToString();
                            }
                            makesource();
                            return;
                        }
                        // On a connection error page the container rechecks its online state.
                        if (mySource.IndexOf("<HTML><HEAD><TITLE>Cannot find server")==0 || mySource.IndexOf("<HTML><HEAD><TITLE>No page to display")==0) 
                        {
                            // A page that fails the checks leaves ready false, so a waiting
                            // constructor arms no bid on it.
                            container.isOnline();
                            ready=false;
                            return;
                        }

                        // No price found: with no item id either, the worker threads are stopped
                        // and the fetch gives up; otherwise it fetches again until a price
                        // appears.
                        if (current_value_money==-1) 
                        {
                            if (item_ID==null) 
                            {
                                this.kill();
                                ready=false;
                                return;
                            }
                            makesource();
                            return;
                        }

                        // Only a page that passed every check reaches this registration.
                        container.add_item_to_Monitor_list(this,blm,MAXAMOUNT);
                    }
                }
                catch (Exception e) 
                {

                }
                finally
                {
                    // Set on every way out, failed fetches and rejected pages too.
                    refreshdone=true;
                }
            }
        }


        /// <summary>
        /// refreshdone is cleared before the thread starts, so pollers wait for this fetch and not
        /// an earlier one; the call returns at once.
        /// </summary>
        public void refresh()
        {
            refreshdone=false;
            Thread t=new Thread(new ThreadStart(makesource));
            t.Start();
        }

        /// <summary>
        /// With ready false, the new fetch checks the page and registers the item again.
        /// </summary>
        public void refreshToList()
        {
            ready=false;
            refresh();
        }


        /// <summary>
        /// The maximum is updated even when a run is active, so a running bid uses the new
        /// MAXAMOUNT. Otherwise a fresh browser window replaces any old one and gets the
        /// doc_complete handler, and clearing blm_stop enables the steps.
        /// </summary>
        public void bid_last_min(double maxamount) 
        {
            change_max_amount(maxamount);
            if (one_blm) return;
            if (browserForm!=null) browserForm.Dispose();
            browserForm=new itembrowser();
            browserForm.Activate();
            
            this.WebBrowser=browserForm.WebBrowser;
            this.WebBrowser.DocumentComplete+=new AxSHDocVw.DWebBrowserEvents2_DocumentCompleteEventHandler(doc_complete);
            blm=true; one_blm=true;
            blm_stop=false;
            bidThread=new Thread(new ThreadStart(bid_last_min1));
            bidThread.Start();
        }

        /// <summary>
        /// Loads the item's first URL in the browser; the page that completes drives doc_complete.
        /// </summary>
        private void bid_last_min0()
        {
            object ignored= 0;
            object dummy1 = string.Empty;
            object dummy2 = string.Empty;
            object dummy5 = string.Empty;

            // The boxed zero and empty strings fill the by-ref optional arguments the browser's
            // Navigate requires.
            WebBrowser.Navigate(originalURL, ref ignored,  ref dummy1, ref dummy2, ref dummy5);
        }

        /// <summary>
        /// t is backcounter minus STARTBID seconds. With 30 min left, STARTBID 10 and interval 5, t
        /// is 29.83 min, above 15, so it sleeps 5 min; with 8 min left it sleeps the whole 7 min 50
        /// s. It then continues unless stopped.
        /// </summary>
        private void bid_last_min2()
        {
            TimeSpan t=new TimeSpan(backcounter.Subtract(System.TimeSpan.FromSeconds(STARTBID)).Ticks);
            if (t.TotalMinutes>REFRESH_INTERVAL_MIN+STARTBID) Thread.Sleep(new TimeSpan(0,(int)REFRESH_INTERVAL_MIN,0));
            else
                if (t.TotalMinutes>0) Thread.Sleep(t);
            
            if (!blm_stop) bid_last_min1();
        }


        /// <summary>
        /// Sleeps until PLACEBID seconds before backcounter runs out; with 45 s left and PLACEBID 5
        /// it waits 40 s, then raises the event on this thread.
        /// </summary>
        private void timer() 
        {
            TimeSpan t=new TimeSpan(backcounter.Subtract(System.TimeSpan.FromSeconds(PLACEBID)).Ticks);
            Thread.Sleep(t);
            if (confirmation_event!=null) confirmation_event(this, null);
        }

        /// <summary>
        /// Aborts both worker threads but leaves the flags and the browser form as they are.
        /// </summary>
        public void kill()
        {
            if (bidThread!=null) bidThread.Abort();
            if (confirmThread!=null) confirmThread.Abort();
        }

        /// <summary>
        /// Resets every run flag, marks the item ready, aborts both threads and drops the browser
        /// form reference.
        /// </summary>
        public void bid_last_min_stop() 
        {
            ready=true; 
            blm_stop=true;
            blm=false; one_blm=false; 
            if(bidThread!=null) {bidThread.Abort(); bidThread=null;}
            if(confirmThread!=null) {confirmThread.Abort(); confirmThread=null;}
            browserForm=null;
        }

        /// <summary>
        /// For example "(Enter US $5.50 or more)" splits into words; "Enter" and "US" give -1, and
        /// "$5.50" gives 5.5, the first value returned.
        /// </summary>
        private double minimum_to_bid() 
        {
            char[] delim={'(',')'};
            string[] split=source.Split(delim);
            for (int i=0; i<split.Length; i++)
                if (split[i].IndexOf("or more")!=-1)
                {
                    char[] delim2={' ','&',';'};
                    string[] split2=split[i].Split(delim2);
                    for (int j=0; j<split2.Length; j++) 
                    {
                        double ret=string_money_to_double(split2[j]);
                        if (ret!=-1) return ret;
                    }
                }

            return -1;
        }

        public void change_max_amount(double new_max_amount) 
        {
            MAXAMOUNT=new_max_amount;
        }

        /// <summary>
        /// The file name comes from the itemId field, not the item_ID property.
        /// </summary>
        private void createReceipt()
        {
            // The receipt path must stay inside rec/ under the current directory, or nothing is
            // written. The directory must already exist.
            string receiptDir=Path.GetFullPath("rec")+Path.DirectorySeparatorChar;
            string receiptPath=Path.GetFullPath(Path.Combine(receiptDir, itemId+".html"));
            if (!receiptPath.StartsWith(receiptDir, StringComparison.OrdinalIgnoreCase)) return;
            System.IO.StreamWriter sw=new StreamWriter(receiptPath);
            // Saves the browser's current page, not the last fetched source.
            MSHTML.HTMLDocument doc=(MSHTML.HTMLDocument)WebBrowser.Document;
            sw.Write(doc.documentElement.outerHTML);
            sw.Close();
        }

        /// <summary>
        /// A value with spaces keeps only its second word, then a leading "$" is dropped. "US
        /// $1,234.56" becomes "1,234.56" and parses to 1234.56 under a culture that uses commas for
        /// thousands. Any failure, an empty string included, gives -1.
        /// </summary>
        private double string_money_to_double(string money)
        {
            try
            {
                char[] delim={' '};
                string[] split=money.Split(delim);
                if (split.Length>1) money=split[1];
                if (money[0].Equals('$')) money=money.Substring(1);
                return double.Parse(money);
            }
            
            catch(Exception ex) 
            {
                return -1;
            }

            
        }

        /// <summary>
        /// Walks the words from the end, and each unit word reads the number before it, so "1 day 4
        /// hours 12 mins" gives 1.04:12:00. An unknown word gives MaxValue, and empty words from
        /// double spaces are skipped.
        /// </summary>
        private TimeSpan string_date_to_timespan(string time)
        {
            try
            {
                char[] delim={' '};
                string[] split=time.Split(delim);
                int days=0, hours=0, mins=0, secs=0;
                for (int i=split.Length-1;i>=0; i--) 
                {
                    switch(split[i])
                    {
                        case "days":
                            i=i-1;
                            days=int.Parse(split[i]);
                            continue;
                        case "day":
                            i=i-1;
                            days=int.Parse(split[i]);
                            continue;
                        case "hours":
                            i=i-1;
                            hours=int.Parse(split[i]);
                            continue;
                        case "hour":
                            i=i-1;
                            hours=int.Parse(split[i]);
                            continue;
                        case "mins":
                            i=i-1;
                            mins=int.Parse(split[i]);
                            continue;
                        case "min":
                            i=i-1;
                            mins=int.Parse(split[i]);
                            continue;
                        case "secs":
                            i=i-1;
                            secs=int.Parse(split[i]);
                            continue;
                        case "sec":
                            i=i-1;
                            secs=int.Parse(split[i]);
                            continue;
                        case "":
                            continue;
                        default:
                            return System.TimeSpan.MaxValue; 
                    }
                }
                
                return new System.TimeSpan(days, hours, mins, secs);
            }
            catch
            {
                // A failed parse or a unit with no number before it lands here; the ended-item
                // phrase then gives zero, and anything else MaxValue.
                if (source.ToLower().IndexOf("item has ended")!=-1) return System.TimeSpan.Zero;
                return System.TimeSpan.MaxValue;
            }
        }

        #endregion
    }

}
