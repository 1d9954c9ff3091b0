using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using JetBrains.Annotations;
using NetworkLayout;
using Utility;

namespace FeatureCctMultiChannel
{
    /// <summary>
    ///     Feature script that implements tunable-CCT feature V2. There are maximum 30 curves possible to store in the device.
    ///     On response to read request, consequtive memory locations of a particular memory bank are read.
    ///     Once the read response is recieved, the data is stored in feature dataset in a defined format.
    ///     Similarly the write process involves unlocking memory bank, writing the values and locking the memory bank.
    /// </summary>
    [UsedImplicitly]
    public class CctMultiChannelScriptV2 : CctMultiChannelScriptV1
    {
        /// <summary>
        /// With 30 curves the read covers 8 + 1 + 30 * 4 = 129 bytes, which still fits the
        /// byte-sized length in ReadValuesData.
        /// </summary>
        private const int NUMBER_MAX_CURVES = 30;

        public CctMultiChannelScriptV2(ICommunicationManager commManager)
            : base(commManager)
        {
        }

        /// <summary>
        /// Only the curve count changes in this version. The read length and the parse loop both
        /// scale from this value, while bank, address and record layout are inherited.
        /// </summary>
        public override int NumberMaxCurves
        {
            get
            {
                return NUMBER_MAX_CURVES;
            }
        }
    }
}
