// Stand-in for the eBay auction web site, which can't be had here: auctions kept in memory, item pages, sign-in, bid and confirm steps served on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

namespace EbaySite
{
	public class Auction
	{
		public string Id, Title, Seller, HighBidder;
		public decimal Price, MaxBid;
		public int Bids;
		public DateTime End;
		public bool Ended { get { return DateTime.Now >= End; } }
		public decimal Minimum { get { return Bids == 0 ? Price : Price + Site.Increment; } }
	}

	/// <summary>
	/// Pages are rendered from the auctions' state. Item pages: /ws/eBayISAPI.dll?ViewItem&amp;item=ID; the bid steps are
	/// ?MakeBid (sign-in first when the session cookie is missing), ?SignIn, ?ReviewBid and ?AcceptBid.
	/// </summary>
	public class Site
	{
		/// <summary>
		/// The bid increment here is a fixed US $0.50 at every price, unlike eBay, where the
		/// increment grows in steps with the current price; both Minimum and the proxy price in Bid
		/// use this one value.
		/// </summary>
		public const decimal Increment = 0.50m;
		static readonly CultureInfo inv = CultureInfo.InvariantCulture;
		readonly HttpListener listener = new HttpListener();
		readonly Dictionary<string, Auction> auctions = new Dictionary<string, Auction>();
		readonly Dictionary<string, string> users = new Dictionary<string, string>();
		/// <summary>
		/// Sessions map a cookie token to a user id and stay for as long as the process runs:
		/// nothing here signs a user out or lets a session expire, unlike eBay's sign-in.
		/// </summary>
		readonly Dictionary<string, string> sessions = new Dictionary<string, string>();
		int nextId = 110000001;

		public int Port { get; }
		public Site(int port) { Port = port; listener.Prefixes.Add("http://127.0.0.1:" + port + "/"); }
		public string ItemUrl(string id) { return "http://127.0.0.1:" + Port + "/ws/eBayISAPI.dll?ViewItem&item=" + id; }

		public void Start()
		{
			listener.Start();
			new Thread(() => { while (listener.IsListening) { try { Serve(listener.GetContext()); } catch (Exception) {} } }) { IsBackground = true }.Start();
		}
		public void Stop() { listener.Close(); }

		public void AddUser(string name, string password) { lock (this) users[name] = password; }

		public Auction AddAuction(double seconds, decimal price, string seller, string title)
		{
			lock (this)
			{
				Auction a = new Auction { Id = (nextId++).ToString(), Title = title, Seller = seller, Price = price, End = DateTime.Now.AddSeconds(seconds) };
				auctions[a.Id] = a;
				return a;
			}
		}

		public Auction Get(string id) { lock (this) return auctions.TryGetValue(id ?? "", out Auction a) ? a : null; }
		public IEnumerable<Auction> All() { lock (this) return auctions.Values.ToList(); }

		/// <summary>Proxy bidding: the high bidder pays one increment over the next highest maximum. Null when taken, else why not.</summary>
		public string Bid(string id, string user, decimal max)
		{
			lock (this)
			{
				Auction a = Get(id);
				if (a == null) return "No such item.";
				if (a.Ended) return "Bidding has ended for this item.";
				// The seller can bid on their own item here, because nothing checks for it; eBay
				// refuses a bid from the seller of the listing.
				if (user == a.HighBidder) { a.MaxBid = Math.Max(a.MaxBid, max); return null; }
				if (max < a.Minimum) return "Your bid must be at least US $" + a.Minimum.ToString("0.00", inv) + ".";
				if (a.Bids == 0) { a.HighBidder = user; a.MaxBid = max; }
				else if (max > a.MaxBid) { a.Price = Math.Min(max, a.MaxBid + Increment); a.HighBidder = user; a.MaxBid = max; }
				else a.Price = Math.Min(a.MaxBid, max + Increment);
				a.Bids++;
				return null;
			}
		}

