/*
 * Reads and writes a node's CLO enabled flag and scene table in memory bank 0x6404: one byte at
 * offset 4 and 32 bytes at offset 5. Read replies come back through HandleEnabledData and
 * HandleValuesData, which decode the data and call StoreEnabledData or StoreValuesData. Writes
 * unlock the bank, write and lock it again. The layout matches CloScriptPrimary except for the
 * bank, the offsets and a dim level range of 0-10 instead of 0-100.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using NetworkLayout;
using Utility;

namespace FeatureClo
{
    class CloScriptSecondary : CloScript
    {
        private const int NUMBER_OF_SCENES = 16;

        private const ushort FEATURE_MB = 0x6404;
        private const byte ENABLED_ADDR = 4;
        private const byte VALUES_ADDR = 5;

        public CloScriptSecondary(ICommunicationManager commManager) : base(commManager) { }

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>() {FEATURE_MB};
        }

        protected override void ReadEnabledData(NetworkNode node)
        {
            ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 1, HandleEnabledData, node);
        }

        protected override void ReadValuesData(NetworkNode node)
        {
            ReadMemoryBank(FEATURE_MB, VALUES_ADDR, NUMBER_OF_SCENES * 2, HandleValuesData, node);
        }

        protected override void WriteEnabledData(bool enabled, NetworkNode node)
        {
            var values = new byte[1];
            values[0] = (byte)(enabled ? 1 : 0);
            // The bank is unlocked before the write and locked after it, the same sequence the
            // scene table write below uses.
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, values, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        protected override void WriteValuesData(List<CloScene> scenes, NetworkNode node)
        {
            // Two bytes per scene, time then dim level, give room for the 16 scenes the list is
            // padded to in 32 bytes.
            byte[] values = new byte[NUMBER_OF_SCENES * 2];
            int i = 0;
            foreach (var scene in scenes)
            {
                // Both ranges are checked for every scene before the bank is unlocked, so a time
                // over 255 or a dim level of 11 throws with nothing written. Slots beyond the
                // listed scenes stay zero.
                if (scene.Time > 255 || scene.Time < 0)
                {
                    throw new ArgumentException(string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                        FeatureCloStrings.Script_the_time, "0-255"));
                }
                if (scene.DimLevel > 10 || scene.DimLevel < 0)
                {
                    throw new ArgumentException(string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange,
                        FeatureCloStrings.Script_the_dimLevel, "0-10"));
                }
                // Convert.ToByte cannot fail here, since both values passed the checks above.
                values[i + 0] = Convert.ToByte(scene.Time);
                values[i + 1] = Convert.ToByte(scene.DimLevel);
                i += 2;
            }
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, VALUES_ADDR, values, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        protected override void HandleEnabledData(CommunicationMessage message)
        {
            // Any byte other than 1 is stored as disabled.
            byte enabled = message.Data[0];
            StoreEnabledData(enabled == 1);
        }

        protected override void HandleValuesData(CommunicationMessage message)
        {
            int length = message.Data.Length;
            // Only a complete 32-byte table is accepted, and any other length throws.
            if (length != NUMBER_OF_SCENES * 2)
            {
                throw new InvalidOperationException(Strings.CloScheduleIncomplete);
            }
            var scenes = new List<CloScene>();
            int i;
            // Even index i holds a scene's time and i + 1 its dim level, as WriteValuesData lays
            // them out, so the 32 bytes give 16 scenes.
            for (i = 0; i < message.Data.Length; i += 2)
            {
                scenes.Add(new CloScene(message.Data[i], message.Data[i + 1]));
            }
            StoreValuesData(scenes);
        }
    }
}
