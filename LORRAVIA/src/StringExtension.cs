/*
 * String helpers that swap one trailing space for an underscore or drop one leading space; null or
 * empty input gives an empty string.
 */
using System;

namespace LORRAVIA
{
    public static class StringExtension
    {
        public static string ReplaceTrailingSpaceWithUnderscore(this String str)
        {
            if(string.IsNullOrEmpty(str) || str.Length == 0) {
                return string.Empty;
            }

            if (str[str.Length - 1] != ' ')
            {
                return string.Copy(str);
            }

            // Only the last character is replaced, so "ab  " becomes "ab _".
            return str.Substring(0, str.Length - 1) + "_";
        }

        public static string RemovePrecedingSpace(this String str)
        {
            // Null or empty input gives an empty string. Only one leading space is removed.
            if (string.IsNullOrEmpty(str)) {
                return string.Empty;
            }

            if (!str.StartsWith(" "))
            {
                return string.Copy(str);
            }

            return str.Substring(1);
        }
    }
}
