/*
 * Widens the enabled-feature mask to eight bytes and maps bit 32 to the coded mains feature, on
 * top of the OwpScriptV2 bit table. The inherited read and write paths pick up both changes
 * through the overridden FeatureDataLength and FeatureIndexes properties.
 */
using System.Collections.Generic;
using CommLayer;
using Utility;

namespace FeatureOwp
{
    public class OwpScriptV3 : OwpScriptV2
    {
        /// <summary>
        ///     Length of the enabled mask memory bank
        /// </summary>
        private const byte ENABLED_DATA_LENGTH = 0x08;

        private readonly List<FeatureIndex> _additionalFeatureIndexes;

        public OwpScriptV3(ICommunicationManager commManager)
            : base(commManager)
        {
            _additionalFeatureIndexes = new List<FeatureIndex>
            {
                new FeatureIndex(
                    new[]
                    {
                        32
                    },
                    new[]
                    {
                        FeatureSet.CodedMains.FeatureId
                    })
            };
        }

        /// <summary>
        /// Eight bytes makes the inherited FeatureBitCount 64, so index 32 fits in the write mask.
        /// </summary>
        internal override byte FeatureDataLength => ENABLED_DATA_LENGTH;

        internal override List<FeatureIndex> FeatureIndexes
        {
            get
            {
                // A new list is built on each get, leaving the base list untouched; base entries
                // come first, then bit 32.
                var featureIndexes = new List<FeatureIndex>(base.FeatureIndexes);
                featureIndexes.AddRange(_additionalFeatureIndexes);
                return featureIndexes;
            }
        }
    }
}
