// Stand-in for the eBay auction web site (console entry point): starts the site on 127.0.0.1 at the given port and reads commands.
using System;
using System.Globalization;
using System.Linq;

namespace EbaySite
{
	static class Program
	{
		const string Help = "Commands: user NAME PASSWORD | item SECONDS PRICE SELLER TITLE | bid ITEM USER MAXIMUM | list | quit";

		/// <summary>EbaySite PORT [command ...]: each further argument is run as a command, then commands are read from the console.</summary>
		static void Main(string[] args)
		{
			Site site = new Site(args.Length > 0 ? int.Parse(args[0]) : 8090);
			site.Start();
			Console.WriteLine("Site on http://127.0.0.1:" + site.Port + "/  " + Help);
			foreach (string a in args.Skip(1)) Run(site, a);
			string line;
			while ((line = Console.ReadLine()) != null && line.Trim() != "quit") Run(site, line);
			// Without a console (input at its end) the site serves on until the process is stopped.
			if (line == null) System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
			site.Stop();
		}

		static void Run(Site site, string line)
		{
			string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			try
			{
				switch (w.Length > 0 ? w[0] : "")
				{
					case "user": site.AddUser(w[1], w[2]); Console.WriteLine("user " + w[1]); break;
					case "item":
						Auction a = site.AddAuction(double.Parse(w[1], CultureInfo.InvariantCulture), decimal.Parse(w[2], CultureInfo.InvariantCulture), w[3], string.Join(" ", w.Skip(4)));
						Console.WriteLine(site.ItemUrl(a.Id)); break;
					case "bid": Console.WriteLine(site.Bid(w[1], w[2], decimal.Parse(w[3], CultureInfo.InvariantCulture)) ?? "bid taken"); break;
					case "list":
						foreach (Auction x in site.All())
							Console.WriteLine(x.Id + " US $" + x.Price.ToString("0.00", CultureInfo.InvariantCulture) + " " + x.Bids + " bids, high bidder " +
								(x.HighBidder ?? "none") + (x.Ended ? ", ended" : ", ends " + x.End.ToString("T")) + ": " + x.Title);
						break;
					case "": break;
					default: Console.WriteLine(Help); break;
				}
			}
			catch (Exception e) { Console.WriteLine(e.Message + "  " + Help); }
		}
	}
}
