using System;
using System.Globalization;
using System.Windows.Forms;

namespace Ebay_last_minute
{
    public partial class EbayBidderThread
    {
        /// <summary>
        /// Runs on bidThread: fetches the item page again and sets backcounter to its time left. Until STARTBID seconds before
        /// the close it waits in bid_last_min2; then the browser opens the item page and doc_complete takes the bid on.
        /// With PLACEBID seconds or less left there is no time for the confirmation, so nothing is started.
        /// </summary>
        private void bid_last_min1()
        {
            makesource();
            backcounter=current_time_left;
            if (blm_stop || backcounter.TotalSeconds<=PLACEBID) return;
            if (backcounter.TotalSeconds>STARTBID) bid_last_min2();
            else WebBrowser.BeginInvoke(new MethodInvoker(bid_last_min0));
        }

        // The first input of that name on the browser's page, or null.
        private MSHTML.IHTMLElement page_element(string name)
        {
            MSHTML.HTMLDocument doc=(MSHTML.HTMLDocument)WebBrowser.Document;
            if (doc==null) return null;
            return doc.getElementsByName(name).item(0) as MSHTML.IHTMLElement;
        }

        /// <summary>
        /// The item page is in the browser: its Place Bid button leads to the sign-in page, or to the bid page when
        /// already signed in.
        /// </summary>
        private void place_bid()
        {
            MSHTML.IHTMLElement place=page_element("place");
            if (place!=null) place.click();
        }

        /// <summary>
        /// Fills and sends the sign-in form when the page holds one; false when it holds none.
        /// </summary>
        private bool signin(string user, string pass)
        {
            MSHTML.IHTMLInputElement id=page_element("userid") as MSHTML.IHTMLInputElement;
            MSHTML.IHTMLInputElement password=page_element("pass") as MSHTML.IHTMLInputElement;
            if (id==null || password==null) return false;
            id.value=user;
            password.value=pass;
            id.form.submit();
            return true;
        }

        /// <summary>
        /// Enters the maximum on the bid page and sends it for review. False when the page has no bid form or the
        /// maximum is below the minimum bid of the item page.
        /// </summary>
        private bool bidamount(double amount)
        {
            MSHTML.IHTMLInputElement maxbid=page_element("maxbid") as MSHTML.IHTMLInputElement;
            if (maxbid==null || amount<minimum_to_bid()) return false;
            maxbid.value=amount.ToString("0.00", CultureInfo.InvariantCulture);
            maxbid.form.submit();
            return true;
        }

        /// <summary>
        /// Called from the timer thread: presses Confirm Bid on the review page, on the browser's thread. fin is set
        /// first, so the page that follows closes the bid.
        /// </summary>
        private void confirmbid()
        {
            fin=true;
            WebBrowser.Invoke(new MethodInvoker(delegate
            {
                MSHTML.IHTMLElement confirm_button=page_element("confirm");
                if (confirm_button!=null) confirm_button.click();
            }));
        }
    }
}
