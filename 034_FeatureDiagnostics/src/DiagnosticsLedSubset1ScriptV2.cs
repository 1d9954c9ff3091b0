using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using Utility.Types;

namespace FeatureDiagnostics
{
    /// <summary>
    /// The script for reading MainsSubset1 diagnostics
    /// </summary>
    public class DiagnosticsLedSubset1ScriptV2 : DiagnosticsLedSubset1ScriptV1
    {
        /// <summary>
        /// The memory bank where the diagnostic information is stored
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 0x2600;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_DRIVER_MAX_ADDR = 0x0E;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_DRIVER_MIN_ADDR = 0x0F;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_MODULE_MAX_ADDR = 0x10;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_MODULE_MIN_ADDR = 0x12;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte OVERVOLTAGE_COUNT_ADDR = 0x14;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte LAMP_ON_CYCLES_ADDR = 0x16;

        /// <summary>
        /// Calculation value for driver temperature calculations
        /// </summary>
        private const int DRIVER_TEMPERATURE_CALCULATION = 55;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsLedSubset1ScriptV2"/> class
        /// </summary>
        /// <param name="commManager">The communication manager to use</param>
        /// <param name="beta">The NTC beta value</param>
        /// <param name="resistance">The NTC resistor value</param>
        /// <param name="cancellationToken">A token that allows the script to be aborted</param>
        public DiagnosticsLedSubset1ScriptV2(ICommunicationManager commManager, int? beta, int? resistance, CancellationToken cancellationToken = null) : base(commManager, beta, resistance, cancellationToken)
        {
        }

        #region protected functions
        /// <summary>
        /// Read diagnostics for the single values  values from the given node
        /// </summary>
        /// <param name="node">The node to read the values from</param>
        protected override void ReadSingleValues(NetworkNode node)
        {
            // The base reads are queued first and the lamp on-cycles read goes last. The addresses
            // this class uses replace the base ones through the overridden read methods.
            base.ReadSingleValues(node);
            this.ReadLampOnCycles(node);
        }

        /// <summary>
        /// Reads the driver maximum temperature from the device
        /// </summary>
        /// <param name="node">The node to read the driver maximum temperature from</param>
        protected override void ReadDriverMaxTemperature(NetworkNode node)
        {
            // In this layout the driver temperatures are one byte each (0x0E and 0x0F), so every
            // field after them sits two bytes lower than in V1.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                ABS_TEMP_DRIVER_MAX_ADDR,
                1,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Reads the driver minimum temperature from the device
        /// </summary>
        /// <param name="node">The node to read the driver minimum temperature from</param>
        protected override void ReadDriverMinTemperature(NetworkNode node)
        {
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                ABS_TEMP_DRIVER_MIN_ADDR,
                1,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Reads the module maximum temperature from the device
        /// </summary>
        /// <param name="node">The node to read the module maximum temperature from</param>
        protected override void ReadModuleMaxTemperature(NetworkNode node)
        {
            // Module maximum temperature moves to 0x10 and is still two bytes, so the shared
            // module handler decodes it unchanged.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                ABS_TEMP_MODULE_MAX_ADDR,
                2,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Reads the module minimum temperature from the device
        /// </summary>
        /// <param name="node">The node to read the module minimum temperature from</param>
        protected override void ReadModuleMinTemperature(NetworkNode node)
        {
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                ABS_TEMP_MODULE_MIN_ADDR,
                2,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Reads the overvoltage count from the device
        /// </summary>
        /// <param name="node">The node to read the overvoltage count from</param>
        protected override void ReadOvervoltageCount(NetworkNode node)
        {
            // Overvoltage count moves to 0x14, which frees 0x16 for the lamp on-cycles counter.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                OVERVOLTAGE_COUNT_ADDR,
                2,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Reads the lamp on cycles count from the device
        /// </summary>
        /// <param name="node">The node to read the lamp on cycles count from</param>
        protected virtual void ReadLampOnCycles(NetworkNode node)
        {
            // This reads two bytes at 0x16. V3 overrides it to read four.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                LAMP_ON_CYCLES_ADDR,
                2,
                this.HandleSingleValuesData,
                node);
        }

#pragma warning disable S1199
        /// <summary>
        /// Handles the response containing the single values diagnostics data
        /// </summary>
        /// <param name="message">The communication message containing the data</param>
        protected override void HandleSingleValuesData(CommunicationMessage message)
        {
            int value;

            // The switch uses this class's address constants. In this layout 0x10, 0x12 and 0x16
            // hold different fields than in V1, so these cases must come before the fallthrough to
            // the base handler.
            switch (message.Addr)
            {
                case ABS_TEMP_DRIVER_MAX_ADDR:
                    {
                        // A single unsigned byte holds the driver temperature with an offset of
                        // 55. For example, a raw 80 gives 25 °C and a raw 0 gives -55 °C.
                        value = message.Data[0];

                        {
                            int convertedValue = value - DRIVER_TEMPERATURE_CALCULATION;
                            this.SingleDiagnosticsValues.Add(
                                new SingleDiagnosticsValue
                                {
                                    DisplayName = DiagnosticsTextResource.MaximumRecordedDriverTemperature,
                                    DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                                    DriverValue = convertedValue
                                });
                        }

                        break;
                    }

                case ABS_TEMP_DRIVER_MIN_ADDR:
                    {
#pragma warning restore S1199
                        // This uses the same one-byte, offset-55 encoding as the maximum
                        // temperature.
                        value = message.Data[0];

                        {
                            int convertedValue = value - DRIVER_TEMPERATURE_CALCULATION;
                            this.SingleDiagnosticsValues.Add(
                                new SingleDiagnosticsValue
                                {
                                    DisplayName = DiagnosticsTextResource.MinimumRecordedDriverTemperature,
                                    DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                                    DriverValue = convertedValue
                                });
                        }

                        break;
                    }

                case ABS_TEMP_MODULE_MAX_ADDR:
                    this.HandleSingleValuesDataModuleMaxTemperature(message);
                    break;

                case ABS_TEMP_MODULE_MIN_ADDR:
                    this.HandleSingleValuesDataModuleMinTemperature(message);
                    break;

                case OVERVOLTAGE_COUNT_ADDR:
                    this.SingleDiagnosticsValues.Add(
                        new SingleDiagnosticsValue
                        {
                            DisplayName = DiagnosticsTextResource.MainsOvervoltageCount,
                            DriverValue = (message.Data[0] << 8) | message.Data[1]
                        });
                    break;

                // This decodes a big-endian 16-bit cycle count.
                case LAMP_ON_CYCLES_ADDR:
                    this.SingleDiagnosticsValues.Add(
                        new SingleDiagnosticsValue
                        {
                            DisplayName = DiagnosticsTextResource.LampOnCyclesCount,
                            DriverValue = (message.Data[0] << 8) | message.Data[1]
                        });
                    break;

                // Only system starts (0x04) still reaches the base handler here. The base's other
                // addresses are all matched above, so they never arrive at the base.
                default:
                    base.HandleSingleValuesData(message);
                    break;
            }
        }
        #endregion
    }
}