		void Serve(HttpListenerContext c)
		{
			HttpListenerRequest req = c.Request;
			Dictionary<string, string> f = Fields(req);
			string cmd = req.Url.Query.TrimStart('?').Split('&')[0];
			string user = null;
			Cookie session = req.Cookies["session"];
			if (session != null) lock (this) sessions.TryGetValue(session.Value, out user);
			Auction a = Get(f.ContainsKey("item") ? f["item"] : null);
			string page;
			if (req.Url.AbsolutePath == "/") page = Index();
			else if (req.Url.AbsolutePath != "/ws/eBayISAPI.dll") { c.Response.StatusCode = 404; page = Page("Not found", "<p>Not found</p>"); }
			else if (a == null) page = "<HTML><HEAD><TITLE>Invalid Item</TITLE></HEAD><BODY>The item you requested is invalid, no longer in our database, or has been removed.</BODY></HTML>";
			else if (cmd == "ViewItem") page = ItemPage(a);
			else if (cmd == "SignIn")
			{
				string pass;
				lock (this) users.TryGetValue(f.ContainsKey("userid") ? f["userid"] : "", out pass);
				if (pass == null || pass != (f.ContainsKey("pass") ? f["pass"] : null)) page = SignInPage(a, "The user ID or password is not correct.");
				else
				{
					string token = Guid.NewGuid().ToString("N");
					lock (this) sessions[token] = f["userid"];
					c.Response.AppendCookie(new Cookie("session", token, "/"));
					c.Response.Redirect("/ws/eBayISAPI.dll?MakeBid&item=" + a.Id);
					c.Response.StatusCode = 303;
					page = Page("Signed in", "<p>Signed in</p>");
				}
			}
			else if (user == null && (cmd == "MakeBid" || cmd == "ReviewBid" || cmd == "AcceptBid")) page = SignInPage(a, null);
			else if (cmd == "MakeBid") page = BidPage(a, null);
			else if (cmd == "ReviewBid" || cmd == "AcceptBid")
			{
				decimal max;
				if (!decimal.TryParse(f.ContainsKey("maxbid") ? f["maxbid"] : "", NumberStyles.Number, inv, out max)) page = BidPage(a, "Enter a valid amount.");
				else if (a.Ended) page = ItemPage(a);
				else if (max < a.Minimum && user != a.HighBidder) page = BidPage(a, "Your bid must be at least US $" + a.Minimum.ToString("0.00", inv) + ".");
				else if (cmd == "ReviewBid") page = ReviewPage(a, max);
				else
				{
					string refused = Bid(a.Id, user, max);
					page = refused != null ? BidPage(a, refused) : Page("Bid Confirmation", "<h2>Bid confirmation</h2><p>" + (a.HighBidder == user
						? "You are the current high bidder" : "You have been outbid by another bidder") + " on item " + a.Id +
						". Current bid: US $" + a.Price.ToString("0.00", inv) + "</p><p><a href=\"" + ItemPath(a) + "\">Back to item</a></p>");
				}
			}
			else { c.Response.StatusCode = 404; page = Page("Not found", "<p>Not found</p>"); }
			byte[] body = Encoding.UTF8.GetBytes(page);
			c.Response.KeepAlive = false;
			c.Response.ContentType = "text/html; charset=utf-8";
			c.Response.ContentLength64 = body.Length;
			c.Response.OutputStream.Write(body, 0, body.Length);
			c.Response.Close();
		}

		static Dictionary<string, string> Fields(HttpListenerRequest req)
		{
			string data = req.Url.Query.TrimStart('?');
			if (req.HttpMethod == "POST") using (StreamReader r = new StreamReader(req.InputStream)) data += "&" + r.ReadToEnd();
			Dictionary<string, string> f = new Dictionary<string, string>();
			foreach (string pair in data.Split('&'))
			{
				int eq = pair.IndexOf('=');
				if (eq > 0) f[WebUtility.UrlDecode(pair.Substring(0, eq))] = WebUtility.UrlDecode(pair.Substring(eq + 1));
			}
			return f;
		}

		static string Page(string title, string body)
		{
			return "<html><head><title>" + title + "</title></head><body>\n" + body + "\n</body></html>";
		}

		static string ItemPath(Auction a) { return "/ws/eBayISAPI.dll?ViewItem&amp;item=" + a.Id; }
		static string UserLink(string user) { return "<a href=\"/ws/eBayISAPI.dll?ViewFeedback&amp;userid=" + user + "\">" + user + "</a>"; }
		static string Text(string s) { return s.Replace("<", "").Replace(">", ""); }

		string Index()
		{
			return Page("Auctions", "<h2>Auctions</h2><ul>" + string.Concat(All().Select(a =>
				"<li><a href=\"" + ItemPath(a) + "\">" + a.Id + " " + Text(a.Title) + "</a></li>")) + "</ul>");
		}

		// Time left always names the four units, so the program's parser reads it.
		static string TimeLeft(Auction a)
		{
			TimeSpan t = a.End - DateTime.Now;
			return t.Days + " days " + t.Hours + " hours " + t.Minutes + " mins " + t.Seconds + " secs";
		}

