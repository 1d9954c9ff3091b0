/*
 * Lists the allowed group light behavior codes, 0 and 1, each mapped to its localized label.
 */
using System.Collections.Generic;
using System.Text;

namespace FeatureOsGlb
{
    public static class OsGlbViewModelDefaults
    {
        public static Dictionary<byte, string> GroupLightBehavior
        {
            get
            {
                // Each get builds and returns a new dictionary.
                var groupLightBehaviorValues = new Dictionary<byte, string>
                {
                    { 0, ResourceStrings.GetString(31453) },
                    { 1, ResourceStrings.GetString(31478) }
                };

                return groupLightBehaviorValues;
            }
        }
    }
}
