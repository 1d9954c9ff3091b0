using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;
using static Utility.FeatureSet;
using Utility.Types;

namespace FeatureDiagnostics
{
    /// <summary>
    /// The script for reading MainsSubset1 diagnostics
    /// </summary>
    public class DiagnosticsLedSubset1ScriptV1 : DiagnosticsScript
    {
        /// <summary>
        /// The memory bank where the diagnostic information is stored
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 0x2600;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte SYSTEM_STARTS_ADDR = 0x04;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte SYSTEM_ON_TIME_ADDR = 0x06;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte LAMP_ON_TIME_ADDR = 0x0A;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_DRIVER_MAX_ADDR = 0x0E;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_DRIVER_MIN_ADDR = 0x10;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_MODULE_MAX_ADDR = 0x12;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte ABS_TEMP_MODULE_MIN_ADDR = 0x14;

        /// <summary>
        /// The base address of the diagnostics information block
        /// </summary>
        private const byte OVERVOLTAGE_COUNT_ADDR = 0x16;

        /// <summary>
        /// The NTC beta value
        /// </summary>
        private readonly int? _beta;

        /// <summary>
        /// The NTC resistor value
        /// </summary>
        private readonly int? _resistance;

        /// <summary>
        /// Initializes a new instance of the <see cref="DiagnosticsLedSubset1ScriptV1"/> class
        /// </summary>
        /// <param name="commManager">The communication manager to use</param>
        /// <param name="beta">The NTC beta value</param>
        /// <param name="resistance">The NTC resistor value</param>
        /// <param name="cancellationToken">A token that allows the script to be aborted</param>
        public DiagnosticsLedSubset1ScriptV1(ICommunicationManager commManager, int? beta, int? resistance, CancellationToken cancellationToken = null) : base(commManager, cancellationToken)
        {
            // Beta and resistance may be null; they are passed as-is to the driver temperature
            // conversion of this class and are not used for the module temperatures, which use
            // LedModuleBeta and LedModuleR instead.
            this._beta = beta;
            this._resistance = resistance;
        }

        /// <summary>
        /// Get a list of all the memory banks this script reads or writes during execution
        /// </summary>
        /// <returns>An enumeration of all the memory banks the script uses during execution</returns>
        public override List<ushort> UsedMemoryBanks()
        {
            // Only the diagnostics bank is listed, so every read in this script and its derived
            // versions must stay within DIAGNOSTICS_MB.
            return new List<ushort> { DIAGNOSTICS_MB };
        }

        #region protected functions

        /// <summary>
        /// Creates and queues the read commands to retrieve the diagnostics information from the device
        /// </summary>
        /// <param name="node">The node from which the diagnostics should be read from</param>
        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            // The three groups run in this order: NTC characteristics first, then the single
            // values, then the time values. The NTC read comes first because the module
            // temperature handlers convert with LedModuleBeta and LedModuleR.
            List<Action> actions = new List<Action>
            {
                () => this.ReadNtcCharaceristics(node),
                () => this.ReadSingleValues(node),
                () => this.ReadTimeValues(node)
            };

            // Every queued read reports against DiagnosticsLed.Values and uses the same read
            // status for each node.
            QueueActions(
                actions,
                FeatureSet.DiagnosticsLed.Values,
                ReadWriteStatus.OneDiagnoticsScriptRead,
                node);
        }

        /// <summary>
        /// Read diagnostics for the time packed  values from the given node
        /// </summary>
        /// <param name="node">The node to read the values from</param>
        protected void ReadTimeValues(NetworkNode node)
        {
            // The length is the distance to the next field, 0x0A - 0x06 = 4 bytes. That matches
            // the four bytes HandleTimeValuesData combines, so moving either address changes the
            // read size.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                SYSTEM_ON_TIME_ADDR,
                LAMP_ON_TIME_ADDR - SYSTEM_ON_TIME_ADDR,
                this.HandleTimeValuesData,
                node);

