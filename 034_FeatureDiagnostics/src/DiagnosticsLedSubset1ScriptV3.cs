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
    public class DiagnosticsLedSubset1ScriptV3 : DiagnosticsLedSubset1ScriptV2
    {
        /// <summary>
        /// The memory bank where the diagnostic information is stored
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 0x2600;

        /// <summary>
        /// The base address of the driver maximum temperature diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_DRIVER_MAX_ADDR = 0x0E;

        /// <summary>
        /// The base address of the driver minimum temperature diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_DRIVER_MIN_ADDR = 0x0F;

        /// <summary>
        /// The base address of the lamp on cycles diagnostics information block
        /// </summary>
        private const byte LAMP_ON_CYCLES_ADDR = 0x16;

        /// <summary>
        /// Calculation value for driver temperature calculations
        /// </summary>
        private const int DRIVER_TEMPERATURE_CALCULATION = 55;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsLedSubset1ScriptV3"/> class
        /// </summary>
        /// <param name="commManager">The communication manager to use</param>
        /// <param name="beta">The NTC beta value</param>
        /// <param name="resistance">The NTC resistor value</param>
        /// <param name="cancellationToken">A token that allows the script to be aborted</param>
        public DiagnosticsLedSubset1ScriptV3(ICommunicationManager commManager, int? beta, int? resistance, CancellationToken cancellationToken = null) : base(commManager, beta, resistance, cancellationToken)
        {
        }

        #region protected functions
        /// <summary>
        /// Reads the lamp on cycles count from the device
        /// </summary>
        /// <param name="node">The node to read the lamp on cycles count from</param>
        protected override void ReadLampOnCycles(NetworkNode node)
        {
            // In this layout the lamp on-cycles counter grows to four bytes, 0x16-0x19.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                LAMP_ON_CYCLES_ADDR,
                4,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Handles the response containing the single values diagnostics data
        /// </summary>
        /// <param name="message">The communication message containing the data</param>
        protected override void HandleSingleValuesData(CommunicationMessage message)
        {
            int? convertedValue;
            // The driver temperature and lamp cycle cases replace the V2 handling. Every other
            // address passes down to the V2 handler.
            switch (message.Addr)
            {
                case ABS_TEMP_DRIVER_MAX_ADDR:
                    {
                        int value = message.Data[0];

                        {
                            // A raw 0xFF is shown as no value instead of 200 °C. Any other byte is
                            // offset by 55, so for example 0x50 gives 25.
                            convertedValue = (value == 0xFF)
                                ? (int?)null
                                : (value - DRIVER_TEMPERATURE_CALCULATION);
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
                        int value = message.Data[0];

                        {
                            // This follows the same rule as the maximum: 0xFF becomes null, and
                            // any other value is reduced by 55.
                            convertedValue = (value == 0xFF)
                                ? (int?)null
                                : (value - DRIVER_TEMPERATURE_CALCULATION);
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

                case LAMP_ON_CYCLES_ADDR:
                    // Bytes 2-3 form the high 16-bit word and bytes 0-1 the low word. For example,
                    // 00 05 00 01 gives 1 × 65536 + 5 = 65541. If byte 2 is 0x80 or above, the int
                    // shift makes the result negative.
                    int twoFiftySixValue = ((message.Data[2] << 8) | message.Data[3]) << 16;
                    int masterValue = (message.Data[0] << 8) | message.Data[1];
                    this.SingleDiagnosticsValues.Add(
                        new SingleDiagnosticsValue
                        {
                            DisplayName = DiagnosticsTextResource.LampOnCyclesCount,
                            DriverValue = twoFiftySixValue + masterValue
                        });
                    break;

                default:
                    base.HandleSingleValuesData(message);
                    break;
            }
        }
        #endregion
    }
}
