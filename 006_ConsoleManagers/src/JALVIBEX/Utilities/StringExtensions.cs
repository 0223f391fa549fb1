using System;
using System.Globalization;

namespace JALVIBEX
{
    public static class StringExtensions
    {
        /// <summary>
        /// Each unit is 1024 of the one before.
        /// </summary>
        public enum SizeUnits
        {
            Byte,
            KB,
            MB,
            GB,
            TB
        }

        /// <summary>
        /// The byte count in the given unit with two decimals, e.g. 3145728 in MB gives "3.00 MB".
        /// </summary>
        public static string ToSize(this long a_Bytes, SizeUnits a_Unit)
        {
            double size = a_Bytes / Math.Pow(1024, (int)a_Unit);
            return size.ToString("0.00", CultureInfo.InvariantCulture) + " " + a_Unit;
        }

        /// <summary>
        /// True for a name that can serve as a file name on every platform: not empty, not only dots
        /// or spaces, no folder separators, no control characters and none of &lt; &gt; : " | ? *.
        /// </summary>
        public static bool IsValidPath(this string a_Path)
        {
            if (string.IsNullOrEmpty(a_Path) || a_Path.Trim(' ', '.').Length == 0)
            {
                return false;
            }

            for (int i = 0; i < a_Path.Length; i++)
            {
                char c = a_Path[i];
                if (c < 32 || "<>:\"/\\|?*".IndexOf(c) >= 0)
                {
                    return false;
                }
            }

            return true;
        }
    }
}
