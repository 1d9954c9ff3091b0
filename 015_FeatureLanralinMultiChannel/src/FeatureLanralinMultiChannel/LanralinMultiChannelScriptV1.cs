/*
 * Reads and writes one device memory bank, 0xC103, holding an enabled flag at address 0x04 and a
 * channel block starting at 0x05. Reads go through the base class's ReadMemoryBank with a handler
 * method as callback, and the reply is parsed into the shared FeatureData tables. Writes bracket
 * the bank write with an unlock before it and a lock after it.
 */
using System;
using System.Collections.Generic;
using CommLayerInterface;
using Utility;

namespace FeatureLanralinMultiChannel 
{
    public class LanralinMultiChannelScriptV1 : LanralinMultiChannelScript
    {
        private const UInt16 FEATURE_MB = 0xC103;
        private const byte ENABLED_ADDR = 0x04;
        /// <summary>
        /// The channel block is a count byte followed by six two-byte values, 13 bytes in all,
        /// covering addresses 0x05 through 0x11.
        /// </summary>
        private const byte CHANNELS_ADDR_START = 0x05;
        private const byte NUMBER_MAX_CHANNELS = 6;

        private const int FIRST_BYTE_SHIFT = 8;

        #region Constructor

        public LanralinMultiChannelScriptV1(CommLayer.ICommunicationManager commManager): base(commManager)
        {
            // No Operation Performed
        }

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> {FEATURE_MB};
        }

        #endregion

        #region Read methods

        protected override void ReadEnabledData(NetworkLayout.NetworkNode node)
        {
            base.ReadMemoryBank(FEATURE_MB, ENABLED_ADDR, 1, HandleEnabledData, node);
        }

        protected override void ReadValuesData(NetworkLayout.NetworkNode node)
        {
            // Number of channels byte followed by two bytes per channel
            int size = (NUMBER_MAX_CHANNELS * 2) + 1;
            // The size is 6 * 2 + 1 = 13; the cast to byte holds because the value fits in one
            // byte.
            base.ReadMemoryBank(FEATURE_MB, CHANNELS_ADDR_START, (byte)size, HandleValuesData, node);
        }

        #endregion

        #region Write Methods

        protected override void WriteEnabledData(bool enabled, NetworkLayout.NetworkNode node)
        {
            byte enabledValue = enabled ? (byte)1 : (byte)0;
            byte[] values = new byte[1];
            values[0] = enabledValue;

            base.UnlockMemoryBank(FEATURE_MB, node);
            base.WriteMemoryBank(FEATURE_MB, ENABLED_ADDR, values, node);
            base.LockMemoryBank(FEATURE_MB, node);
        }

        protected override void WriteValuesData(byte[] values, NetworkLayout.NetworkNode node)
        {
            base.UnlockMemoryBank(FEATURE_MB, node);
            // The values are written as given, with no length check, so the caller must supply the
            // count byte followed by high/low byte pairs.
            base.WriteMemoryBank(FEATURE_MB, CHANNELS_ADDR_START, values, node);
            base.LockMemoryBank(FEATURE_MB, node);
        }
        #endregion

        #region Incoming data handle methods

        protected override void HandleEnabledData(CommunicationMessage message)
        {
            // isEnabled is true only when the value is one
            Boolean isEnabled = message.Data[0] == 1; 
            FeatureData[FeatureSet.LanralinMultiChannel.Enabled].Rows.Add(isEnabled);
        }

        protected override void HandleValuesData(CommunicationMessage message)
        {
            int numberOfChannels = message.Data[0];
            // The count is stored as read and is not checked against the six-channel maximum.
            FeatureData[FeatureSet.LanralinMultiChannel.NumberOfActiveChannels].Rows.Add(numberOfChannels);

            // All six slots are parsed whatever the active count is, so the Channels table always
            // gains six rows per reply.
            for(int i=0; i < NUMBER_MAX_CHANNELS; i++)
            {
                int offset = (i * 2) + 1; // add 1 to account for the number of channels value
                // Values are big-endian; for example, bytes 0x01 and 0xF4 give (1 << 8) + 244 =
                // 500.
                int value = (message.Data[offset] << FIRST_BYTE_SHIFT) + message.Data[offset + 1];
                FeatureData[FeatureSet.LanralinMultiChannel.Channels].Rows.Add(value);
            }
        }
        #endregion
    }
}
