/*
 * Reads legacy diagnostics from the selected device and turns them into display values for the
 * diagnostics view model. ReadConfiguration starts a chain of one-shot device events:
 * communication initialization, default access level, loading the diagnostics values, then
 * finalizing communication. Each handler detaches itself before starting the next step. The last
 * handler converts the legacy values, stores them on the view model and raises ReadDone.
 * _communicationStatus carries the result of the diagnostics read through to that final step.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureDiagnostics
{
    /// <summary>
    /// Legacy diagnostics handler that works through the device layer's event sequence. Results are
    /// delivered asynchronously through ReadDone rather than as a return value from
    /// ReadConfiguration.
    /// </summary>
    [Obsolete(message: "Legacy diagnostics")]
    public class DiagnosticsLegacyDataHandler : FeatureDataHandlerBase, IDiagnosticsDataHandler
    {
        #region PublicEvents

        /// <summary>
        /// Raised once per read, at the end of the event chain, or at once when no device or no
        /// diagnostics structure is available.
        /// </summary>
        public event EventHandler<ResultEventArgs> ReadDone;

        #endregion PublicEvents
               
        #region Public Properties

        /// <summary>
        /// Casts the base TempModel on every access, so it throws InvalidCastException if TempModel
        /// holds any other type.
        /// </summary>
        public DiagnosticsViewModel DiagnosticsViewModel => (DiagnosticsViewModel)this.TempModel;

        #endregion Public Properties

        #region Constructors, Destructors

        public DiagnosticsLegacyDataHandler(DiagnosticsViewModel viewModel, IDeviceLayer deviceLayer,
            ICommunicationLayer communicationLayer)
            : base(viewModel, FeatureSet.Diagnostics)
        {
            this._deviceLayer = deviceLayer;
            this._communicationLayer = communicationLayer;
            this.ScriptVersion = 0;
        }

        #endregion Constructors, Destructors

        #region Private Variables

        #region Device Constants

        private readonly IDeviceLayer _deviceLayer;
        private readonly ICommunicationLayer _communicationLayer;
        #endregion Device Constants


        #region Handler Variables

        /// <summary>
        /// Set to true at the start of each read and ANDed with the diagnostics read result. It
        /// only reports success if the finalization result is also true.
        /// </summary>
        private bool _communicationStatus;
        /// <summary>
        /// Legacy value structure taken from the device. The device fills it during
        /// LoadDiagnosticsValues, and it is then converted in OnCommFinalizationDone.
        /// </summary>
        private IList<DiagnosticsLegacyValue> _diagnosticsLegacyValues;

        #endregion Handler Variables

        #endregion Private Variables

        #region Public Properties

        public int ScriptVersion { get; }

        #endregion Public Properties

        /// <summary>
        /// Applies a legacy operator to a raw value. For example ("+", 10, 5) gives 15, and ("/",
        /// 7, 2) gives 3 because the division is on integers. A null or empty operator returns the
        /// raw value unchanged.
        /// </summary>
        public static int? CalculateDisplayValue(string mathOperator, int? value, int? alteration)
        {
            // A missing raw value stays missing, whatever the operator is.
            if (!value.HasValue)
            {
                return null;
            }

            var rawValue = value.Value;

            if (string.IsNullOrEmpty(mathOperator))
            {
                return rawValue;
            }

            // Function operators such as "fu_shunt_..." are checked before the alteration factor
            // is, so they work even when alteration is null.
            if (mathOperator.StartsWith("fu_"))
            {
                return CalculateWithFunction(mathOperator.Remove(0, "fu_".Length), rawValue);
            }

            // Arithmetic operators need a factor. Without one, the raw value passes through
            // unchanged, as it does for any operator that is not recognised.
            if (!alteration.HasValue)
            {
                return rawValue;
            }

            var alterationValue = alteration.Value;

            if (mathOperator == "+")
            {
                return rawValue + alterationValue;
            }

            if (mathOperator == "-")
            {
                return rawValue - alterationValue;
            }

            if (mathOperator == "*")
            {
                return rawValue * alterationValue;
            }

            if (mathOperator == "/")
            {
                return rawValue / alterationValue;
            }

            // A further operator string from the resource table is handled as integer division,
            // the same as "/".
            if (mathOperator == ResourceStrings.ek(27359))
            {
                return rawValue / alterationValue;
            }

            return rawValue;
        }

        #region Public Functions

        public override void HandleFeatureDataReceived(string featureName)
        {
            
        }

        public override void ReadConfiguration()
        {
            Action readFunction = () =>
            {
            };

            var description = FeatureSet.Diagnostics.FeatureId;

            this.ExecuteReadWriteFunction(readFunction, description);

            // The status is reset before any step runs, so OnDiagnosticsReadDone can only clear
            // it.
            this._communicationStatus = true;
            // The alternative memory layout is switched back to standard before the structure is
            // fetched and the read begins.
            if (this._deviceLayer.MemBankLoader.CurrentMemoryLayout == MemoryLayoutSwitch.Alternative)
            {
                this._deviceLayer.MemBankLoader.CurrentMemoryLayout = MemoryLayoutSwitch.Standard;
            }
            this.ReadDeviceDiagnostics();
            // Without a selected device, ReadDiagnosticsIfPossible raises ReadDone with
            // Success.No, and no events are attached.
            if (this._deviceLayer.SelectedDevice == null)
            {
                this.ReadDiagnosticsIfPossible();
                return;
            }
            // The handler is attached before InitializeCommunication is called, so it is in place
            // even if the event fires during that call.
            this._deviceLayer.SelectedDevice.CommInitializationDone += this.OnCommInitializationDone;
            this._deviceLayer.SelectedDevice.InitializeCommunication(ReadWriteStatus.Read);
        }

        #endregion Public Functions


        #region Private Functions

        /// <summary>
        /// Splits the text after "fu_" on '_'. The first token is the function name and the second
        /// holds its parameters, and any later tokens are ignored. Unknown functions return the
        /// value unchanged.
        /// </summary>
        private static int? CalculateWithFunction(string func, int val)
        {
            var cfuncs = func.Split('_');
            if (cfuncs.Length < 1)
            {
                return val;
            }

            var functionName = cfuncs[0];
            var arguments = cfuncs.Length > 1 ? cfuncs[1] : string.Empty;
            // Parameters are separated by a character whose code comes from the value table.
            var parameters = arguments.Split((char)ValueTables.GetInt(52));

            switch (functionName)
            {
                case "shunt":
                    // A value of 0, or the value-table entry checked here, gives null instead of a
                    // temperature.
                    if (val == 0 || val == ValueTables.GetInt(22))
                    {
                        return null;
                    }
                    if (parameters.Length != 2)
                    {
                        return val;
                    }
                    var shunt = int.Parse(parameters[0]);
                    // The raw value is scaled by 100 before conversion. For example, 25 becomes
                    // 2500 and is passed together with the two parsed parameters. int.Parse throws
                    // if either parameter is not numeric.
                    var sectionResistance = val * 100;
                    var shuntTR = int.Parse(parameters[1]);
                    return Calculation.ResistanceToTemperature((double)sectionResistance, shuntTR, shunt, 0);

                default:
                    return val;
            }
        }

        /// <summary>
        /// Yes and Warning both produce the OK message. The script is told of success only for Yes,
        /// so a Warning reaches it as false.
        /// </summary>
        private void RaiseReadDone(Success success)
        {
            var resultEventArgs = new ResultEventArgs
            {
                Success = success,
                Message = success == Success.Yes || success == Success.Warning
                    ? FeatureGenericStrings.DataHandler_Ok
                    : FeatureGenericStrings.DataHandler_Error_CommunicationFailure
            };

            this.ReadDone?.Invoke(this, resultEventArgs);

            if (this.Script is DiagnosticsLegacyScript script)
            {
                script.InvokeFeatureReceived(FeatureSet.Diagnostics.FeatureId, this.ReadNode, success == Success.Yes);
            }
        }

        /// <summary>
        /// Detaches itself first, so a later initialization does not start the read again.
        /// </summary>
        private void OnCommInitializationDone(object sender, StatusEventArgs eventArgs)
        {
            this._deviceLayer.SelectedDevice.CommInitializationDone -= this.OnCommInitializationDone;
            this.ReadDiagnosticsIfPossible();
        }

        /// <summary>
        /// With no device, an empty list is used, so later conversion loops simply produce nothing.
        /// </summary>
        private void ReadDeviceDiagnostics()
        {
            this._diagnosticsLegacyValues = this._deviceLayer.SelectedDevice == null
                ? new List<DiagnosticsLegacyValue>()
                : this._deviceLayer.SelectedDevice.GetDiagnosticsStructure();
        }

        /// <summary>
        /// A null structure, which can happen if the device returned none, ends the read with
        /// Success.No without touching communication.
        /// </summary>
        private void ReadDiagnosticsIfPossible()
        {
            if (this._diagnosticsLegacyValues == null || this._deviceLayer.SelectedDevice == null)
            {
                this.RaiseReadDone(Success.No);
            }
            else
            {
                this.LoadedDiagnosticsValuesIntoDevice();
            }
        }

        /// <summary>
        /// Setting the default access level is the step before loading values. The load itself
        /// happens in OnAccessLevelSet.
        /// </summary>
        private void LoadedDiagnosticsValuesIntoDevice()
        {
            this._deviceLayer.SelectedDevice.AccessLevelSet += this.OnAccessLevelSet;
            this._deviceLayer.SelectedDevice.SetDefaultAccessLevel();
        }

        private void OnDiagnosticsReadDone(object sender, DataChangedEventArgs e)
        {
            this._deviceLayer.SelectedDevice.DiagnosticsReadDone -= this.OnDiagnosticsReadDone;
            // A failed diagnostics read clears the status, but communication is still finalized,
            // so the device is always closed out.
            this._communicationStatus &= e.CommunicationMessage.Result == CommLayerInterface.Result.Success;
            this._deviceLayer.SelectedDevice.CommFinalizationDone += this.OnCommFinalizationDone;
            this._deviceLayer.SelectedDevice.FinalizeCommunication();
        }

        private void OnAccessLevelSet(object sender, EventArgs e)
        {
            this._deviceLayer.SelectedDevice.AccessLevelSet -= this.OnAccessLevelSet;
            // Tracking brackets only the LoadDiagnosticsValues call.
            this._communicationLayer.TrackStart();
            this._deviceLayer.SelectedDevice.DiagnosticsReadDone += this.OnDiagnosticsReadDone;
            this._deviceLayer.SelectedDevice.LoadDiagnosticsValues(this._diagnosticsLegacyValues);
            this._communicationLayer.TrackStopCounting();
        }

        /// <summary>
        /// Runs last in the chain. The view model receives the converted values even when the read
        /// failed, and success needs both the finalization result and the earlier status.
        /// </summary>
        private void OnCommFinalizationDone(object sender, StatusEventArgs eventArgs)
        {
            this._deviceLayer.SelectedDevice.CommFinalizationDone -= this.OnCommFinalizationDone;
            var viewModel = this.DiagnosticsViewModel;
            var diagnosticsValues = this.CopyDiagnosticsValuesFromLegacyDiagnosticsValues(this._diagnosticsLegacyValues);

            viewModel.Values = diagnosticsValues;
            var success = Success.No;

            if (eventArgs.Result && this._communicationStatus)
            {
                success = Success.Yes;
            }

            this.RaiseReadDone(success);
        }

        /// <summary>
        /// Output is ordered by kind, whatever the input order: ordinary single values, then
        /// on-time values, then bits, then lists.
        /// </summary>
        private IList<DiagnosticsValue> CopyDiagnosticsValuesFromLegacyDiagnosticsValues(IList<DiagnosticsLegacyValue> diagnosticsLegacyValues)
        {
            var result = new List<DiagnosticsValue>();

            foreach (var x in diagnosticsLegacyValues.OfType<SingleDiagnosticsLegacyValue>()
                .Where(x => x.DisplayName != DiagnosticsTextResource.SystemOnTime &&
                            x.DisplayName != DiagnosticsTextResource.ModuleOnTime))
            {
                var diagnosticsValue = new SingleDiagnosticsValue
                {
                    DisplayUnit = x.DisplayUnit,
                    DisplayName = x.DisplayName
                };

                // For one specific software name on devices whose display name contains "DLC2",
                // the computed value is kept only if it reaches the value-table threshold.
                // Otherwise DriverValue is set to null, and it is left unset when the raw value is
                // null.
                if (x.SwName == ResourceStrings.ek(27190) && this._deviceLayer.SelectedDevice.DisplayName.Contains("DLC2"))
                {
                    if (x.DriverValue != null)
                    {
                        var display = CalculateDisplayValue(x.MathOperator, (int?) x.DriverValue, x.AlterationFactor);

                        diagnosticsValue.DriverValue = display == null || display.Value >= ValueTables.GetInt(53)
                            ? display
                            : null;
                    }
                }
                else
                {
                    diagnosticsValue.DriverValue = CalculateDisplayValue(x.MathOperator, (int?) x.DriverValue, x.AlterationFactor);
                }

                result.Add(diagnosticsValue);
            }

            // System and module on-time entries become time values, with the computed int cast to
            // uint?.
            foreach (var x in diagnosticsLegacyValues.OfType<SingleDiagnosticsLegacyValue>().Where(x =>
                x.DisplayName == DiagnosticsTextResource.SystemOnTime ||
                x.DisplayName == DiagnosticsTextResource.ModuleOnTime))
            {
                var diagnosticsValue = new TimeDiagnosticsValue
                {
                    DisplayName = x.DisplayName,
                    DisplayUnit = x.DisplayUnit,
                    DriverValue = (uint?) CalculateDisplayValue(x.MathOperator, (int?) x.DriverValue, x.AlterationFactor)
                };

                result.Add(diagnosticsValue);
            }

            // The result list is filled in place by the helper methods.
            this.AddBitDiagnosticsValues(diagnosticsLegacyValues.OfType<BitCollectionDiagnosticsLegacyValue>(), ref result);

            this.AddListDiagnosticsValues(diagnosticsLegacyValues.OfType<ListDiagnosticsLegacyValue>(), ref result);

            return result;
        }

        /// <summary>
        /// Each bit definition inside each collection becomes its own boolean entry, using the
        /// collection's unit. DriverValue stays unset when either the bit number or the raw value
        /// is null.
        /// </summary>
        private void AddBitDiagnosticsValues(
            IEnumerable<BitCollectionDiagnosticsLegacyValue> bitCollectionDiagnosticsLegacyValues,
            ref List<DiagnosticsValue> diagnosticsValues)
        {
            BitDiagnosticsValue diagnosticsValue = null;
            int? bitIndex = null;
            System.Collections.BitArray bitArray = null;

            foreach (var x in bitCollectionDiagnosticsLegacyValues)
            {
                foreach (var bitValue in x.BitValues)
                {
                    diagnosticsValue = new BitDiagnosticsValue
                    {
                        DisplayName = bitValue.DisplayName,
                        DisplayUnit = x.DisplayUnit
                    };
                    bitIndex = bitValue.DisplayBit;

                    if (bitIndex != null && bitValue.DriverValue != null)
                    {
                        var bytes = new byte[1];
                        // Only the low byte of the raw value is kept.
                        bytes[0] = (byte) bitValue.DriverValue.Value;
                        bitArray = new System.Collections.BitArray(bytes);
                        // DisplayBit counts from 1, and BitArray index 0 is the least significant
                        // bit. For example, DisplayBit 3 with value 5 (binary 101) reads index 2,
                        // which is true.
                        diagnosticsValue.DriverValue = bitArray.Get(bitIndex.Value - 1);
                    }

                    diagnosticsValues.Add(diagnosticsValue);
                }
            }
        }

        /// <summary>
        /// Each list item uses the parent entry's operator and alteration factor.
        /// </summary>
        private void AddListDiagnosticsValues(
            IEnumerable<ListDiagnosticsLegacyValue> listDiagnosticsLegacyValues,
            ref List<DiagnosticsValue> diagnosticsValues)
        {
            foreach (var x in listDiagnosticsLegacyValues)
            {
                var diagnosticsValue = new ListDiagnosticsValue
                {
                    DisplayName = x.DisplayName,
                    DisplayUnit = x.DisplayUnit,
                    ListItems = new List<DiagnosticsValueListItem>()
                };

                foreach (var listValue in x.ListItems)
                {
                    var diagnosticsValueListItem = new DiagnosticsValueListItem
                    {
                        DisplayName = listValue.DisplayName
                    };

                    // A null result is shown as 0. For example, "*" with an item value of 3 and a
                    // factor of 10 gives 30.
                    var axValue = CalculateDisplayValue(x.MathOperator, (int?) listValue.DriverValue, x.AlterationFactor);
                    diagnosticsValueListItem.DriverValue = axValue.HasValue ? axValue.GetValueOrDefault() : 0;

                    diagnosticsValue.ListItems.Add(diagnosticsValueListItem);
                }

                diagnosticsValues.Add(diagnosticsValue);
            }

        }

        #endregion Private Functions
    }
}
