/*
 * Reads diagnostic counters from a network node's memory banks and collects them as typed display
 * values. DiagnosticsScript owns four value lists and the NTC and device-property fields.
 * ReadAllDiagnostics zeroes the NTC fields, empties the lists, then calls the subclass's
 * ReadSpecificDiagnostics. Those memory-bank reads pass replies to handlers that decode big-endian
 * bytes and append values, and GetAllValues merges the lists, so it reflects only replies already
 * handled. The motor-controller script decodes one 28-byte block into seven values, while the
 * legacy script reads nothing and only relays feature-received events.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using FeatureGenerics.Scripts;
using Utility;
using Utility.Types;

namespace FeatureDiagnostics
{
    /// <summary>
    /// Declares no memory banks and refuses ReadSpecificDiagnostics, so ReadAllDiagnostics on it
    /// empties the lists and then throws NotSupportedException.
    /// </summary>
    [Obsolete]
    public class DiagnosticsLegacyScript : DiagnosticsScript
    {
        public DiagnosticsLegacyScript(ICommunicationManager commManager, CancellationToken cancellationToken = null) : base(commManager, cancellationToken)
        { }

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>();
        }

        /// <summary>
        /// Lets outside code raise the inherited feature-received event with a feature name, node
        /// and result.
        /// </summary>
        public void InvokeFeatureReceived(string featureName, NetworkNode node, bool result)
        {
            InvokeFeatureReceivedEvent(featureName, node, result);
        }

        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            throw new NotSupportedException();
        }
    }

    public class DiagnosticsMotorControllerScriptV1 : DiagnosticsScript
    {
        const ushort DIAGNOSTICS_MB = 50949;

        const byte START_BYTE_ADDR = 0x04;

        public DiagnosticsMotorControllerScriptV1(ICommunicationManager commManager, CancellationToken cancellationToken = null) : base(commManager, cancellationToken)
        { }

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { DIAGNOSTICS_MB };
        }

        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            // Queues one read of 0x1C (28) bytes from address 0x04 of the diagnostics bank, tagged
            // as an update of the motor-controller values. The lambda defers ReadMemoryBank until
            // the queue runs it, and the length matches the seven 4-byte words the handler
            // decodes.
            QueueAction(() => ReadMemoryBank(DIAGNOSTICS_MB, START_BYTE_ADDR, 0x1C, HandleMotorControllerDiagnostics, node),
                        FeatureSet.DiagnosticsMotorController.Values, ReadWriteStatus.Update, node);
        }
        
        /// <summary>
        /// Each counter is a big-endian 4-byte word at a fixed offset: lamp on-time 0-3, tilt moves
        /// 4-7, tilt on-time 8-11, pan moves 12-15, pan on-time 16-19, zoom moves 20-23, zoom
        /// on-time 24-27. For example, bytes 00 00 01 2C give 300. Data needs at least 28 bytes or
        /// indexing throws, and nothing is cleared here, so each reply appends another three counts
        /// and four seconds values.
        /// </summary>
        protected void HandleMotorControllerDiagnostics(CommunicationMessage message)
        {
            uint panOnTime = ((uint)message.Data[16] << 24 | (uint)message.Data[17] << 16 | (uint)message.Data[18] << 8 | message.Data[19]);
            uint tiltOnTime = ((uint)message.Data[8] << 24 | (uint)message.Data[9] << 16 | (uint)message.Data[10] << 8 | message.Data[11]);
            uint panMoveCount = ((uint)message.Data[12] << 24 | (uint)message.Data[13] << 16 | (uint)message.Data[14] << 8 | message.Data[15]);
            uint tiltMoveCount = ((uint)message.Data[4] << 24 | (uint)message.Data[5] << 16 | (uint)message.Data[6] << 8 | message.Data[7]);
            uint zoomMoveCount = (uint)(message.Data[20] << 24 | message.Data[21] << 16 | message.Data[22] << 8 | message.Data[23]);
            uint zoomOnTime = ((uint)message.Data[24] << 24 | (uint)message.Data[25] << 16 | (uint)message.Data[26] << 8 | message.Data[27]);

            uint lampOnTime = (uint)(message.Data[0] << 24
                                    | message.Data[1] << 16
                                    | message.Data[2] << 8
                                    | message.Data[3]);

            TimeDiagnosticsValues.Add(new TimeDiagnosticsValue { DisplayName = DiagnosticsTextResource.LampOnTime, DisplayUnit = DiagnosticsTextResource.Unit.Seconds, DriverValue = lampOnTime });
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue { DisplayName = DiagnosticsTextResource.TiltMotorMoveCount, DriverValue = tiltMoveCount });
            TimeDiagnosticsValues.Add(new TimeDiagnosticsValue { DisplayName = DiagnosticsTextResource.TiltMotorOnTime, DisplayUnit = DiagnosticsTextResource.Unit.Seconds, DriverValue = tiltOnTime });
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue { DisplayName = DiagnosticsTextResource.PanMotorMoveCount, DriverValue = panMoveCount });
            TimeDiagnosticsValues.Add(new TimeDiagnosticsValue { DisplayName = DiagnosticsTextResource.PanMotorOnTime, DisplayUnit = DiagnosticsTextResource.Unit.Seconds, DriverValue = panOnTime });
            SingleDiagnosticsValues.Add(new SingleDiagnosticsValue { DisplayName = DiagnosticsTextResource.ZoomMotorMoveCount, DriverValue = zoomMoveCount });
            TimeDiagnosticsValues.Add(new TimeDiagnosticsValue { DisplayName = DiagnosticsTextResource.ZoomMotorOnTime, DisplayUnit = DiagnosticsTextResource.Unit.Seconds, DriverValue = zoomOnTime });
        }
    }

    /// <summary>
    /// Subclasses start their reads in ReadSpecificDiagnostics and fill the protected lists; this
    /// class adds the reset, the merged view and decoders for NTC data, device properties and
    /// histogram bins.
    /// </summary>
    public abstract class DiagnosticsScript : FeatureScript
    {
        /// <summary>Bytes of one LED value word.</summary>
        protected const byte LedData_SIZE = 2;

        /// <summary>Bytes of the dim level.</summary>
        protected const byte UsedDimLevel_SIZE = 1;

        /// <summary>Bytes of the driver temperature in the newer layout.</summary>
        protected const byte UsedTemperature_SIZE = 1;

        /// <summary>Bytes of one histogram bin.</summary>
        protected const int HistogramBinDataSize = 4;

        /// <summary>Bins of a histogram with six ranges.</summary>
        protected const int FactorGainOffsetDataSize = 6;

        /// <summary>Bins of the voltage histogram.</summary>
        protected const int FactorDataSize = 4;

        protected DiagnosticsScript(ICommunicationManager commManager, CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {
            SingleDiagnosticsValues = new List<SingleDiagnosticsValue>();
            TimeDiagnosticsValues = new List<TimeDiagnosticsValue>();
            BitDiagnosticsValues = new List<BitDiagnosticsValue>();
            ListDiagnosticsValues = new List<ListDiagnosticsValue>();
        }

        /// <summary>
        /// ReadAllDiagnostics calls this after its reset to start the device-specific reads.
        /// </summary>
        protected abstract void ReadSpecificDiagnostics(NetworkNode node);

        /// <summary>
        /// Bank and addresses for the shared decoders: four bytes at 0x0D of the driver bank give
        /// NTC data, and four bytes at 0x06 of the properties bank give current and voltage limits.
        /// </summary>
        const ushort DRIVER_DIAGNOSTICS_MB = 52998;

        const ushort LED_PRODUCT_PROPERTIES_MB = 53042;

        const byte NTC_CHARACTERISTICS_ADDR = 0x0D;

        const byte CURRENT_AND_VOLTAGE_ADDR = 0x06;

        /// <summary>
        /// ReadAllDiagnostics zeroes DriverBeta and DriverR, but no code in this class sets them;
        /// HandleNtcCharacteristics fills only the LED module pair.
        /// </summary>
        protected int DriverBeta { get; set; }

        protected int DriverR { get; set; }

        protected int LedModuleBeta { get; set; }

        protected int LedModuleR { get; set; }

        /// <summary>
        /// Set by HandleDeviceProperties and not zeroed by ReadAllDiagnostics, so they keep the
        /// last decoded values across reads.
        /// </summary>
        protected int MaxCurrent { get; set; }

        protected int MaxVoltage { get; set; }

        protected IList<SingleDiagnosticsValue> SingleDiagnosticsValues { get; set; }

        protected IList<TimeDiagnosticsValue> TimeDiagnosticsValues { get; set; }

        protected IList<BitDiagnosticsValue> BitDiagnosticsValues { get; set; }

        protected IList<ListDiagnosticsValue> ListDiagnosticsValues { get; set; }


        internal IList<DiagnosticsValue> GetAllValues()
        {
            // Presizes to the four counts and appends single, time, bit and list values in that
            // order, so entries are grouped by kind rather than by read order.
            List<DiagnosticsValue> diagnosticsValues = new List<DiagnosticsValue>(SingleDiagnosticsValues.Count
                                                                                + TimeDiagnosticsValues.Count
                                                                                + BitDiagnosticsValues.Count
                                                                                + ListDiagnosticsValues.Count);
            diagnosticsValues.AddRange(SingleDiagnosticsValues);
            diagnosticsValues.AddRange(TimeDiagnosticsValues);
            diagnosticsValues.AddRange(BitDiagnosticsValues);
            diagnosticsValues.AddRange(ListDiagnosticsValues);

            return diagnosticsValues;
        }


        internal void ReadAllDiagnostics(NetworkNode node)
        {
            // The reset must come before ReadSpecificDiagnostics so values from an earlier node or
            // run are not mixed into this read.
            DriverBeta = 0;
            DriverR = 0;
            LedModuleBeta = 0;
            LedModuleR = 0;
            SingleDiagnosticsValues.Clear();
            TimeDiagnosticsValues.Clear();
            BitDiagnosticsValues.Clear();
            ListDiagnosticsValues.Clear();
            ReadSpecificDiagnostics(node);
        }

        protected void ReadNtcCharaceristics(NetworkNode node)
        {
            ReadMemoryBank(DRIVER_DIAGNOSTICS_MB, NTC_CHARACTERISTICS_ADDR, 0x04, HandleNtcCharacteristics, node);
        }

        protected void ReadDeviceProperties(NetworkNode node)
        {
            ReadMemoryBank(LED_PRODUCT_PROPERTIES_MB, CURRENT_AND_VOLTAGE_ADDR, 0x04, HandleDeviceProperties, node);
        }

        protected void HandleNtcCharacteristics(CommunicationMessage message)
        {
            // Replies for any other address are ignored. Data[0..1] is the big-endian beta and
            // Data[2..3] the resistance; for example, bytes 0F A0 give 4000.
            if (message.Addr == NTC_CHARACTERISTICS_ADDR)
            {
                byte msbRLed = message.Data[2];
                byte lsbRLed = message.Data[3];
                byte msbBetaLed = message.Data[0];
                byte lsbBetaLed = message.Data[1];

                LedModuleBeta = msbBetaLed << 8 | lsbBetaLed;
                LedModuleR = msbRLed << 8 | lsbRLed;
            }
        }

        protected void HandleDeviceProperties(CommunicationMessage message)
        {
            // Decodes only the 0x06 reply: Data[0..1] is maximum current and Data[2..3] maximum
            // voltage, both big-endian; bytes 02 58 give 600.
            if (message.Addr == CURRENT_AND_VOLTAGE_ADDR)
            {
                byte msbMaxCurrent = message.Data[0];
                byte lsbMaxCurrent = message.Data[1];
                byte msbMaxVoltage = message.Data[2];
                byte lsbMaxVoltage = message.Data[3];

                MaxCurrent = msbMaxCurrent << 8 | lsbMaxCurrent;
                MaxVoltage = msbMaxVoltage << 8 | lsbMaxVoltage;
            }
        }

        /// <summary>
        /// Cuts driverData into numberOfBins chunks of numberOfBytesInBin bytes and labels bin i
        /// with displayabeBinRanges[i]; with 6 bins of 4 bytes, bin 2 is offsets 8-11 of 24.
        /// driverData needs numberOfBins * numberOfBytesInBin bytes and the range list needs
        /// numberOfBins entries, or Array.Copy or the indexer throws.
        /// </summary>
        protected List<DiagnosticsValueListItem> GetListItemsFromDriverData(byte[] driverData,
                                                                            int numberOfBins,
                                                                            int numberOfBytesInBin,
                                                                            List<HistogramBinRange> displayabeBinRanges)
        {
            List<DiagnosticsValueListItem> result = new List<DiagnosticsValueListItem>();
            for (int i = 0; i < numberOfBins; i++)
            {
                var item = new DiagnosticsValueListItem { DisplayName = GetDisplayableBinRangeString(displayabeBinRanges[i]) };
                byte[] data = new byte[numberOfBytesInBin];
                Array.Copy(driverData, i * numberOfBytesInBin, data, 0, numberOfBytesInBin);
                uint binValue = data.ToUInt();
                item.DriverValue = (int)binValue;
                result.Add(item);
            }
            return result;
        }


        /// <summary>
        /// A missing lower bound formats only the upper, and a missing upper only the lower; if
        /// both are null, the first branch formats a null upper. Closed ranges pass lower then
        /// upper to Strings.LocalizedText.
        /// </summary>
        protected string GetDisplayableBinRangeString(HistogramBinRange binRange)
        {
            if (binRange.LowerBound == null)
            {
                return string.Format(ResourceStrings.GetString(26670), binRange.UpperBound);
            }
            if (binRange.UpperBound == null)
            {
                return string.Format(ResourceStrings.GetString(26641), binRange.LowerBound);
            }
            return string.Format(Strings.LocalizedText, binRange.LowerBound, binRange.UpperBound);
        }
    }
}
