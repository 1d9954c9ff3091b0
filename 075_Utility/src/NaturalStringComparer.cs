/*
 * Orders strings so that runs of digits compare by number and letter case is ignored. Both inputs
 * are lowercased, and null and empty count as equal. A prefix check settles the case where one
 * string starts the other. Otherwise both strings are split into alternating digit and non-digit
 * runs, which are compared pair by pair.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Utility
{
    public class NaturalStringComparer : IComparer<string>
    {
        private static readonly Regex _re = new Regex(@"\d+|\D+", RegexOptions.Compiled | RegexOptions.CultureInvariant);

        public int Compare(string x, string y)
        {
            x = string.IsNullOrEmpty(x) ? string.Empty : x.ToLower(CultureInfo.InvariantCulture);
            y = string.IsNullOrEmpty(y) ? string.Empty : y.ToLower(CultureInfo.InvariantCulture);

            // When the shorter string starts the longer, the longer sorts after: "file" against
            // "file10" gives -1.
            if (string.Compare(x, 0, y, 0, Math.Min(x.Length, y.Length), StringComparison.InvariantCulture) == 0)
            {
                if (x.Length == y.Length) return 0;
                if (x.Length > y.Length) return 1;
                return -1;
            }

            // For "file2" against "file10" the runs are "file","2" and "file","10". The first pair
            // is equal, and 2 < 10 gives -1.
            var xParts = _re.Matches(x);
            var yParts = _re.Matches(y);

            for (int i = 0;; i += 1)
            {
                var result = Cmp(xParts[i].Value, yParts[i].Value);
                if (result != 0)
                    return result;
            }
        }

        private static int Cmp(string x, string y)
        {
            int a, b;
            // Runs are compared as integers only when both parse. A run too long for an int, or
            // equal numbers such as "1" and "01", fall back to text order.
            if (!int.TryParse(x, out a) || !int.TryParse(y, out b) || a == b)
                return string.Compare(x, y, StringComparison.InvariantCulture);
            return a.CompareTo(b);
        }
    }
}
