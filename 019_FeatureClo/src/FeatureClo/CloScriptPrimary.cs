/*
 * Reads and writes a node's CLO settings in memory bank 0xCB6E: a one-byte enabled flag at offset
 * 3 and a 32-byte scene table at offset 4. Each read passes the bank, the offset, the length and a
 * handler to ReadMemoryBank. The handlers decode the reply's data and hand the result to
 * StoreEnabledData or StoreValuesData. Each write runs UnlockMemoryBank, WriteMemoryBank and
 * LockMemoryBank in that order.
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
    class CloScriptPrimary : CloScript
    {
        private const int NUMBER_OF_SCENES = 16;

        private const ushort FEATURE_MB = 0xCB6E;
        private const byte ENABLED_ADDR = 3;
        private const byte VALUES_ADDR = 4;

        public CloScriptPrimary(ICommunicationManager commManager) : base(commManager) { }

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
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, values, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        protected override void WriteValuesData(List<CloScene> scenes, NetworkNode node)
        {
            // Each scene takes two bytes, time then dim level, so 32 bytes hold the 16 scenes the
            // list is padded to.
            byte[] values = new byte[NUMBER_OF_SCENES * 2];
            int i = 0;
            foreach (var scene in scenes)
            {
                // Every scene is range-checked before the bank is unlocked, so one time above 255
                // or one dim level outside 0-100 throws with nothing written. Slots beyond the
                // listed scenes keep their zero bytes.
                if (scene.Time > 255 || scene.Time < 0)
                {
                    throw new ArgumentException(string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange, FeatureCloStrings.Script_the_time, "0-255"));
                }
                if (scene.DimLevel > 100 || scene.DimLevel < 0)
                {
                    throw new ArgumentException(string.Format(
                        FeatureGenericStrings.Script_FeatureValueNotWithinRange, FeatureCloStrings.Script_the_dimLevel, "0-100"));
                }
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
            // Only a byte of exactly 1 counts as enabled; 0 or any other value stores false.
            byte enabled = message.Data[0];
            StoreEnabledData(enabled == 1);
        }

        protected override void HandleValuesData(CommunicationMessage message)
        {
            int length = message.Data.Length;
            // A reply that is not exactly 32 bytes throws instead of storing a partial table.
            if (length != NUMBER_OF_SCENES * 2)
            {
                throw new InvalidOperationException(Strings.CloScheduleIncomplete);
            }
            var scenes = new List<CloScene>();
            int i;
            // Each pair passes byte i and then byte i + 1 to CloScene, the order in which
            // WriteValuesData stores Time and DimLevel; 32 bytes give 16 scenes.
            for (i = 0; i < message.Data.Length; i += 2)
            {
                scenes.Add(new CloScene(message.Data[i], message.Data[i + 1]));
            }
            StoreValuesData(scenes);
        }
    }
}
