/*
 * Holds a feature's identity as a mutable id, version and optional extension number, and compares
 * two such sets by value. It can be built empty, from the three values, or as a field-by-field
 * copy of any IFeatureSettings.
 */
using System;

namespace Utility
{
    public class FeatureSettings: IFeatureSettings, IEquatable<IFeatureSettings>
    {
        public FeatureSettings()
        {
        }

        public FeatureSettings(string featureId, int featureVersion, int? featureIdExtension = null)
        {
            FeatureId = featureId;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
        }

        public FeatureSettings(IFeatureSettings featureSettings)
        {
            FeatureId = featureSettings.FeatureId;
            FeatureIdExtension = featureSettings.FeatureIdExtension;
            FeatureVersion = featureSettings.FeatureVersion;
        }

        public string FeatureId { get; set; }
        public int FeatureVersion { get; set; }
        public int? FeatureIdExtension { get; set; }

        /// <summary>
        /// Equal only when all three fields match. The ids use ordinal string equality, so two
        /// nulls match, and the extensions compare as nullables, so a null extension equals only
        /// another null. A null argument gives false.
        /// </summary>
        public bool Equals(IFeatureSettings other)
        {
            if (other == null) return false;
            return FeatureId == other.FeatureId 
                                && FeatureIdExtension == other.FeatureIdExtension
                                && FeatureVersion == other.FeatureVersion;
        }
    }
}
