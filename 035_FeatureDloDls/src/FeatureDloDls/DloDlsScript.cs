using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System.Collections.Generic;
using Utility;
using Utility.Types;

namespace FeatureDloDls
{
    /// <summary>
    /// Device script for the setting pair. Both values are kept as two consecutive bytes at offset
    /// 0x03 of memory bank FEATURE_MB.
    /// </summary>
    class DloDlsScript : DloDlsScriptBase
    {
        /// <summary>
        /// The feature ID. Used to name the memory location of the feature.
        /// </summary>
        private const ushort FEATURE_MB = 0x6300;

        /// <summary>
        /// The daylight settings start.
        /// </summary>
        private const byte DAYLIGHT_SETTINGS_START = 0x04;

        /// <summary>
        /// Initializes a new instance of the <see cref="DloDlsScript"/> with the specified manager.
        /// </summary>
        /// <param name="commManager">The communication manager.</param>
        public DloDlsScript(ICommunicationManager commManager) : base(commManager)
        {
        }

        /// <summary>
        /// Get the a list of all used memory banks used by this feature.
        /// </summary>
        /// <returns>
        /// A list containing the identifiers of all the memory banks that the feature need.
        /// </returns>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { FEATURE_MB };
        }

        /// <summary>
        /// The implementation of the read functionality for the feature.
        /// </summary>
        /// <param name="node">The node.</param>
        protected override void OnReadNode(NetworkNode node)
        {
            // Reads 2 bytes from offset 0x03, which are the override byte and then the switching
            // byte.
            ReadMemoryBank(FEATURE_MB, 0x03, 0x02, this.HandleDailyDimmingRead, node);
        }

        /// <summary>
        /// Implementations of the write functionality for the feature.
        /// </summary>
        /// <param name="data">data.</param>
        /// <param name="node">The node.</param>
        protected override void OnWriteNode(byte[] data, NetworkNode node)
        {
            // The write sits between an unlock and a lock, so the bank is only open for this
            // single write of the two bytes at offset 0x03.
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, 0x03, data, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        /// <summary>
        /// Parse the read response message of the feature and store the override and
        /// switching values.
        /// </summary>
        /// <param name="message">Communication message received.</param>
        private void HandleDailyDimmingRead(CommunicationMessage message)
        {
            // Only a byte value of exactly 1 counts as true. Any other value, including 2 or 0xFF,
            // reads as false.
            FeatureData[FeatureSet.DloDls.Override].Rows.Add(message.Data[0] == 1);
            FeatureData[FeatureSet.DloDls.Switching].Rows.Add(message.Data[1] == 1);
        }
    }
}
