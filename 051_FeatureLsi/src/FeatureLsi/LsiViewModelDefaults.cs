/*
 * Supplies the LSI mode table, mapping each mode number to its display text; every access of Modes
 * builds a new dictionary.
 */
using System.Collections.Generic;

namespace FeatureLsi
{
    public static class LsiViewModelDefaults
    {
        public static Dictionary<int, string> Modes
        {
            get
            {
                return new Dictionary<int, string>
                {
                    {0, "Polarity Mode"},
                    {1, "L&K Compatible"}
                };
            }
        }
    }
}
