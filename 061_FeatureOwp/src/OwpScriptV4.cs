/*
 * Adds bit 33 of the enabled-feature mask as the step dimming feature, on top of the OwpScriptV3
 * table, and keeps its eight-byte mask length.
 */
using System.Collections.Generic;
using CommLayer;
using Utility;

namespace FeatureOwp
{
    public class OwpScriptV4 : OwpScriptV3
    {
        private readonly List<FeatureIndex> _additionalFeatureIndexes;

        public OwpScriptV4(ICommunicationManager commManager)
            : base(commManager)
        {
            _additionalFeatureIndexes = new List<FeatureIndex>
            {
                new FeatureIndex(
                    new[]
                    {
                        33
                    },
                    new[]
                    {
                        FeatureSet.StepDimming.FeatureId
                    })
            };
        }

        internal override List<FeatureIndex> FeatureIndexes
        {
            get
            {
                // Chains through OwpScriptV3, so each call returns a new list holding the V2 bits,
                // then bit 32, then bit 33.
                var featureIndexes = new List<FeatureIndex>(base.FeatureIndexes);
                featureIndexes.AddRange(_additionalFeatureIndexes);
                return featureIndexes;
            }
        }
    }
}
