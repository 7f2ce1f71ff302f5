/*
 * Holds the application's settings and saves or restores them with BinaryFormatter in a file in
 * the working directory. Every public property reads and writes through the me reference rather
 * than this object's own fields. Once load swaps me for the deserialized instance, all later
 * reads, writes and saves act on the loaded copy. The password is kept only in encrypted form in
 * pass and is converted on each get and set. A fresh instance has null credentials and a start
 * date of today until load runs.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

namespace Ebay_last_minute
{
    [Serializable]
    public partial class Config
    {
        /// <summary>
        /// Target of every property; starts as this and is replaced only by load.
        /// </summary>
        private Config me;
        public Config() { UserName = null; pass = null; me = this; startd = DateTime.Today; }
        private String UserName;
        private int[] pass;
        private string homePage;
        private double refreshRate;
        private double bidRefreshRate;
        private double startBid;
        private double confirmBid;
        private DateTime startd;
        private bool genReceipts;
        private bool saveToDB;
        public string user_name { get { return me.UserName; } set { me.UserName = value; } }

        public int days_left {
            get {
                // Counts down from 10 by days since start_date; e.g. a start date three days
                // before today gives 10 - 3 = 7, and the value goes negative once more than ten
                // days pass. The cast truncates toward zero.
                TimeSpan time_left = DateTime.Today.Subtract(me.start_date);
                return (int)(10 - time_left.TotalDays);
            }
        }

        public string password { 
            get { return decrypt_pass(me.pass); }
            set { me.pass = encrypt_pass(value); }
        }

        public string home_page {
            // Null and empty both yield "About:blank"; any other value is returned unchanged.
            get { if (me.homePage == "" || me.homePage == null) return "About:blank"; else return me.homePage; }
            set { me.homePage = value; }
        }

        public double refresh_rate { get { return me.refreshRate; } set { me.refreshRate = value; } }
        public double bid_refresh_rate { get { return me.bidRefreshRate; } set { me.bidRefreshRate = value; } }
        public double start_bid { get { return me.startBid; } set { me.startBid = value; } }
        public double confirm_bid { get { return me.confirmBid; } set { me.confirmBid = value; } }
        public bool save_receipts{ get { return me.genReceipts; } set { me.genReceipts = value; } }
        public bool save_to_DB { get { return me.saveToDB; } set { me.saveToDB = value; } }
        public void save()
        {
            // A relative path puts the file in the current working directory, and Create
            // overwrites any existing file.
            FileStream file = new FileStream(@"blscfg.gen", FileMode.Create, FileAccess.Write);
            try
            {
                BinaryFormatter f = new BinaryFormatter();
                f.Serialize(file, me);
            }
            finally
            {
                // Closing in finally releases the file even when serialization throws.
                file.Close();
            }
        }

        public void load()
        {
            // Open throws if the file does not exist, leaving me untouched.
            FileStream file = new FileStream(@"blscfg.gen", FileMode.Open, FileAccess.Read);
            try
            {
                BinaryFormatter f = new BinaryFormatter();
                f.Binder = new ConfigBinder();
                Config conf = (Config)f.Deserialize(file);
                // Only the indirection changes, so other references to this Config stay valid and
                // now see the loaded values.
                me = conf;
            }
            finally
            {
                file.Close();
            }
        }

        private sealed class ConfigBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // The assembly name is ignored and the type is matched by full name alone; any
                // other name throws, and the exception propagates out of load.
                if (typeName == typeof(Config).FullName)
                    return typeof(Config);
                throw new SerializationException("Unexpected type in configuration file: " + typeName);
            }
        }
    }
}
