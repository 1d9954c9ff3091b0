/*
 * Collects LED diagnostics from one memory bank and turns six histogram regions into labelled list
 * values. ReadSpecificDiagnostics queues three read steps. The histogram step issues six bank
 * reads, each with its own handler callback that receives the returned message. Each handler picks
 * a set of bin ranges, converts the data through GetListItemsFromDriverData and appends the result
 * to ListDiagnosticsValues. The field _isOutdoor is shared state: the histogram step sets it per
 * node before issuing the reads, and the three temperature handlers read it to choose between two
 * presets.
 */
using System;
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using static Utility.FeatureSet;
using Utility.Types;

namespace FeatureDiagnostics
{
    public class DiagnosticsLedSubset3ScriptV1 : DiagnosticsScript
    {

        #region Constructor(Constructor)

        /// <summary>
        /// Passes both arguments to the base unchanged; the token defaults to null when the caller
        /// gives none.
        /// </summary>
        public DiagnosticsLedSubset3ScriptV1(ICommunicationManager commManager, CancellationToken cancellationToken = null)
            : base(commManager, cancellationToken)
        {

        }

        #endregion

        #region Constants (Constants)
        /// <summary>
        /// Bank identifier used by every read here and the only entry reported by UsedMemoryBanks,
        /// so the two must change together.
        /// </summary>
        private const ushort DIAGNOSTICS_MB = 0x2800;
        /// <summary>
        /// Start addresses of the histogram regions inside DIAGNOSTICS_MB; each one pairs with one
        /// handler in ReadHistogramValues.
        /// </summary>
        private const byte HISTOGRAM_DRIVER_TEMP_STARTUP_BINS_ADDR = 0x4;
        private const byte HISTOGRAM_MODULE_TEMP_STEADY_STATE_BINS_ADDR = 0x1C;
        private const byte HISTOGRAM_DRIVER_TEMP_STEADY_STATE_BINS_ADDR = 0x28;
        private const byte HISTOGRAM_LED_CURRENT_BINS_ADDR = 0x34;
        private const byte HISTOGRAM_LED_VOLTAGE_BINS_ADDR = 0x4C;
        private const byte HISTOGRAM_MAINS_VOLTAGE_BINS_ADDR = 0x5C;

        /// <summary>
        /// Chooses between the two bin-range presets in the temperature handlers; it is written by
        /// ReadHistogramValues before its reads are issued and read when the responses are handled.
        /// </summary>
        private bool _isOutdoor;
        #endregion

        #region Public Methods (Public Methods)
        /// <summary>
        /// Get the list of memory bank IDs that are used to display the data for this Device.
        /// </summary>
        /// <returns></returns>
        public override List<ushort> UsedMemoryBanks()
        {
            // A new list is built on each call, so callers can change it without affecting later
            // calls.
            return new List<ushort>() { DIAGNOSTICS_MB };
        }

        #endregion

        #region ReadSpecificDiagnostics (Read Specific Diagnostics)
        /// <summary>
        /// Method to Read diagnostics specific to LedSubsetDeviceFirmware3.
        /// </summary>
        /// <param name="node">Device being diagnosed</param>
        protected override void ReadSpecificDiagnostics(NetworkNode node)
        {
            // The three steps are handed over as one batch in this order, so properties and NTC
            // characteristics are queued ahead of the histogram reads.
            List<Action> statActions = new List<Action>()
                                            {
                                                () => ReadDeviceProperties(node),
                                                () => ReadNtcCharaceristics(node),
                                                () => ReadHistogramValues(node)
                                            };

            QueueActions(statActions, DiagnosticsLed.Values, ReadWriteStatus.Read10, node);
        }
        #endregion

        #region ReadHistogramValues (Read Histogram Values)

