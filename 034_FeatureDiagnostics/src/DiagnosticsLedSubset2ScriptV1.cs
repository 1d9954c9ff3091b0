/*
 * Reads LED diagnostics for a node from one memory bank and turns the raw reply bytes into display
 * entries. ReadSpecificDiagnostics queues three read steps. Each single-value read requests one
 * address and passes the reply to HandleSingleValuesData, which picks the entry by the reply's
 * address. The status read goes to HandleBitValuesData, which splits one status byte into named
 * flags. Results are appended to the SingleDiagnosticsValues and BitDiagnosticsValues collections,
 * and the read and decode methods are virtual so a derived script can move addresses and
 * reinterpret replies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

namespace FeatureDiagnostics
{
    public class DiagnosticsLedSubset2ScriptV1 : DiagnosticsScript
    {
        #region constants

        /// <summary>
        /// Every read in this class targets this one bank, and the address constants below are
        /// offsets inside it.
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 9984;

        #region memorybank addresses Diagnostics

        /// <summary>
        /// Voltage, current and the two temperatures sit two bytes apart and are each decoded as a
        /// 16-bit big-endian value; dim level and status follow them.
        /// </summary>
        private const byte LED_VOLTAGE_ADDR = 0x04;
        private const byte LED_CURRENT_ADDR = 0x06;
        private const byte DRIVER_TEMPERATURE_ADDR = 0x08;
        private const byte MODULE_TEMPERATURE_ADDR = 0x0A;
        private const byte MODULE_DIMLEVEL_ADDR = 0x0C;
        private const byte DIAGNOSTIC_STATUS_ADDR = 0x0D;

        #endregion

        #endregion

        /// <summary>
        /// Optional NTC parameters supplied by the caller. They feed only the driver temperature
        /// conversion; module temperature uses LedModuleBeta and LedModuleR instead.
        /// </summary>
        private readonly int? _beta;
        private readonly int? _resistance;

        public DiagnosticsLedSubset2ScriptV1(CommLayer.ICommunicationManager commManager, int? beta, int? resistance,
            CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {
            _beta = beta;
            _resistance = resistance;
        }

        /// <summary>
        /// Only the diagnostics bank is reported, which matches every ReadMemoryBank call in this
        /// class and in V2.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { DIAGNOSTICS_MB };
        }

        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            // The three steps are passed in this order, together with the DiagnosticsLed feature
            // set and the READ_DISPLAY status, for this node.
            QueueActions(new List<Action>
                {
                    () => ReadNtcCharaceristics(node),
                    () => ReadSingleValues(node),
                    () => ReadBitValues(node)
                }, Utility.FeatureSet.DiagnosticsLed.Values, ReadWriteStatus.READ_DISPLAY, node);
        }

        /// <summary>
        /// Issues five reads. Each reply is routed by its address in HandleSingleValuesData rather
        /// than by call order.
        /// </summary>
        protected virtual void ReadSingleValues(NetworkNode node)
        {
            ReadLedVoltage(node);
            ReadLedCurrent(node);
            ReadDriverTemperature(node);
            ReadModuleTemperature(node);
            ReadModuleDimLevel(node);
        }

        protected void ReadLedVoltage(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, LED_VOLTAGE_ADDR, LedData_SIZE, HandleSingleValuesData, node);
        }

        protected void ReadLedCurrent(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, LED_CURRENT_ADDR, LedData_SIZE, HandleSingleValuesData, node);
        }

        protected virtual void ReadDriverTemperature(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, DRIVER_TEMPERATURE_ADDR, LedData_SIZE, HandleSingleValuesData, node);
        }

        protected virtual void ReadModuleTemperature(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, MODULE_TEMPERATURE_ADDR, LedData_SIZE, HandleSingleValuesData, node);
        }

        protected virtual void ReadModuleDimLevel(NetworkNode node)
        {
            // Dim level is requested with UsedDimLevel_SIZE rather than LedData_SIZE, and the
            // handler reads only its first byte.
            ReadMemoryBank(DIAGNOSTICS_MB, MODULE_DIMLEVEL_ADDR, UsedDimLevel_SIZE, HandleSingleValuesData, node);
        }

        protected virtual void ReadBitValues(NetworkNode node)
        {
            ReadMemoryBank(DIAGNOSTICS_MB, DIAGNOSTIC_STATUS_ADDR, LedData_SIZE, HandleBitValuesData, node);
        }

        protected virtual void HandleSingleValuesData(CommunicationMessage message)
        {
            // Routing is by message.Addr, so a reply whose address matches no case adds no entry.
            switch (message.Addr)
            {
                case LED_VOLTAGE_ADDR:
                    // Data[0] is the high byte, so Data = {0x01, 0x2C} gives 0x012C = 300. The
                    // shift binds tighter than |, so no parentheses are needed.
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
                    // The raw 16-bit reading is converted to degrees by the alternate conversion,
                    // using the beta and resistance passed to the constructor.
                    var driverValue = message.Data[0] << 8 | message.Data[1];
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.DriverTemperature,
                        DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                        DriverValue =
                            DiagnosticsUtility.ResistanceToTemperatureAlternate(driverValue, _beta,
                                _resistance)
                    });
                    break;

                case MODULE_TEMPERATURE_ADDR:
                    // Module temperature uses the same byte order but converts with the fixed
                    // LedModuleBeta and LedModuleR.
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
                    // Dim level is a single byte stored directly as the percentage.
                    SingleDiagnosticsValues.Add(new SingleDiagnosticsValue
                    {
                        DisplayName = DiagnosticsTextResource.LedModuleDimLevel,
                        DisplayUnit = DiagnosticsTextResource.Unit.Percent,
                        DriverValue = message.Data[0]
                    });
                    break;
            }
        }

        protected virtual void HandleBitValuesData(CommunicationMessage message)
        {
            // Only the second byte of the status reply is decoded here; V2 also decodes the first
            // byte.
            var data = message.Data[1];
            // A BitArray built from a byte puts that byte's least significant bit at index 0. For
            // example, data 0x05 sets indices 0 and 2, so ShortCircuit and ModuleNtcMissing report
            // true.
            var status = new BitArray(new[] { data });

            // Three flag positions come from ValueTables lookups and the rest index bits directly.
            // All eight entries are appended in this fixed order on every reply.
            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.MainsTooHigh,
                DriverValue = status[ValueTables.GetInt(11)]
            });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.OpenCircuit,
                DriverValue = status[0x01]
            });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.StartFadeUpActive,
                DriverValue = status[ValueTables.GetInt(13)]
            });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.ModuleLightReductionActive,
                DriverValue = status[ValueTables.GetInt(9)]
            });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.ShortCircuit,
                DriverValue = status[0x00]
            });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.ModuleTemperatureTooHigh,
                DriverValue = status[0x04]
            });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.MainsTooLow,
                DriverValue = status[0x06]
            });
            BitDiagnosticsValues.Add(new BitDiagnosticsValue
            {
                DisplayName = DiagnosticsTextResource.ModuleNtcMissing,
                DriverValue = status[0x02]
            });
        }
    }
}
