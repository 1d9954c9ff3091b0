/*
 * Supplies the dim period choices, keyed by hours with a display label; the view model takes its
 * DimPeriod value and range from these keys.
 */
using System.Collections.Generic;

namespace FeatureLumiStep
{
    public static class LumiStepViewModelDefaults
    {
        /// <summary>
        /// Configurations available for the ViewModel
        /// </summary>
        public static Dictionary<int, string> Configurations
        {
            get
            {
                // A new dictionary is built on every read, so callers cannot alter each other's
                // copy.
                return new Dictionary<int, string>
                {
                    {16, "16H"},
                    {6, "6H"},
                };
            }
        }
    }
}
