/*
 * Connects the LED diagnostics feature to a DiagnosticsScript. ReadConfiguration queues the script
 * to read every diagnostic from the current node. When the feature data arrives, the collected
 * values are turned into localized display text and units and then sorted by that text into the
 * view model. Nothing happens in either path when the handler's script is not a DiagnosticsScript.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using DeviceLayerInterface;
using Languages.Resources;
using Utility;

namespace FeatureDiagnostics {
    public class DiagnosticsLedDataHandler : DiagnosticsDataHandlerBase {

        public DiagnosticsLedDataHandler(DiagnosticsViewModel viewModel, int scriptVersion)
            : base(viewModel, FeatureSet.DiagnosticsLed, scriptVersion) {
        }

        public override void ReadConfiguration() {
            var diagnosticsScript = Script as DiagnosticsScript;
            if (diagnosticsScript != null) {
                // The read runs through ExecuteReadWriteFunction together with the LED feature's
                // value set, and the results come back later through HandleFeatureDataReceived.
                ExecuteReadWriteFunction(() => diagnosticsScript.ReadAllDiagnostics(ReadNode), FeatureSet.DiagnosticsLed.Values);
            }
        }

        public override void HandleFeatureDataReceived(string featureName) {
            var viewModel = (DiagnosticsViewModel)TempModel;

            var diagnosticsScript = Script as DiagnosticsScript;
            if (diagnosticsScript == null) {
                return;
            }

            var diagnosticsValues = diagnosticsScript.GetAllValues();
            // Values are translated before sorting, so the order follows the localized text rather
            // than the resource keys.
            ModifyTextResourcesFromValues(diagnosticsValues);
            viewModel.Values = MakeDisplayValues(diagnosticsValues);
        }

        private void ModifyTextResourcesFromValues(IEnumerable<DiagnosticsValue> values) {
            foreach (var value in values) {
                if (value != null
                    && value.DisplayName != null) {

                    // DisplayName starts as a resource key. Its localized string is the base, and
                    // some keys then get a suffix built from DisplayNameExt.
                    StringBuilder finalStringDisplayNameBuilder = new StringBuilder(MultiOneDiagnosticsStrings.ResourceManager.GetString(value.DisplayName));
                    switch (value.DisplayName) {
                        case DiagnosticsTextResource.LastSetTemperatureChange:
                            {
                                int? tempDiff = value.DisplayNameExt;

                                if (tempDiff != null) {
                                    // The change amount is compared with ChangedByOneDegree: a
                                    // larger value appends one Temps entry, a smaller value
                                    // appends another, and an equal value appends that entry
                                    // itself. Null appends nothing.
                                    if (tempDiff > (int)DiagnosticsTextResource.Temps.ChangedByOneDegree) {
                                        finalStringDisplayNameBuilder.Append(string.Format("{0}", DiagnosticsTextResource.Temps.ChangedByMoreThanOneDegreeIndex1));
                                    }
                                    else if (tempDiff < (int)DiagnosticsTextResource.Temps.ChangedByOneDegree) {
                                        finalStringDisplayNameBuilder.Append(string.Format("{0}", DiagnosticsTextResource.Temps.ChangedByMoreThanOneDegreeIndex2));
                                    }
                                    else {
                                        finalStringDisplayNameBuilder.Append(string.Format("{0}", DiagnosticsTextResource.Temps.ChangedByOneDegree));
                                    }
                                }
                            }
                            break;
                        case DiagnosticsTextResource.IntensityHasBeenChangedAfterCommission:
                            {
                                // The comparison always yields true or false, and a null
                                // DisplayNameExt gives false, so the suffix is appended only when
                                // it equals Yes.
                                bool? intensityChanged = value.DisplayNameExt == (int)DiagnosticsTextResource.Boolean.Yes;

                                if (intensityChanged.HasValue && (bool)intensityChanged) {
                                    finalStringDisplayNameBuilder.Append(DiagnosticsTextResource.Intensity.Changed);
                                }
                            }
                            break;
                        case DiagnosticsTextResource.ProductNode:
                            {
                                // A null DisplayNameExt formats as empty, which leaves just ": "
                                // appended.
                                finalStringDisplayNameBuilder.Append(string.Format(": {0}", value.DisplayNameExt).ToString());
                            }
                            break;
                    }
                    // After this, DisplayName holds display text and no longer holds the resource
                    // key.
                    value.DisplayName = finalStringDisplayNameBuilder.ToString();
                }

                if (value != null) {
                    if (value.DisplayUnit != null) {
                        // A unit, when present, is a resource key as well and is replaced by its
                        // localized string.
                        value.DisplayUnit = MultiOneDiagnosticsStrings.ResourceManager.GetString(value.DisplayUnit);
                    }
                }
            }

        }

        private IList<DiagnosticsValue> MakeDisplayValues(IEnumerable<DiagnosticsValue> values) {
            // Null entries sort first, because the default string comparer orders null before any
            // text.
            return values.OrderBy(value => (value == null) ? null : value.DisplayName).ToList();
        }
    }
}
