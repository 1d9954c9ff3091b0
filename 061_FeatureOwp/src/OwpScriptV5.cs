/*
 * Adds bit 34 of the enabled-feature mask as the driver temperature protection feature, keeping
 * the eight-byte mask set by OwpScriptV3.
 */
using System.Collections.Generic;
using CommLayer;
using Utility;

namespace FeatureOwp
{
    public class OwpScriptV5 : OwpScriptV4
    {
        private readonly List<FeatureIndex> _additionalFeatureIndexes;

        public OwpScriptV5(ICommunicationManager commManager)
            : base(commManager)
        {
            _additionalFeatureIndexes = new List<FeatureIndex>
            {
                new FeatureIndex(
                    new[]
                    {
                        34
                    },
                    new[]
                    {
                        FeatureSet.DriverTemperatureProtection.FeatureId
                    })
            };
        }

        internal override List<FeatureIndex> FeatureIndexes
        {
            get
            {
                // The base getter already covers bits 0 to 33, so bit 34 comes last; a write sets
                // it when this feature is selected, and a read reports the feature when bit 34 is
                // set.
                var featureIndexes = new List<FeatureIndex>(base.FeatureIndexes);
                featureIndexes.AddRange(_additionalFeatureIndexes);
                return featureIndexes;
            }
        }
    }
}
