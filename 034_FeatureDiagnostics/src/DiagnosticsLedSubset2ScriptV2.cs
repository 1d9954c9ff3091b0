/*
 * Adapts the V1 LED diagnostics script to a memory layout in which temperature, dim level and
 * status sit at shifted addresses. It overrides only the read and decode steps that differ and
 * keeps the voltage and current reads from V1. Its reply handler falls back to the V1 handler for
 * any address it does not claim. The status handler first runs the V1 decoding and then adds one
 * flag taken from the other status byte.
 */
using System.Collections;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

namespace FeatureDiagnostics
{
    public class DiagnosticsLedSubset2ScriptV2 : DiagnosticsLedSubset2ScriptV1
    {
        #region constants

        /// <summary>
        /// V1's constants are private, so this class declares its own, and inherited V1 methods
        /// such as ReadLedVoltage keep using V1's values.
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 9984;
        private const byte DRIVER_TEMPERATURE_ADDR = 0x08;
        private const byte MODULE_TEMPERATURE_ADDR = 0x09;
        private const byte MODULE_DIMLEVEL_ADDR = 0x0B;
        private const byte DIAGNOSTIC_STATUS_ADDR = 0x0C;
        /// <summary>
        /// Offset subtracted from the one-byte raw driver temperature to give degrees Celsius.
        /// </summary>
        private const int DRIVER_TEMPERATURE_CALCULATION = 55;

        #endregion

        public DiagnosticsLedSubset2ScriptV2(CommLayer.ICommunicationManager commManager, int? beta, int? resistance,
            CancellationToken cancellationToken = null)
            : base(commManager, beta, resistance, cancellationToken)
        {
        }

        /// <summary>
        /// Same sequence as V1, but the temperature and dim-level calls dispatch to the overrides
        /// below.
        /// </summary>
        protected override void ReadSingleValues(NetworkNode node)
        {
            ReadLedVoltage(node);
            ReadLedCurrent(node);
            ReadDriverTemperature(node);
            ReadModuleTemperature(node);
            ReadModuleDimLevel(node);
        }

        protected override void ReadDriverTemperature(NetworkNode node)
        {
            // Driver temperature is read with UsedTemperature_SIZE, and only its first byte is
            // decoded.
            ReadMemoryBank(DIAGNOSTICS_MB, DRIVER_TEMPERATURE_ADDR, UsedTemperature_SIZE, HandleSingleValuesData, node);
        }

        protected override void ReadModuleTemperature(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, MODULE_TEMPERATURE_ADDR, LedData_SIZE, HandleSingleValuesData, node);
        }

        protected override void ReadModuleDimLevel(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, MODULE_DIMLEVEL_ADDR, UsedDimLevel_SIZE, HandleSingleValuesData, node);
        }

        protected override void ReadBitValues(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, DIAGNOSTIC_STATUS_ADDR, LedData_SIZE, HandleBitValuesData, node);
        }

        protected override void HandleSingleValuesData(CommunicationMessage message)
        {
            // These cases are checked before the V1 switch. An address matched here never reaches
            // V1, while voltage and current replies pass through default to V1.
            switch (message.Addr)
            {
                case DRIVER_TEMPERATURE_ADDR:
                    // A raw byte of 80 gives 80 - 55 = 25 °C. The beta and resistance passed to
                    // the constructor play no part in this value.
                    var temperatureValue = message.Data[0] - DRIVER_TEMPERATURE_CALCULATION;
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.DriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue = temperatureValue
                    });
                    break;

                case MODULE_TEMPERATURE_ADDR:
                    var moduleValue = message.Data[0] << 8 | message.Data[1];
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.LedModuleTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue =
                            DiagnosticsUtility.ResistanceToTemperature(moduleValue, LedModuleBeta, LedModuleR)
                    });
                    break;

                case MODULE_DIMLEVEL_ADDR:
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.LedModuleDimLevel,
                        DisplayUnit = DiagnosticsTextResource.Unit.Percent,
                        DriverValue = message.Data[0]
                    });
                    break;

                default:
                    // Voltage (0x04) and current (0x06) replies are decoded by V1.
                    base.HandleSingleValuesData(message);
                    break;
            }
        }

        protected override void HandleBitValuesData(CommunicationMessage message)
        {
            //Bit Stream
            base.HandleBitValuesData(message);
            // After V1 appends its eight flags from Data[1], bit 0 of Data[0] is added as a ninth
            // entry.
            var data = message.Data[0];

            var status = new BitArray(new[] { data });

            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.DriverLightReductionActive,
                DriverValue = status[0x00]
            });
        }
    }
}
