/*
 * Reads a node's diagnostics memory bank and turns the raw bytes into display entries for
 * counters, temperatures, on-times, status flags and histograms. ReadSpecificDiagnostics hands six
 * read steps for a node to QueueActions. Each Read method here issues ReadMemoryBank requests for
 * fixed addresses and lengths and names a handler callback. The handlers get a
 * CommunicationMessage, pick the field by its Addr or by which callback was named, decode the
 * high-byte-first data and append entries to the inherited value lists. Driver temperatures use
 * the beta and resistance given to the constructor, module temperatures use LedModuleBeta and
 * LedModuleR, and histogram bin labels are built anew for each message.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommLayerInterface;
using CommLayer;
using Utility;
using Utility.Types;
using NetworkLayout;

namespace FeatureDiagnostics
{
    /// <summary>
    /// Every read in this class targets the single bank DIAGNOSTICS_MB, at the addresses declared
    /// below.
    /// </summary>
    public class DiagnosticsLedScriptV1 : DiagnosticsScript
    {
        /// <summary>
        /// Fields in the bank sit back to back: each address plus the length read for it gives the
        /// next address. For example, SYSTEM_ON_TIME_ADDR 6 + 4 bytes = LAMP_ON_TIME_ADDR 10, and
        /// MODULE_DIMLEVEL_ADDR 32 + 1 byte = DIAGNOSTIC_STATUS_ADDR 33.
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 53005;
        private const byte SYSTEM_STARTS_ADDR = 4;
        private const byte SYSTEM_ON_TIME_ADDR = 6;
        private const byte LAMP_ON_TIME_ADDR = 10;
        private const byte ABS_TEMP_DRIVER_MAX_ADDR = 14;
        private const byte ABS_TEMP_DRIVER_MIN_ADDR = 16;
        private const byte ABS_TEMP_MODULE_MAX_ADDR = 18;
        private const byte ABS_TEMP_MODULE_MIN_ADDR = 20;
        private const byte OVERVOLTAGE_COUNT_ADDR = 22;
        private const byte LED_VOLTAGE_ADDR = 24;
        private const byte LED_CURRENT_ADDR = 26;
        private const byte DRIVER_TEMPERATURE_ADDR = 28;
        private const byte MODULE_TEMPERATURE_ADDR = 30;
        private const byte MODULE_DIMLEVEL_ADDR = 32;

        private const byte DIAGNOSTIC_STATUS_ADDR = 33;
        /// <summary>
        /// Histogram blocks also follow each other without gaps: 35 + 24 = 59, 59 + 12 = 71, 71 +
        /// 12 = 83, 83 + 24 = 107 and 107 + 16 = 123. The mains block at 123 takes 24 bytes and
        /// ends at 147.
        /// </summary>
        private const byte HISTOGRAM_DRIVER_TEMP_STARTUP_BINS_ADDR = 35;
        private const byte HISTOGRAM_MODULE_TEMP_STEADY_STATE_BINS_ADDR = 59;
        private const byte HISTOGRAM_DRIVER_TEMP_STEADY_STATE_BINS_ADDR = 71;
        private const byte HISTOGRAM_LED_CURRENT_BINS_ADDR = 83;
        private const byte HISTOGRAM_LED_VOLTAGE_BINS_ADDR = 107;

        private const byte HISTOGRAM_MAINS_VOLTAGE_BINS_ADDR = 123;

        /// <summary>
        /// Driver-side conversion inputs, which may be null. They are passed unchanged to the
        /// Alternate conversions for every driver temperature reading and both driver histograms.
        /// </summary>
        private readonly int? _driverBeta;
        private readonly int? _driverResistance;

        /// <summary>
        /// Fallbacks used only when building the module steady-state histogram ranges. Each
        /// replaces LedModuleBeta or LedModuleR when that value is zero.
        /// </summary>
        private const int BETA_VALUE = 3700;
        private const int RESISTANCE_VALUE = 15000;


        /// <summary>
        /// Stores the driver parameters exactly as given, null included, and passes the manager and
        /// token to the base.
        /// </summary>
        public DiagnosticsLedScriptV1(ICommunicationManager commManager, int? driverBeta, int? driverResistance, CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {
            _driverBeta = driverBeta;
            _driverResistance = driverResistance;
        }

        /// <summary>
        /// Returns a new list holding only DIAGNOSTICS_MB, because no read in this class uses any
        /// other bank.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { DIAGNOSTICS_MB };
        }

        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            // The first two steps are not defined in this class. The other four are this class's
            // own reads, each of which queues ReadMemoryBank requests with its own handler.
            var nextProcedure = new List<Action>
            {
                () => ReadDeviceProperties(node),
                () => ReadNtcCharaceristics(node),
                () => ReadSingleValues(node),
                () => ReadTimeValues(node),
                () => ReadBitValues(node),
                () => ReadHistogramValues(node),
            };

            QueueActions(nextProcedure, FeatureSet.DiagnosticsLed.Values, ReadWriteStatus.Failed, node);
        }

        /// <summary>
        /// Every field here is two bytes except the dim level, which is one. All replies share
        /// HandleSingleValuesData, which tells them apart only by message.Addr.
        /// </summary>
        protected void ReadSingleValues(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, SYSTEM_STARTS_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_DRIVER_MAX_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_DRIVER_MIN_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_MODULE_MAX_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, ABS_TEMP_MODULE_MIN_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, OVERVOLTAGE_COUNT_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, LED_VOLTAGE_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, LED_CURRENT_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, DRIVER_TEMPERATURE_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, MODULE_TEMPERATURE_ADDR, 2, HandleSingleValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, MODULE_DIMLEVEL_ADDR, 1, HandleSingleValuesData, node);
        }

        /// <summary>
        /// Both on-time counters are four bytes wide and share HandleTimeValuesData, which also
        /// switches on message.Addr.
        /// </summary>
        protected void ReadTimeValues(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, SYSTEM_ON_TIME_ADDR, 4, HandleTimeValuesData, node);
            ReadMemoryBank(DIAGNOSTICS_MB, LAMP_ON_TIME_ADDR, 4, HandleTimeValuesData, node);
        }

        protected void ReadBitValues(NetworkNode node)
        {
            // Reads the two-byte status word. HandleBitValuesData decodes flags from its second
            // byte only.
            ReadMemoryBank(DIAGNOSTICS_MB, DIAGNOSTIC_STATUS_ADDR, 2, HandleBitValuesData, node);
        }

        /// <summary>
        /// Each histogram has its own handler, so those handlers never check the address. The
        /// lengths here (16, 24, 24, 12, 12, 24) equal the products of the two counts each handler
        /// passes to GetListItemsFromDriverData.
        /// </summary>
        protected void ReadHistogramValues(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_LED_VOLTAGE_BINS_ADDR, 16, HandleHistogramLedVoltage, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_LED_CURRENT_BINS_ADDR, 24, HandleHistogramLedCurrent, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_DRIVER_TEMP_STARTUP_BINS_ADDR, 24, HandleHistogramDriverTempStartUp, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_MODULE_TEMP_STEADY_STATE_BINS_ADDR, 12, HandleHistogramModuleTempSteadyState, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_DRIVER_TEMP_STEADY_STATE_BINS_ADDR, 12, HandleHistogramDriverTempSteadyState, node);
            ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_MAINS_VOLTAGE_BINS_ADDR, 24, HandleHistogramMainVoltage, node);
        }

        protected void HandleTimeValuesData(CommunicationMessage message)
        {
            // A message whose address is neither time field adds nothing.
            if (message.Addr == SYSTEM_ON_TIME_ADDR)
            {
                // The four bytes are assembled high byte first. Bytes 00 01 51 80 give 0x00015180
                // = 86400.
                uint driverValue = (uint)(message.Data[0] << 0x18 | message.Data[1] << 0x10 | message.Data[2] << 8 | message.Data[3]);
                TimeDiagnosticsValues.Add(new TimeDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.SystemOnTime,
                    DisplayUnit = DiagnosticsTextResource.Unit.Time,
                    DriverValue = driverValue
                });
            }
            else if (message.Addr == LAMP_ON_TIME_ADDR)
            {
                // Uses the same byte order as the system on-time, but each byte is widened to uint
                // before it is shifted.
                uint driverValue = (uint)message.Data[0] << 0x18 | (uint)message.Data[1] << 0x10 | (uint)message.Data[2] << 8 | message.Data[3];
                TimeDiagnosticsValues.Add(new TimeDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.ModuleOnTime,
                    DisplayUnit = DiagnosticsTextResource.Unit.Time,
                    DriverValue = driverValue
                });
            }
        }

        protected void HandleSingleValuesData(CommunicationMessage message)
        {
            // Every two-byte field is high byte first: Data {0x01, 0x2C} gives 1 × 256 + 44 = 300.
            // Addresses not listed fall to default and add nothing.
            switch (message.Addr)
            {
                case SYSTEM_STARTS_ADDR:
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.SystemStarts,
                        DriverValue = message.Data[0] << 8 | message.Data[1]
                    });
                    break;
                case ABS_TEMP_DRIVER_MAX_ADDR:
                    // Driver temperatures pass the raw 16-bit value, with the constructor's driver
                    // beta and resistance, to the Alternate conversion.
                    int absTempDrvMaxData = message.Data[0] << 8 | message.Data[1];
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.MaximumRecordedDriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = DiagnosticsUtility.ResistanceToTemperatureAlternate(absTempDrvMaxData, _driverBeta, _driverResistance)
                    });
                    break;
                case ABS_TEMP_DRIVER_MIN_ADDR:
                    int absTempDrvMinData = message.Data[0] << 8 | message.Data[1];
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.MinimumRecordedDriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = DiagnosticsUtility.ResistanceToTemperatureAlternate(absTempDrvMinData, _driverBeta, _driverResistance)
                    });
                    break;
                case ABS_TEMP_MODULE_MAX_ADDR:
                    // Module temperatures use the non-Alternate conversion, with LedModuleBeta and
                    // LedModuleR taken directly as they stand.
                    int absTempModuleMaxData = message.Data[0] << 8 | message.Data[1];
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.MaximumRecordedLedModuleTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = DiagnosticsUtility.ResistanceToTemperature(absTempModuleMaxData, LedModuleBeta, LedModuleR)
                    });
                    break;
                case ABS_TEMP_MODULE_MIN_ADDR:
                    int absTempModuleMinData = message.Data[0] << 8 | message.Data[1];
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.MinimumRecordedLedModuleTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = DiagnosticsUtility.ResistanceToTemperature(absTempModuleMinData, LedModuleBeta, LedModuleR)
                    });
                    break;
                case OVERVOLTAGE_COUNT_ADDR:
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.MainsOvervoltageCount,
                        DriverValue = message.Data[0] << 8 | message.Data[1]
                    });
                    break;
                case LED_VOLTAGE_ADDR:
                    // Voltage and current are stored as the raw integers with only a unit
                    // attached. No scaling is applied here.
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.LedModuleVoltage,
                        DisplayUnit = DiagnosticsTextResource.Unit.Volts,
                        DriverValue = message.Data[0] << 8 | message.Data[1]
                    });
                    break;
                case LED_CURRENT_ADDR:
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.LedModuleCurrent,
                        DisplayUnit = DiagnosticsTextResource.Unit.MilliAmps,
                        DriverValue = message.Data[0] << 8 | message.Data[1]
                    });
                    break;
                case DRIVER_TEMPERATURE_ADDR:
                    int driverTemperatureData = message.Data[0] << 8 | message.Data[1];
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.DriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = DiagnosticsUtility.ResistanceToTemperatureAlternate(driverTemperatureData, _driverBeta, _driverResistance)
                    });
                    break;
                case MODULE_TEMPERATURE_ADDR:
                    int moduleTemperatureData = message.Data[0] << 8 | message.Data[1];
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.LedModuleTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = DiagnosticsUtility.ResistanceToTemperature(moduleTemperatureData, LedModuleBeta, LedModuleR)
                    });
                    break;
                case MODULE_DIMLEVEL_ADDR:
                    // The dim level is the single byte read for it, used directly as the percent
                    // value.
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.LedModuleDimLevel,
                        DisplayUnit = DiagnosticsTextResource.Unit.Percent,
                        DriverValue = message.Data[0]
                    });
                    break;
                default:
                    break;
            }
        }

        protected void HandleBitValuesData(CommunicationMessage message)
        {
            // Only Data[1] is decoded. Data[0] of the two-byte read is not used here.
            byte dataByte = message.Data[1];
            // A BitArray built from a byte array starts at the least significant bit, so
            // valuesArray[0] is bit 0. A byte of 0x05 sets ShortCircuit and ModuleNtcMissing and
            // clears the other six flags.
            var valuesArray = new BitArray(new[] { dataByte });

            // Every call appends eight entries, in bit order 0 to 7. A repeated read adds another
            // eight rather than replacing the earlier ones.
            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.ShortCircuit,
                DriverValue = valuesArray[0]
            });

            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.OpenCircuit,
                DriverValue = valuesArray[1]
            });

            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.ModuleNtcMissing,
                DriverValue = valuesArray[2]
            });

            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.ModuleLightReductionActive,
                DriverValue = valuesArray[3]
            });

            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.ModuleTemperatureTooHigh,
                DriverValue = valuesArray[4]
            });

            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.MainsTooHigh,
                DriverValue = valuesArray[5]
            });

            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.MainsTooLow,
                DriverValue = valuesArray[6]
            });

            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.StartFadeUpActive,
                DriverValue = valuesArray[7]
            });
        }

        protected void HandleHistogramDriverTempStartUp(CommunicationMessage message)
        {
            // Bin ranges for the driver start-up histogram are preset A converted to temperatures
            // with the driver beta and resistance.
            var histogramValues = DiagnosticsUtility.ConvertBinRangesToTemperaturesAlternate(
                DiagnosticsUtility.CreatePresetA(),
                _driverBeta,
                _driverResistance);

            // 6 and 4 multiply to the 24 bytes read at HISTOGRAM_DRIVER_TEMP_STARTUP_BINS_ADDR.
            // Keep the pair matched to the read length if either changes.
            var histDataDriverTempStartup = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.StartupDriverTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 4, histogramValues)
            };

            ListDiagnosticsValues.Add(histDataDriverTempStartup);
        }

        protected void HandleHistogramModuleTempSteadyState(CommunicationMessage message)
        {
            // A zero LedModuleBeta or LedModuleR counts as unset and is replaced by BETA_VALUE or
            // RESISTANCE_VALUE before preset B is converted. Any nonzero value passes through as
            // it is.
            var histogramValues = DiagnosticsUtility.ConvertBinRangesToTemperatures(
                DiagnosticsUtility.CreatePresetB(),
                LedModuleBeta == default(int) ? BETA_VALUE : LedModuleBeta,
                LedModuleR == default(int) ? RESISTANCE_VALUE : LedModuleR);

            // 6 × 2 = 12 bytes, the length read for the module steady-state block.
            var histDataModuleTempSteadyState = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.SteadyStateLedModuleTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 2, histogramValues)
            };

            ListDiagnosticsValues.Add(histDataModuleTempSteadyState);
        }

        protected void HandleHistogramDriverTempSteadyState(CommunicationMessage message)
        {
            var histogramValues = DiagnosticsUtility.ConvertBinRangesToTemperaturesAlternate(
                DiagnosticsUtility.CreatePresetI(),
                _driverBeta,
                _driverResistance);

            // 6 × 2 = 12 bytes, matching the read at HISTOGRAM_DRIVER_TEMP_STEADY_STATE_BINS_ADDR.
            var histDataDriverTempSteadyState = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.SteadyStateDriverTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 2, histogramValues)
            };

            ListDiagnosticsValues.Add(histDataDriverTempSteadyState);
        }

        protected void HandleHistogramLedCurrent(CommunicationMessage message)
        {
            // Current bin ranges come from MaxCurrent as it stands when the message is handled.
            var histogramValues = DiagnosticsUtility.CreateCurrentBinRanges(MaxCurrent);

            // 6 × 4 = 24 bytes, the length requested at HISTOGRAM_LED_CURRENT_BINS_ADDR.
            var histDataLedCurrent = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.LedModuleCurrentHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.MilliAmps,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 4, histogramValues)
            };

            ListDiagnosticsValues.Add(histDataLedCurrent);
        }

        protected void HandleHistogramLedVoltage(CommunicationMessage message)
        {
            // Voltage bin ranges come from MaxVoltage as it stands when the message is handled.
            var histogramValues = DiagnosticsUtility.CreateVoltageBinRanges(MaxVoltage);

            // This histogram is shorter than the others: 4 × 4 = 16 bytes, matching its read
            // length.
            var histDataLedVoltage = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.LampVoltageHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.Volts,
                ListItems = GetListItemsFromDriverData(message.Data, 4, 4, histogramValues)
            };

            ListDiagnosticsValues.Add(histDataLedVoltage);
        }

        protected void HandleHistogramMainVoltage(CommunicationMessage message)
        {
            // Mains voltage bins come from preset J and use no node-specific value.
            var histogramValues = DiagnosticsUtility.CreatePresetJ();

            // 6 × 4 = 24 bytes, as read from HISTOGRAM_MAINS_VOLTAGE_BINS_ADDR.
            var histDataMainVoltage = new ListDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.MainsVoltageHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.Volts,
                ListItems = GetListItemsFromDriverData(message.Data, 6, 4, histogramValues)
            };

            ListDiagnosticsValues.Add(histDataMainVoltage);
        }
    }
}