        /// <summary>
        /// Method to Read Diagnostics Histogram Values.
        /// </summary>
        /// <param name="node">Device being diagnosed</param>
        protected void ReadHistogramValues(NetworkNode node)
        {
            // Any node that is not a DeviceNode yields null here, and then no histogram is read or
            // added.
            var device = node as DeviceNode;

            if (device != null)
            {
                // Reset first so that a value left from an earlier compatible node does not carry
                // over to an incompatible one.
                _isOutdoor = false;
                if (DiagnosticsUtility.IsCompatibleDevice(device.DeviceType, device.FamilyType))
                {
                    // Set for each node, so only a compatible device uses the outdoor presets.
                    _isOutdoor = true;
                }


                // Each read names its own handler, which runs with the returned message; the
                // handlers do not depend on one another, only on _isOutdoor and the base values
                // MaxVoltage, MaxCurrent, LedModuleR and LedModuleBeta.
                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_LED_VOLTAGE_BINS_ADDR, 0x07,
                                HandleHistogramLedVoltage, node);

                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_LED_CURRENT_BINS_ADDR, 0x05,
                                HandleHistogramLedCurrent, node);

                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_DRIVER_TEMP_STEADY_STATE_BINS_ADDR, 0x11,
                                HandleHistogramDriverTempSteadyState, node);

                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_MODULE_TEMP_STEADY_STATE_BINS_ADDR, 0x11,
                                HandleHistogramModuleTempSteadyState, node);

                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_DRIVER_TEMP_STARTUP_BINS_ADDR, 0x05,
                                HandleHistogramDriverTempStartUp, node);

                ReadMemoryBank(DIAGNOSTICS_MB, HISTOGRAM_MAINS_VOLTAGE_BINS_ADDR, 0x05,
                                HandleHistogramMainVoltage, node);
            }
        }

        protected void HandleHistogramDriverTempStartUp(CommunicationMessage message)
        {
            // Outdoor devices get PresetD and others get PresetC; the same true/false split picks
            // H or G and F or E in the two steady-state handlers.
            var histogramBinRanges = _isOutdoor
                                         ? DiagnosticsUtility.CreatePresetD()
                                         : DiagnosticsUtility.CreatePresetC();

            var listValue = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.StartupDriverTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, FactorGainOffsetDataSize, HistogramBinDataSize, histogramBinRanges)
            };

            ListDiagnosticsValues.Add(listValue);
        }

        protected void HandleHistogramModuleTempSteadyState(CommunicationMessage message)
        {
            var histogramBinRanges = _isOutdoor
                                         ? DiagnosticsUtility.CreatePresetH()
                                         : DiagnosticsUtility.CreatePresetG();

            var listValue = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.SteadyStateLedModuleTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, FactorGainOffsetDataSize, HistogramBinDataSize,histogramBinRanges)


            };

            // The list is built either way but is only kept when both LedModuleR and LedModuleBeta
            // are above zero; if either is zero or negative, this histogram is dropped without
            // notice.
            if ((LedModuleR > 0) && (LedModuleBeta > 0))
            {
                ListDiagnosticsValues.Add(listValue);
            }
        }

        protected void HandleHistogramDriverTempSteadyState(CommunicationMessage message)
        {

            var histogramBinRanges = _isOutdoor
                                         ? DiagnosticsUtility.CreatePresetF()
                                         : DiagnosticsUtility.CreatePresetE();

            var listValue = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.SteadyStateDriverTemperatureHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.DegreesCelsius,
                ListItems = GetListItemsFromDriverData(message.Data, FactorGainOffsetDataSize, HistogramBinDataSize, histogramBinRanges)
            };

            ListDiagnosticsValues.Add(listValue);
        }

        protected void HandleHistogramLedCurrent(CommunicationMessage message)
        {
            // Bin ranges scale with MaxCurrent, so they reflect whatever value the base class
            // holds when the response is handled.
            List<HistogramBinRange> histogramBinRanges = DiagnosticsUtility.CreateCurrentBinRanges(MaxCurrent);
            var listValue = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.LedModuleCurrentHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.MilliAmps,
                ListItems = GetListItemsFromDriverData(message.Data, FactorGainOffsetDataSize, HistogramBinDataSize, histogramBinRanges)
                
            };

            ListDiagnosticsValues.Add(listValue);
        }

        protected void HandleHistogramLedVoltage(CommunicationMessage message)
        {
            List<HistogramBinRange> histogramBinRanges = DiagnosticsUtility.CreateVoltageBinRanges(MaxVoltage);
            // Unlike the other handlers, this passes FactorDataSize rather than
            // FactorGainOffsetDataSize as the second size to GetListItemsFromDriverData; its
            // ranges come from MaxVoltage.
            var listValue = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.LampVoltageHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.Volts,
                ListItems = GetListItemsFromDriverData(message.Data, FactorDataSize, HistogramBinDataSize, histogramBinRanges)
            };

            ListDiagnosticsValues.Add(listValue);
        }

        protected void HandleHistogramMainVoltage(CommunicationMessage message)
        {
            // Uses PresetJ for every device, so _isOutdoor has no effect on this histogram.
            List<HistogramBinRange> histogramBinRanges = DiagnosticsUtility.CreatePresetJ();
            var listValue = new ListDiagnosticsValue()
            {
                DisplayName = DiagnosticsTextResource.MainsVoltageHistogram,
                DisplayUnit = DiagnosticsTextResource.Unit.Volts,
                ListItems = GetListItemsFromDriverData(message.Data, FactorGainOffsetDataSize, HistogramBinDataSize, histogramBinRanges)

            };

            ListDiagnosticsValues.Add(listValue);
        }
        #endregion
    }

}
