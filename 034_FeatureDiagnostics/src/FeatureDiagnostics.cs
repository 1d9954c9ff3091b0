/*
 * Plugs the diagnostics feature into the host by mapping a script id to a script object and
 * handing out the diagnostics view model and data handler. GetScript tries the LED family first,
 * by substring, then exact ids for the LED V1, motor-controller and emergency scripts. The LED
 * branch narrows through two more dispatchers, each returning null when no id matches. Beta,
 * Resistance and CancellationToken are read at the moment a script is built, so they must be set
 * before GetScript to reach it.
 */
namespace FeatureDiagnostics
{
    using CommLayer;
    using CommLayerInterface;
    using DeviceLayerInterface;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.Interfaces;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using Languages;
    using NetworkLayout;
    using System;
    using System.Linq;
    using ut = Utility;
    using Utility;
    using Utility.Constants;
    using Utility.Types;

    public class FeatureDiagnostics : IFeaturePlugin
    {
        public string FeatureId
        {
            get
            {
                return Utility.FeatureSet.Diagnostics.FeatureId;
            }
        }

        /// <summary>
        /// Nullable so a missing value can be passed on as null; only the LED V1, subset 1 and
        /// subset 2 scripts receive Beta and Resistance.
        /// </summary>
        public int? Resistance { get; set; }
        public int? Beta { get; set; }

        public CancellationToken CancellationToken { get; set; }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // The substring test comes first, so any id containing this constant goes to
            // GetDiagnosticLedScript and never reaches the exact comparisons below; if that
            // dispatcher finds no match, the result is null.
            if (scriptId.Contains(Utility.Constants.Script.DignosticsLed))
            {
                return GetDiagnosticLedScript(scriptId, commManager, Beta, Resistance, CancellationToken);
            }
            else if (scriptId == Utility.Constants.Script.DiagnosticsLed)
            {
                return new DiagnosticsLedScriptV1(commManager, Beta, Resistance, CancellationToken);
            }
            else if (scriptId == Utility.Constants.Script.DiagnosticsMotorController)
            {
                return new DiagnosticsMotorControllerScriptV1(commManager, CancellationToken);
            }
            else if (scriptId == Utility.Constants.Script.DiagnosticsEmergency)
            {
                return new DiagnosticsEmergencyScriptV1(commManager, CancellationToken);
            }

            // Unknown ids give null rather than an exception, so callers have to check the result.
            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new DiagnosticsViewModel(featureId, readableName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        /// <summary>
        /// Returns the LED data handler for any view model. The as-cast passes null when viewModel
        /// is not a DiagnosticsViewModel, while FeatureVersion is read from the argument itself, so
        /// a null viewModel throws NullReferenceException.
        /// </summary>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            return new DiagnosticsLedDataHandler(viewModel as DiagnosticsViewModel, viewModel.FeatureVersion);
        }

        private static DiagnosticsScript GetDiagnosticLedScript(string scriptId, ICommunicationManager commManager, int? beta, int? resistance, CancellationToken cancellationToken)
        {
            // Subset 1 is tested before subset 2 and both by substring, so an id containing both
            // constants goes to subset 1; subsets 3 and 4 need an exact match and take no beta or
            // resistance.
            if (scriptId.Contains(Utility.Constants.Script.DiagnosticsLedSubset1))
            {
                return GetDiagnosticLedSubsetScript(scriptId, commManager, beta, resistance, cancellationToken);
            }
            else if (scriptId.Contains(Utility.Constants.Script.DiagnosticsLedSubset2))
            {
                return GetDiagnosticLedSubset2Script(scriptId, commManager, beta, resistance, cancellationToken);
            }
            else if (scriptId == Utility.Constants.Script.DiagnosticsLedSubset3)
            {
                return new DiagnosticsLedSubset3ScriptV1(commManager, cancellationToken);
            }
            else if (scriptId == Utility.Constants.Script.DiagnosticsLedSubset4)
            {
                return new DiagnosticsLedSubset4ScriptV1(commManager, cancellationToken);
            }
            return null;
        }

        private static DiagnosticsScript GetDiagnosticLedSubsetScript(string scriptId, ICommunicationManager commManager, int? beta, int? resistance, CancellationToken cancellationToken)
        {
            // Exact matches only, one per script version; any other id containing the subset-1
            // constant gives null.
            if (scriptId == Utility.Constants.Script.DiagnosticsLedSubset1)
            {
                return new DiagnosticsLedSubset1ScriptV1(commManager, beta, resistance, cancellationToken);
            }
            else if (scriptId == Utility.Constants.Script.DiagnosticsLedSubset1V2)
            {
                return new DiagnosticsLedSubset1ScriptV2(commManager, beta, resistance, cancellationToken);
            }
            else if (scriptId == Utility.Constants.Script.DiagnosticsLedSubset1V3)
            {
                return new DiagnosticsLedSubset1ScriptV3(commManager, beta, resistance, cancellationToken);
            }
            return null;
        }

        private static DiagnosticsScript GetDiagnosticLedSubset2Script(string scriptId, ICommunicationManager commManager, int? beta, int? resistance, CancellationToken cancellationToken = null)
        {
            // Same pattern for subset 2: its two versions by exact id, null otherwise.
            if (scriptId == Utility.Constants.Script.DiagnosticsLedSubset2)
            {
                return new DiagnosticsLedSubset2ScriptV1(commManager, beta, resistance, cancellationToken);
            }
            else if (scriptId == Utility.Constants.Script.DiagnosticsLedSubset2V2)
            {
                return new DiagnosticsLedSubset2ScriptV2(commManager, beta, resistance, cancellationToken);
            }
            return null;
        }
    }
}
