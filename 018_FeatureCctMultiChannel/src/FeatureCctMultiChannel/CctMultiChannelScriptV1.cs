/*
 * Fixes the V1 device layout: one memory bank, a start address and byte counts that scale with
 * NumberMaxCurves. A read requests one contiguous block and HandleValuesData splits it into
 * default values, the curve count and one record per curve slot. A write sends a caller-built byte
 * array to the same address between unlock and lock.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using JetBrains.Annotations;
using NetworkLayout;
using Utility;

namespace FeatureCctMultiChannel
{

    /// <summary>
    ///     Feature script that implements tunable-CCT feature V1. There are maximum 10 curves possible to store in the device.
    ///     On response to read request, consequtive memory locations of a particular memory bank are read.
    ///     Once the read response is recieved, the data is stored in feature dataset in a defined format.
    ///     Similarly the write process involves unlocking memory bank, writing the values and locking the memory bank.
    /// </summary>
    [UsedImplicitly]
    public class CctMultiChannelScriptV1 : CctMultiChannelScript
    {
        private const int NUMBER_MAX_CURVES = 10;
        private const ushort FEATURE_MB = 0xC105;
        private const byte START_ADDR = 0x04;
        private const int FIRST_BYTE_SHIFT = 8;
        private const int STEP_CCT_VALUE = 1;
        private const int STEP_WARM_PERCENTAGE = 2;
        private const int SET_COLD_PERCENTAGE = 3;
        private const int NUMBER_OF_BYTES_DEFAULT_VALUES = 8;
        private const int NUMBER_OF_BYTES_PER_CURVES_VALUES = 4;
        private const int NUMBER_OF_BYTES_NUMBER_OF_CURVES_VALUE = 1;

        public CctMultiChannelScriptV1(ICommunicationManager commManager)
            : base(commManager)
        {
        }

        /// <summary>
        /// Virtual so a subclass can change the slot count; both the read length and the parse loop
        /// follow it.
        /// </summary>
        public virtual int NumberMaxCurves
        {
            get
            {
                return NUMBER_MAX_CURVES;
            }
        }

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { FEATURE_MB };
        }

        protected override void ReadValuesData(NetworkNode node)
        {
            // 8 default bytes, 1 count byte and 4 bytes per curve: with 10 curves that is 49
            // bytes, with 30 it is 129, both within the byte range of the cast.
            var numOfBytesToRead = (byte)(NUMBER_OF_BYTES_DEFAULT_VALUES + NUMBER_OF_BYTES_NUMBER_OF_CURVES_VALUE + (NumberMaxCurves * NUMBER_OF_BYTES_PER_CURVES_VALUES));
            ReadMemoryBank(FEATURE_MB, START_ADDR, numOfBytesToRead, HandleValuesData, node);
        }

        protected override void WriteValuesData(byte[] values, NetworkNode node)
        {
            // The bank is unlocked before the write and locked after it. The values are passed
            // through unchanged, so the caller must lay them out as HandleValuesData reads them.
            UnlockMemoryBank(FEATURE_MB, node);
            WriteMemoryBank(FEATURE_MB, START_ADDR, values, node);
            LockMemoryBank(FEATURE_MB, node);
        }

        protected override void HandleValuesData(CommunicationMessage message)
        {
            // Last index of the block read above: 10 curves give 40 + 8 = 48, matching bytes 0 to
            // 48.
            var maxBytesToHandle = (NumberMaxCurves * NUMBER_OF_BYTES_PER_CURVES_VALUES) + NUMBER_OF_BYTES_DEFAULT_VALUES;

            //Default values
            var mincctVal = (message.Data[0] << FIRST_BYTE_SHIFT) + message.Data[STEP_CCT_VALUE];
            // Each CCT is big-endian, high byte first: 0x0A then 0x8C give 0x0A8C = 2700. The
            // constants 2 and 3 serve here only as byte indices.
            var maxccttVal = (message.Data[STEP_WARM_PERCENTAGE] << FIRST_BYTE_SHIFT) + message.Data[SET_COLD_PERCENTAGE];
            var cctVal = (message.Data[4] << FIRST_BYTE_SHIFT) + message.Data[5];
            var warmEfficacy = (message.Data[6]);
            var coldEfficacy = (message.Data[7]);

            FeatureData[FeatureSet.CctMultiChannel.DefaultValues].Rows.Add(mincctVal, maxccttVal, cctVal, warmEfficacy, coldEfficacy);

            // The count byte sits right after the 8 default bytes, at index 8.
            int numberOfCurves = message.Data[NUMBER_OF_BYTES_DEFAULT_VALUES];
            FeatureData[FeatureSet.CctMultiChannel.NumberOfCctCurves].Rows.Add(numberOfCurves);

            var i = NUMBER_OF_BYTES_DEFAULT_VALUES + NUMBER_OF_BYTES_NUMBER_OF_CURVES_VALUE;

            // Runs once per slot, not per stored count: with 10 curves i goes 9, 13, ..., 45,
            // reading bytes 45 to 48 last, so NumberMaxCurves rows are added whatever
            // numberOfCurves holds.
            while (i <= maxBytesToHandle)
            {
                var curveValue = (message.Data[i] << (FIRST_BYTE_SHIFT)) + message.Data[i + STEP_CCT_VALUE];
                var warmPercentage = (message.Data[i + STEP_WARM_PERCENTAGE]);

                var coldPercentage = (message.Data[i + SET_COLD_PERCENTAGE]);

                FeatureData[FeatureSet.CctMultiChannel.CurveRecords].Rows.Add(curveValue, warmPercentage, coldPercentage);

                i = i + NUMBER_OF_BYTES_PER_CURVES_VALUES;
            }
        }
    }
}
