using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace FeatureOwp
{
    /// <summary>
    ///     Controls the Owp feature on an device
    /// </summary>
    public class OwpScriptV2 : OwpScript
    {
        /// <summary>
        ///     Memory bank of the enabled feature mask
        /// </summary>
        private const ushort ENABLED_MB = 0x2B00;

        /// <summary>
        ///     Address of the enabled feature mask
        /// </summary>
        private const byte ENABLED_ADDR = 0x04;

        /// <summary>
        ///     Length of the enabled mask memory bank
        /// </summary>
        private const byte ENABLED_DATA_LENGTH = 0x07;

        /// <summary>
        ///     Memory bank containing the password data.
        /// </summary>
        private const ushort PWD_MB = 0x2C00;

        /// <summary>
        ///     Address of the 4 byte password memory bank.
        /// </summary>
        private const byte PWD_ADDRESS = 0x04;

        /// <summary>
        ///     Length of the password memory bank.
        /// </summary>
        private const byte PWD_DATA_LENGTH = 0x04;

        /// <summary>
        ///     Contains the indexes of the feature ids for each bit and a second array with the featureids of each bit.
        /// </summary>
        private readonly List<FeatureIndex> _featureIndexes = new List<FeatureIndex>
        {
            // Bits 0-31
            new FeatureIndex(new[]
                {
                    0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15, 16, 17, 18, 19, 20, 21, 22, 23, 24, 25, 26, 27,
                    28, 29, 30, 31
                },
                new[]
                {
                    FeatureSet.Owp.BiLevel.FeatureId, FeatureSet.Owp.CircadianStart.FeatureId,
                    FeatureSet.Owp.SwitchedOutletControl.FeatureId, FeatureSet.Owp.DigitalDim.FeatureId,
                    FeatureSet.Owp.Tunable.FeatureId, FeatureSet.Owp.ConstantLightOutput.FeatureId,
                    FeatureSet.Owp.DaylightHarvesting.FeatureId, FeatureSet.Owp.DynamicSpectrum.FeatureId,
                    FeatureSet.Owp.SinkColor.FeatureId, FeatureSet.Owp.SinkCCT.FeatureId,
                    FeatureSet.Owp.Consumption.FeatureId, FeatureSet.Owp.FadeTime.FeatureId, FeatureSet.Owp.Failsafe.FeatureId,
                    FeatureSet.Owp.EmergencyLighting.FeatureId, FeatureSet.Owp.OccupancySensor.FeatureId,
                    FeatureSet.Owp.ForcedOffDelay.FeatureId, FeatureSet.Owp.OverrideTimers.FeatureId,
                    FeatureSet.Owp.DemandResponse.FeatureId, FeatureSet.Owp.ColorFaderDecoupling.FeatureId,
                    FeatureSet.Owp.NoiseReduction.FeatureId, FeatureSet.Owp.FlickerSuppression.FeatureId,
                    FeatureSet.Owp.CircadianColorAlgorithm.FeatureId, FeatureSet.Owp.AutoSimulationPlane.FeatureId,
                    FeatureSet.Owp.ReducedCircadianOutput.FeatureId, FeatureSet.Owp.AdvancedSimulation.FeatureId,
                    FeatureSet.Owp.TaskTuningSupport.FeatureId, FeatureSet.Owp.TwoPointsCalibration.FeatureId,
                    FeatureSet.Owp.SelectableDimmingMethod.FeatureId, FeatureSet.Owp.DynamicSpectrumMapping.FeatureId
                })
        };

        public OwpScriptV2(ICommunicationManager commManager)
            : base(commManager)
        {
            // One row holding the list of enabled feature ids, as UpdateFeatureIdTable adds it.
            FeatureData.Add(FeatureSet.Owp.EnabledFeatures, new System.Data.DataTable(FeatureSet.Owp.EnabledFeatures)
            {
                Columns =
                {
                    { FeatureSet.Owp.EnabledFeatures, typeof(List<string>) }
                }
            });
        }

        /// <summary>
        /// Number of bits in the enabled mask, derived from the byte length: 7 bytes give 56 bits
        /// here, and a subclass returning 8 bytes gets 64 bits. The cast to byte holds while the
        /// length stays at or below 31 bytes.
        /// </summary>
        internal virtual byte FeatureBitCount => (byte) (FeatureDataLength * 8);
        internal virtual byte FeatureDataLength => ENABLED_DATA_LENGTH;
        internal virtual List<FeatureIndex> FeatureIndexes => _featureIndexes;

        /// <summary>
        /// The enabled mask bank and the password bank are the only banks this script touches.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>
            {
                ENABLED_MB,
                PWD_MB
            };
        }

        /// <summary>
        ///     Reads the enabled features.
        /// </summary>
        public void ReadEnabledFeatures(NetworkNode node)
        {
            // Clear the table.
            FeatureData[FeatureSet.Owp.EnabledFeatures].Clear();
            QueueAction(() => ReadEnabledFeaturesInternal(node), FeatureSet.Owp.EnabledFeatures,
                ReadWriteStatus.SingleRead, node);
        }

        /// <summary>
        ///     Writes the enabled features.
        /// </summary>
        public void WriteEnabledFeatures(List<OwpFeature> features, NetworkNode node)
        {
            // Clear the table.
            FeatureData[FeatureSet.Owp.EnabledFeatures].Clear();
            // Queue the action to be performed.
            QueueAction(() => WriteEnabledFeaturesInternal(features, node), FeatureSet.Owp.EnabledFeatures,
                ReadWriteStatus.SingleWrite, node);
        }

        /// <summary>
        /// Only the password bank is read here, and the result is delivered through
        /// HandlePasswordData.
        /// </summary>
        protected override void ReadPasswordData(NetworkNode node)
        {
            // The password bank is unlocked before the read and locked again after it, the same
            // unlock, access, lock order used for the writes.
            UnlockMemoryBank(PWD_MB, node);
            ReadMemoryBank(PWD_MB, PWD_ADDRESS, PWD_DATA_LENGTH, HandlePasswordData, node);
            LockMemoryBank(PWD_MB, node);
        }

        protected override void WritePasswordData(byte[] password, NetworkNode node, bool allowEnabledWrite)
        {
            WritePasswordValues(password, node, PWD_MB, PWD_ADDRESS);
        }

        protected override void HandlePasswordData(CommunicationMessage message)
        {
            // The four received bytes are reversed here, and reversed again on little-endian hosts
            // before conversion, so the value decoded by ToUInt32 does not depend on host byte
            // order. Data must hold at least 4 bytes.
            var reordered = new byte[4];
            reordered[0] = message.Data[3];
            reordered[1] = message.Data[2];
            reordered[2] = message.Data[1];
            reordered[3] = message.Data[0];
            if (BitConverter.IsLittleEndian)
                Array.Reverse(reordered);
            StorePasswordData(BitConverter.ToUInt32(reordered, 0));
        }

        /// <summary>
        ///     Sends a memory bank read command.
        /// </summary>
        private void ReadEnabledFeaturesInternal(NetworkNode node)
        {
            ReadMemoryBank(ENABLED_MB, ENABLED_ADDR, FeatureDataLength, HandleEnabledFeaturesRead, node);
        }

        /// <summary>
        ///     Writes the memory bank containing the enabled feature data.
        /// </summary>
        /// <param name="enabledFeatures"></param>
        /// <param name="node"></param>
        private void WriteEnabledFeaturesInternal(List<OwpFeature> enabledFeatures, NetworkNode node)
        {
            var enabledData = new byte[FeatureDataLength];
            var bitArray = new BitArray(FeatureBitCount);
            // Find the feature in the list of enabled features. If it exists then extract the bit position from the feature and set it as enabled in the bit mask.
            foreach (var enabledFeature in enabledFeatures)
            {
                // A feature id that no index entry lists is skipped, so unknown features never set
                // a bit; an unselected feature also sets nothing.
                var f = FeatureIndexes.FirstOrDefault(x => x.FeatureIds.Contains(enabledFeature.FeatureId));
                if (f == null || !enabledFeature.Selected)
                    continue;
                // Every bit listed for the feature is set, so a feature that spans several bits is
                // written as all of them on.
                for (var i = 0; i < f.Indexes.Length;)
                {
                    var index = f.Indexes[i];
                    bitArray[index] = true;
                    i++;
                }
            }
            // Copy the bit mask to the byte array.
            bitArray.CopyTo(enabledData, 0);
            // Now trigger the enabled mask write.
            WriteMemoryBank(enabledData, node, enabledFeatures.Any(x => x.Selected));
        }

        private void HandleEnabledFeaturesRead(CommunicationMessage message)
        {
            // Stores the combined feature ids.
            var featureIds = new List<string>();
            // BitArray numbers bits from the least significant bit of byte 0, so bit 32 is the
            // lowest bit of byte 4, the same layout CopyTo produces when the mask is written.
            var bitArray = new BitArray(message.Data);
            foreach (var f in FeatureIndexes)
            {
                // A feature counts as enabled only when all of its bits are set; a single cleared
                // bit drops every id in that entry.
                var consolidatedBit = true;
                // Iterate through the set bits, if any one bit is false, then the feature is disabled.
                foreach (var index in f.Indexes)
                    consolidatedBit &= bitArray[index];
                // An entry whose bit index lies beyond the received data length makes the BitArray
                // indexer throw, so the read length has to cover the highest index in
                // FeatureIndexes.
                if (consolidatedBit)
                    featureIds.AddRange(f.FeatureIds);
            }
            // Now add the consolidated feature ids to the table.
            UpdateFeatureIdTable(featureIds);
        }

        /// <summary>
        ///     Writes the memory bank.
        /// </summary>
        /// <param name="enabledData"></param>
        /// <param name="node"></param>
        /// <param name="enabled"></param>
        private void WriteMemoryBank(byte[] enabledData, NetworkNode node, bool enabled)
        {
            // Unlock the memory bank to begin with.
            UnlockMemoryBank(ENABLED_MB, node);
            // Write the mask to the enabled memory bank.
            WriteMemoryBank(ENABLED_MB, ENABLED_ADDR, enabledData, node);
            // And now write the Lock value to the memory bank.
            LockMemoryBank(ENABLED_MB, node);
            // When no features are selected, reset the password.
            if (!enabled)
            {
                // Unlock the password memory bank.
                UnlockMemoryBank(PWD_MB, node);
                // Now write the default password to the password login memory bank.
                WriteMemoryBank(PWD_MB, PWD_ADDRESS, new byte[PWD_DATA_LENGTH], node);
                // Lock the password memory bank.
                LockMemoryBank(PWD_MB, node);
            }
        }

        private void UpdateFeatureIdTable(IReadOnlyCollection<string> features)
        {
            // One row is added per read, holding the whole id list as a single cell;
            // ReadEnabledFeatures clears the table first so only the latest result is kept.
            var rows = FeatureData[FeatureSet.Owp.EnabledFeatures].Rows;
            rows.Add(new object[] {features});
        }

        /// <summary>
        /// Pairs bit positions in the enabled mask with the feature ids those bits stand for.
        /// </summary>
        internal class FeatureIndex
        {
            private int[] _indexes;
            private string[] _featureIds;

            internal FeatureIndex(int[] indexes, string[] featureIds)
            {
                Indexes = indexes;
                FeatureIds = featureIds;
            }

            internal int[] Indexes
            {
                get => _indexes;
                set => _indexes = value;
            }

            internal string[] FeatureIds
            {
                get => _featureIds;
                set => _featureIds = value;
            }
        }
    }
}