            // The length is 0x0E - 0x0A = 4 bytes. It depends on ABS_TEMP_DRIVER_MAX_ADDR directly
            // following the lamp on-time field.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                LAMP_ON_TIME_ADDR,
                ABS_TEMP_DRIVER_MAX_ADDR - LAMP_ON_TIME_ADDR,
                this.HandleTimeValuesData,
                node);
        }

        /// <summary>
        /// Read diagnostics for the single values  values from the given node
        /// </summary>
        /// <param name="node">The node to read the values from</param>
        protected virtual void ReadSingleValues(NetworkNode node)
        {
            // Each value is read on its own, and the handler tells them apart by the start address
            // of the response. Every address must therefore be unique and must match a case in
            // HandleSingleValuesData.
            this.ReadSystemStarts(node);
            // These four calls are virtual so later layouts can change the address and length
            // without touching this ordering.
            this.ReadDriverMaxTemperature(node);
            this.ReadDriverMinTemperature(node);
            this.ReadModuleMaxTemperature(node);
            this.ReadModuleMinTemperature(node);
            // Derived versions append further reads after this one by calling the base method
            // first.
            this.ReadOvervoltageCount(node);
        }

        /// <summary>
        /// Reads the system starts from the device
        /// </summary>
        /// <param name="node">The node to read the system starts from</param>
        protected void ReadSystemStarts(NetworkNode node)
        {
            // System starts is a 16-bit counter at 0x04-0x05. No derived version overrides this
            // read, so its address stays the same in all layouts.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                SYSTEM_STARTS_ADDR,
                2,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Reads the driver maximum temperature from the device
        /// </summary>
        /// <param name="node">The node to read the driver maximum temperature from</param>
        protected virtual void ReadDriverMaxTemperature(NetworkNode node)
        {
            // In this layout each temperature field is two bytes, and the handler reads it as a
            // big-endian raw value for the NTC conversion.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                ABS_TEMP_DRIVER_MAX_ADDR,
                2,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Reads the driver minimum temperature from the device
        /// </summary>
        /// <param name="node">The node to read the driver minimum temperature from</param>
        protected virtual void ReadDriverMinTemperature(NetworkNode node)
        {
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                ABS_TEMP_DRIVER_MIN_ADDR,
                2,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Reads the module maximum temperature from the device
        /// </summary>
        /// <param name="node">The node to read the module maximum temperature from</param>
        protected virtual void ReadModuleMaxTemperature(NetworkNode node)
        {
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
        protected virtual void ReadModuleMinTemperature(NetworkNode node)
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
        protected virtual void ReadOvervoltageCount(NetworkNode node)
        {
            // The two bytes at 0x16-0x17 hold a big-endian overvoltage count, so the largest value
            // is 65535.
            this.ReadMemoryBank(
                DIAGNOSTICS_MB,
                OVERVOLTAGE_COUNT_ADDR,
                2,
                this.HandleSingleValuesData,
                node);
        }

        /// <summary>
        /// Handles the response containing the time packed  diagnostics data
        /// </summary>
        /// <param name="message">The communication message containing the data</param>
        protected void HandleTimeValuesData(CommunicationMessage message)
        {
            // The switch routes on the response's start address. An address with no matching case
            // adds nothing.
            switch (message.Addr)
            {
                case SYSTEM_ON_TIME_ADDR:
                    // The value is big-endian over four bytes. For example, 00 01 00 00 gives
                    // 65536. The cast to uint keeps values with the top bit set positive, because
                    // the int shift result would otherwise be negative.
                    this.TimeDiagnosticsValues.Add(
                        new TimeDiagnosticsValue
                        {
                            DisplayName = DiagnosticsTextResource.SystemOnTime,
                            DriverValue =
                                (uint)((message.Data[0] << 24) | (message.Data[1] << 16) | (message.Data[2] << 8) | message.Data[3])
                        });
                    break;

                case LAMP_ON_TIME_ADDR:
                    // This field is stored as lamp on-time but is shown as module on-time. It uses
                    // the same four-byte big-endian decoding as the system on-time.
                    this.TimeDiagnosticsValues.Add(
                        new TimeDiagnosticsValue
                        {
                            DisplayName = DiagnosticsTextResource.ModuleOnTime,
                            DriverValue =
                                (uint)((message.Data[0] << 24) | (message.Data[1] << 16) | (message.Data[2] << 8) | message.Data[3])
                        });
                    break;
            }
        }

        /// <summary>
        /// Handles the response containing the single values diagnostics data
        /// </summary>
        /// <param name="message">The communication message containing the data</param>
        protected virtual void HandleSingleValuesData(CommunicationMessage message)
        {
            switch (message.Addr)
            {
                // This decodes a big-endian 16-bit value. For example, 0x01 0x2C gives 300.
                case SYSTEM_STARTS_ADDR:
                    this.SingleDiagnosticsValues.Add(
                        new SingleDiagnosticsValue
                        {
                            DisplayName = DiagnosticsTextResource.SystemStarts,
                            DriverValue = (message.Data[0] << 8) | message.Data[1]
                        });
                    break;

                // The raw 16-bit reading is converted with the beta and resistance values given to
                // the constructor. Either of those may be null.
                case ABS_TEMP_DRIVER_MAX_ADDR:
                    this.SingleDiagnosticsValues.Add(
                        new SingleDiagnosticsValue
                        {
                            DisplayName = DiagnosticsTextResource.MaximumRecordedDriverTemperature,
                            DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                            DriverValue = DiagnosticsUtility.ResistanceToTemperatureAlternate((message.Data[0] << 8) | message.Data[1], this._beta, this._resistance)
                        });
                    break;

                case ABS_TEMP_DRIVER_MIN_ADDR:
                    this.SingleDiagnosticsValues.Add(
                        new SingleDiagnosticsValue
                        {
                            DisplayName = DiagnosticsTextResource.MinimumRecordedDriverTemperature,
                            DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                            DriverValue = DiagnosticsUtility.ResistanceToTemperatureAlternate((message.Data[0] << 8) | message.Data[1], this._beta, this._resistance)
                        });
                    break;

                // Module temperatures go through shared helpers so later layouts can reuse the
                // same conversion.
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
            }
        }

#pragma warning disable S1199
        /// <summary>
        /// Handles the response containing the single values diagnostics data for the module max
        /// </summary>
        /// <param name="message">The communication message containing the data</param>
        protected void HandleSingleValuesDataModuleMaxTemperature(CommunicationMessage message)
        {
            // The 16-bit big-endian raw reading is passed to ResistanceToTemperature together with
            // the module NTC constants, not the constructor values.
            int resistance = (message.Data[0] << 8) | message.Data[1];
            this.SingleDiagnosticsValues.Add(
                new SingleDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.MaximumRecordedLedModuleTemperature,
                    DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                    DriverValue =
                        DiagnosticsUtility.ResistanceToTemperature(resistance, LedModuleBeta, LedModuleR)
                });
        }

        /// <summary>
        /// Handles the response containing the single values diagnostics data for the module min
        /// </summary>
        /// <param name="message">The communication message containing the data</param>
        protected void HandleSingleValuesDataModuleMinTemperature(CommunicationMessage message)
        {
            // This uses the same decoding and constants as the module maximum temperature.
            int resistance = (message.Data[0] << 8) | message.Data[1];
            this.SingleDiagnosticsValues.Add(
                new SingleDiagnosticsValue
                {
                    DisplayName = DiagnosticsTextResource.MinimumRecordedLedModuleTemperature,
                    DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                    DriverValue =
                        DiagnosticsUtility.ResistanceToTemperature(resistance, LedModuleBeta, LedModuleR)
                });
        }
#pragma warning restore S1199
        #endregion
    }
}