		string ItemPage(Auction a)
		{
			lock (this)
			{
				StringBuilder b = new StringBuilder();
				b.Append("<h1 class=\"itemTitle\">").Append(Text(a.Title)).Append("</h1>\n");
				// Every amount is in US dollars with two decimals in the invariant culture, while
				// eBay also lists items in other currencies.
				b.Append("<table>\n<tr><td>Current bid:</td><td><b>US $").Append(a.Price.ToString("0.00", inv)).Append("</b></td></tr>\n");
				if (a.Ended) b.Append("<tr><td colspan=\"2\"><b>Bidding has ended for this item</b></td></tr>\n");
				else b.Append("<tr><td>Time left:</td><td><b>").Append(TimeLeft(a)).Append("</b></td></tr>\n");
				// On eBay, the bid history link and the feedback links of UserLink open their own
				// pages. Here the history link gets the 404 page, because Serve handles no
				// ViewBids command. A feedback link gets the invalid item page, because it carries
				// no item field.
				b.Append("<tr><td>History:</td><td><a href=\"/ws/eBayISAPI.dll?ViewBids&amp;item=").Append(a.Id).Append("\">").Append(a.Bids).Append(" bids</a></td></tr>\n");
				if (a.Bids > 0) b.Append("<tr><td>").Append(a.Ended ? "Winning bidder:" : "High bidder:").Append("</td><td>").Append(UserLink(a.HighBidder)).Append("</td></tr>\n");
				b.Append("<tr><td>Item number: ").Append(a.Id).Append("</td></tr>\n");
				b.Append("<tr><td>Seller: ").Append(UserLink(a.Seller)).Append("</td></tr>\n</table>\n");
				if (!a.Ended)
					b.Append("<form name=\"PlaceBid\" method=\"post\" action=\"/ws/eBayISAPI.dll?MakeBid\">\n<input type=\"hidden\" name=\"item\" value=\"")
					 .Append(a.Id).Append("\">\n<input type=\"submit\" name=\"place\" value=\"Place Bid\"> (Enter US $").Append(a.Minimum.ToString("0.00", inv)).Append(" or more)\n</form>\n");
				return Page(Text(a.Title) + " - Item " + a.Id, b.ToString());
			}
		}

		static string SignInPage(Auction a, string error)
		{
			return Page("Sign In", "<h2>Sign in</h2>" + (error == null ? "" : "<p><b>" + error + "</b></p>") +
				"\n<form name=\"SignInForm\" method=\"post\" action=\"/ws/eBayISAPI.dll?SignIn\">\n<input type=\"hidden\" name=\"item\" value=\"" + a.Id +
				"\">\nUser ID: <input type=\"text\" name=\"userid\">\nPassword: <input type=\"password\" name=\"pass\">\n<input type=\"submit\" name=\"signin\" value=\"Sign In\">\n</form>");
		}

		static string BidPage(Auction a, string error)
		{
			return Page("Place a Bid", "<h2>Place a bid on " + Text(a.Title) + "</h2>" + (error == null ? "" : "<p><b>" + error + "</b></p>") +
				"\n<p>Current bid: US $" + a.Price.ToString("0.00", inv) + "</p>\n<form name=\"BidForm\" method=\"post\" action=\"/ws/eBayISAPI.dll?ReviewBid\">\n" +
				"<input type=\"hidden\" name=\"item\" value=\"" + a.Id + "\">\nYour maximum bid: US $<input type=\"text\" name=\"maxbid\"> (Enter US $" +
				a.Minimum.ToString("0.00", inv) + " or more)\n<input type=\"submit\" name=\"review\" value=\"Review Bid\">\n</form>");
		}

		static string ReviewPage(Auction a, decimal max)
		{
			string m = max.ToString("0.00", inv);
			return Page("Review and Confirm Bid", "<h2>Review and confirm your bid</h2>\n<p>Item: " + Text(a.Title) + "</p>\n<p>Your maximum bid: US $" + m +
				"</p>\n<form name=\"ConfirmBid\" method=\"post\" action=\"/ws/eBayISAPI.dll?AcceptBid\">\n<input type=\"hidden\" name=\"item\" value=\"" + a.Id +
				"\">\n<input type=\"hidden\" name=\"maxbid\" value=\"" + m + "\">\n<input type=\"submit\" name=\"confirm\" value=\"Confirm Bid\">\n</form>");
		}
	}
}
