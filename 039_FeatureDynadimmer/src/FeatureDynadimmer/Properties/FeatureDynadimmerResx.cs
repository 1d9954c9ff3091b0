/*
 * Creates one ResourceManager over the StringsDynadimmer resource set on first access, taken from
 * the StringsDynadimmer type's assembly, and reuses it; every StringsDynadimmer text property
 * looks up its string through it.
 */
using System.Reflection;
using System.Resources;

namespace FeatureDynadimmer.Properties
{
    internal class FeatureDynadimmerResx
    {
        private static ResourceManager resourceMan;
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("FeatureDynadimmer.Properties.StringsDynadimmer", typeof(StringsDynadimmer).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
    }
}
