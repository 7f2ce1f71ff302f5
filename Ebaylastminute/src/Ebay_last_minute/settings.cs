/*
 * Builds a settings dialog that edits the main menu's Config. The constructor fills one editor per
 * setting from that config and lays the editors out beside their captions. OK runs save(), which
 * parses the four time fields before changing anything. It then copies every field back into the
 * config, saves it, calls the menu's set_refresh_rate and closes the form. A non-number in any
 * time field shows a message, and the config and form stay as they were.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Ebay_last_minute
{
    /// <summary>
    /// Edits the configuration; OK saves it to blscfg.gen.
    /// </summary>
    public class settings : Form
    {
        private Mainmenu menu;
        /// <summary>
        /// The four number fields hold minutes or seconds as text; they are turned back into
        /// doubles only when OK is pressed.
        /// </summary>
        private TextBox user=new TextBox(), pass=new TextBox(), home=new TextBox(), refresh=new TextBox(), bid_refresh=new TextBox(), start=new TextBox(), confirm=new TextBox();
        private CheckBox receipts=new CheckBox(), to_db=new CheckBox();

        public settings(Mainmenu menu)
        {
            this.menu=menu;
            Config c=menu.config;
            Text="Settings ("+c.days_left+" days left of the trial)";
            pass.PasswordChar='*';
            user.Text=c.user_name; pass.Text=c.password; home.Text=c.home_page; refresh.Text=c.refresh_rate.ToString();
            bid_refresh.Text=c.bid_refresh_rate.ToString(); start.Text=c.start_bid.ToString(); confirm.Text=c.confirm_bid.ToString();
            receipts.Checked=c.save_receipts; to_db.Checked=c.save_to_DB;
            TableLayoutPanel t=new TableLayoutPanel();
            t.Dock=DockStyle.Fill; t.ColumnCount=2;
            // names and fields are paired by index, so a new setting needs an entry at the same
            // position in both arrays. With two columns the panel fills each row with the caption
            // first and then its editor.
            string[] names={"User name", "Password", "Home page", "List refresh (minutes)", "Bid refresh (minutes)", "Start bid (seconds before the end)", "Confirm bid (seconds before the end)", "Save receipts", "Save to DB"};
            Control[] fields={user, pass, home, refresh, bid_refresh, start, confirm, receipts, to_db};
            for (int i=0; i<names.Length; i++)
            {
                t.Controls.Add(new Label {Text=names[i], AutoSize=true});
                fields[i].Width=200;
                t.Controls.Add(fields[i]);
            }
            Button ok=new Button {Text="OK"};
            ok.Click+=delegate { save(); };
            // The button goes into the next free cell, which is the caption column of a new row.
            t.Controls.Add(ok);
            Controls.Add(t);
            ClientSize=new Size(460, 300);
        }

        private void save()
        {
            Config c=menu.config;
            try
            {
                // All four values are parsed into locals before any config value is set. A
                // FormatException from any of them therefore leaves every config value unchanged.
                double r=double.Parse(refresh.Text), br=double.Parse(bid_refresh.Text), sb=double.Parse(start.Text), cb=double.Parse(confirm.Text);
                c.refresh_rate=r; c.bid_refresh_rate=br; c.start_bid=sb; c.confirm_bid=cb;
            }
            catch (FormatException) { MessageBox.Show(this, "Enter numbers for the times."); return; }
            c.user_name=user.Text; c.password=pass.Text; c.home_page=home.Text;
            c.save_receipts=receipts.Checked; c.save_to_DB=to_db.Checked;
            // The config is saved and set_refresh_rate is called only after all the new values are
            // in the config.
            c.save();
            menu.set_refresh_rate();
            Close();
        }
    }
}
