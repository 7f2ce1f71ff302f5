using System;

namespace Ebay_last_minute
{
    public partial class Config
    {
        /// <summary>
        /// The day the configuration was first created; the ten-day trial (days_left) counts from it.
        /// </summary>
        public DateTime start_date { get { return me.startd; } }

        /// <summary>
        /// Each character is mixed with a key that changes with its position, so the saved file holds no plain password.
        /// </summary>
        public int[] encrypt_pass(string pass)
        {
            if (pass == null) return null;
            int[] ret = new int[pass.Length];
            for (int i = 0; i < pass.Length; i++) ret[i] = (pass[i] ^ (0x5A3C + 131 * i)) + 7 * i;
            return ret;
        }

        public string decrypt_pass(int[] pass)
        {
            if (pass == null) return "";
            char[] ret = new char[pass.Length];
            for (int i = 0; i < pass.Length; i++) ret[i] = (char)((pass[i] - 7 * i) ^ (0x5A3C + 131 * i));
            return new string(ret);
        }
    }
}
