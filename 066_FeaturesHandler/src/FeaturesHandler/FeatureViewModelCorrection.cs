/*
 * Adjusts the enabled state and interface choice of feature view models, and checks a device's
 * feature settings before they are used. ApplyCorrection runs three corrections in a fixed order.
 * The features chosen through Controls/Interface selection are disabled first, LineSwitch is then
 * preselected as the interface, and last a version-2 MinDimLevelOneToTenVolt entry is enabled only
 * when no Controls/Interface selection is present. PerformValidation checks only the Dynadim
 * settings. PerformInterfaceSelectionValidation reapplies two of the corrections and then routes
 * by interface name to a DALI, a No dimming or a generic membership check. The corrections and
 * ConfigureControlsInterface share one static list of feature ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Utility;

using DeviceLayerInterface;
using DeviceType = NetworkLayout.ProtocolType;

using FeatureGenerics.ViewModel;

using FeatureControlsInterfaceSelection;
using FeatureLineSwitch;
using FeatureAmpDim;
using FeatureDynadimmer;
using FeatureClo;
using FeatureAlo;
using FeatureLanralin;
using FeatureCodedLightPwm;
using String = System.String;

namespace FeaturesHandler
{
    /// <summary>
    /// Holds no state of its own; every method reads or changes the view models inside the passed
    /// IFeatureInfo list.
    /// </summary>
    public static class FeatureViewModelCorrection
    {
        /// <summary>
        /// Lists the features that Controls/Interface selection chooses among. The corrections
        /// disable them, and ConfigureControlsInterface sets HasEnabled back to true on them with
        /// FeatureEnabled false.
        /// </summary>
        private static readonly List<string> _controlsInterfaceSelectionSupportedFeatures = new List<string>()
        {
            FeatureSet.LineSwitch.FeatureId,
            FeatureSet.AmpDim.FeatureId,
            FeatureSet.Dynadim.FeatureId,
            FeatureSet.CodedMains.FeatureId
        };

        /// <summary>
        /// Interface names are compared case-sensitively both against the configured interface and
        /// against AvailableInterfaces parameter names.
        /// </summary>
        private const string IFS_NO_DIMMING = "No dimming";
        private const string IFS_DALI = "DALI";

        /// <summary>
        /// The order matters for MinDimLevelOneToTenVolt: its enabled state is set last, so the
        /// earlier steps cannot change it.
        /// </summary>
        public static void ApplyCorrection(List<IFeatureInfo> featuresInfos)
        {
            ApplyCorrectionControlsInterfaceSelection(featuresInfos);
            ApplyCorrectionLineSwitchSelection(featuresInfos);
            ApplyCorrectionMinDimLevelOneToTenVolt(featuresInfos);
        }

        /// <summary>
        /// The out values are all empty strings when the result is true, since ValidationDynadim
        /// resets them and sets them only on failure.
        /// </summary>
        public static bool PerformValidation(IDevice device, List<IFeatureInfo> featureInfos, out string invalidFeatureId, out string errorMessage)
        {
            invalidFeatureId = String.Empty;
            errorMessage = String.Empty;
            return ValidationDynadim(device, featureInfos, out invalidFeatureId, out errorMessage);
        }

        public static bool PerformInterfaceSelectionValidation(IDevice device, List<IFeatureInfo> featureInfos, string configuredInterface, out string invalidFeatureId, out string errorMessage)
        {
            invalidFeatureId = String.Empty;
            errorMessage = String.Empty;

            // Without a device, or when the device does not offer Controls/Interface selection,
            // the view models are validated as they are. LineSwitch preselection is never applied
            // on this path.
            if (device != null)
                if (device.Features.Any(f => f.FeatureId.Equals(FeatureSet.ControlsInterfaceSelection.FeatureId)))
                {
                    ApplyCorrectionControlsInterfaceSelection(featureInfos);
                    ApplyCorrectionMinDimLevelOneToTenVolt(featureInfos);
                }

            /// Perform typical validation regarding the Control/Interface selected by user
            return Validation(device, featureInfos, configuredInterface, out invalidFeatureId, out errorMessage);
        }

        /// <summary>
        /// Does nothing when the list holds no Controls/Interface selection feature, so calling it
        /// again is harmless.
        /// </summary>
        static void ApplyCorrectionControlsInterfaceSelection(List<IFeatureInfo> featuresInfos)
        {
            if (featuresInfos.Any(x => x.Feature.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId))
            {
                // Controls/Interface selection supplied, disable the features it selects between
                foreach (var featureInfo in featuresInfos.Where(x => _controlsInterfaceSelectionSupportedFeatures.Contains(x.Feature.FeatureId)))
                    featureInfo.ViewModel.HasEnabled = false;
            }
        }

        static void ApplyCorrectionMinDimLevelOneToTenVolt(List<IFeatureInfo> featuresInfos)
        {
            // Only the first entry with FeatureVersion 2 is touched, and entries of other versions
            // keep their state. The assignment both enables and disables: it sets HasEnabled to
            // true when Controls/Interface selection is absent and to false when it is present.
            IFeatureInfo minDim1To10VFeatureInfo = featuresInfos.FirstOrDefault(x => x.Feature.FeatureId == FeatureSet.MinDimLevelOneToTenVolt.FeatureId && x.ViewModel.FeatureVersion == 2);
            if (minDim1To10VFeatureInfo != null)
            {
                // MinDimLevelOneToTenVolt is only enabled when no Controls/Interface selection is supplied
                minDim1To10VFeatureInfo.ViewModel.HasEnabled = !featuresInfos.Any(x => x.Feature.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId);
            }
        }

        static void ApplyCorrectionLineSwitchSelection(List<IFeatureInfo> featuresInfos)
        {
            // Both features must be present, otherwise there is nothing to preselect.
            if (!featuresInfos.Any(x => x.Feature.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId) ||
                !featuresInfos.Any(x => x.Feature.FeatureId == FeatureSet.LineSwitch.FeatureId))
                return;

            FeatureControlsInterfaceSelection.ControlsInterfaceSelectionViewModel controlsInterfaceSelectionViewModel = (featuresInfos.First(x => x.Feature.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId).ViewModel as
                FeatureControlsInterfaceSelection.ControlsInterfaceSelectionViewModel);

            // Preselect LineSwitch as the Controls/Interface when it is available
            var selection = controlsInterfaceSelectionViewModel?.AvailableInterfaces.Parameters.FirstOrDefault(p => p.Name.Equals(FeatureSet.LineSwitch.FeatureId));

            if (selection != null)
                controlsInterfaceSelectionViewModel.SetSelectedInterface(controlsInterfaceSelectionViewModel.AvailableInterfaces.Parameters.IndexOf(selection), null);
        }

        //Controls interface validation
        static bool Validation(IDevice device, List<IFeatureInfo> featureInfos, string configuredInterface, out string invalidFeatureId, out string errorMessage)
        {
            invalidFeatureId = String.Empty;
            errorMessage = String.Empty;

            // When the feature list has no Controls/Interface selection, any configured interface
            // passes. Once past this check, the First calls in the helpers cannot throw.
            if (!featureInfos.Any(x => x.Feature.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId))
                return true;

            // configuredInterface must not be null here, because Equals is called on it.
            if (configuredInterface.Equals(IFS_DALI))
                return ValidationDALI(device, featureInfos, out invalidFeatureId, out errorMessage);
            if (configuredInterface.Equals(IFS_NO_DIMMING))
                return ValidationNoDimming(device, featureInfos, out invalidFeatureId, out errorMessage);
            else
            {
                var controlsInterfaceSelectionViewModel = featureInfos.First(x => x.Feature.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId).ViewModel as FeatureControlsInterfaceSelection.ControlsInterfaceSelectionViewModel;

                // Fails only when all of these hold: the view model has the expected type, a
                // device is given, that device offers Controls/Interface selection, and the name
                // is missing from AvailableInterfaces. For example, a configured name "X" that is
                // not listed gives false with invalidFeatureId set to the Controls/Interface
                // selection id.
                if (controlsInterfaceSelectionViewModel != null && device != null && device.Features.Any(f => f.FeatureId.Equals(FeatureSet.ControlsInterfaceSelection.FeatureId))
                    && !controlsInterfaceSelectionViewModel.AvailableInterfaces.Parameters.Any(p => p.Name.Equals(configuredInterface)))
                {
                    {
                        // The configured interface is not offered by the Controls/Interface selection
                        invalidFeatureId = FeatureSet.ControlsInterfaceSelection.FeatureId;
                        errorMessage = string.Format("FEATURES_ERROR_CONTROLSINTERFACESELECTION_CONFIGURED_TYPE_NOT_SUPPORT", configuredInterface);
                        return false;
                    }
                }

                return true;
            }
        }

        static bool ValidationDALI(IDevice device, List<IFeatureInfo> featureInfos, out string invalidFeatureId, out string errorMessage)
        {
            invalidFeatureId = String.Empty;
            errorMessage = String.Empty;

            if (device == null)
                return true;

            // The device does not offer Controls/Interface selection. A PC-type node fails with a
            // message while invalidFeatureId stays empty; any other node type has the selectable
            // features reset by ConfigureControlsInterface and passes.
            if (!device.Features.Any(f => f.FeatureId.Equals(FeatureSet.ControlsInterfaceSelection.FeatureId)))
            {
                if (device.Node.Type == DeviceType.PC)
                {
                    errorMessage = string.Format("FEATURES_ERROR_CONTROLSINTERFACESELECTION_MISSING_LINESWITCH", FeatureSet.ControlsInterfaceSelection.FeatureId);

                    return false;
                }

                ConfigureControlsInterface(featureInfos);

                return true;
            }

            var controlsInterfaceSelectionViewModel = featureInfos.First(x => x.Feature.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId).ViewModel as FeatureControlsInterfaceSelection.ControlsInterfaceSelectionViewModel;

            // A view model of another type is not checked and counts as valid.
            if (controlsInterfaceSelectionViewModel == null ||
                controlsInterfaceSelectionViewModel.AvailableInterfaces.Parameters.Any(p => p.Name.Equals(IFS_DALI)))
                return true;

            invalidFeatureId = FeatureSet.ControlsInterfaceSelection.FeatureId;
            errorMessage = String.Format("FEATURES_ERROR_CONTROLSINTERFACESELECTION_CONFIGURED_TYPE_NOT_SUPPORT", IFS_DALI);
            return false;
        }

        static bool ValidationDynadim(IDevice device, List<IFeatureInfo> featureInfos, out string invalidFeatureId, out string errorMessage)
        {
            invalidFeatureId = String.Empty;
            errorMessage = String.Empty;

            // Passes when there is no device or no Dynadim feature, so a device is required before
            // the Dynadim settings are inspected at all.
            if ((device == null) ||
                !featureInfos.Any(x => x.Feature.FeatureId == FeatureSet.Dynadim.FeatureId))
                return true;

            var dynadimmerViewModel = featureInfos.First(x => x.Feature.FeatureId == FeatureSet.Dynadim.FeatureId).ViewModel as FeatureDynadimmer.DynadimmerViewModel;

            // A Dynadim entry whose view model is not a DynadimmerViewModel cannot be inspected
            // and is reported as a failure.
            if (dynadimmerViewModel == null)
            {
                invalidFeatureId = FeatureSet.Dynadim.FeatureId;
                errorMessage = "FEATURES_ERROR_DYNADIM_UNABLE_VALIDATION";
                return false;
            }

            // Rejects two mismatched combinations: TimeBased true with type None, and TimeBased
            // false with type Relative. All other pairs pass, for example TimeBased true with
            // Relative, or false with None.
            if (dynadimmerViewModel.TimeBased.Value && dynadimmerViewModel.TimeBasedType == DynadimTimeBased.None)
            {
                invalidFeatureId = FeatureSet.Dynadim.FeatureId;
                errorMessage = String.Format("FEATURES_ERROR_DYNADIM_TIMEBASED_TYPE", dynadimmerViewModel.TimeBased.Value);
                return false;
            }

            if (!dynadimmerViewModel.TimeBased.Value && dynadimmerViewModel.TimeBasedType == DynadimTimeBased.Relative)
            {
                invalidFeatureId = FeatureSet.Dynadim.FeatureId;
                errorMessage = String.Format("FEATURES_ERROR_DYNADIM_TIMEBASED_TYPE", dynadimmerViewModel.TimeBased.Value);
                return false;
            }

            return true;
        }

        static bool ValidationNoDimming(IDevice device, List<IFeatureInfo> featureInfos, out string invalidFeatureId, out string errorMessage)
        {
            invalidFeatureId = String.Empty;
            errorMessage = String.Empty;

            if (device == null)
                return true;

            // The node-type test is the opposite of the one in ValidationDALI: here a non-PC node
            // fails, and a PC node gets ConfigureControlsInterface and passes. invalidFeatureId
            // stays empty in the failure case.
            if (!device.Features.Any(f => f.FeatureId.Equals(FeatureSet.ControlsInterfaceSelection.FeatureId)))
            {
                if (device.Node.Type != DeviceType.PC)
                {
                    errorMessage = String.Format("FEATURES_ERROR_CONTROLSINTERFACESELECTION_MISSING_LINESWITCH", FeatureSet.ControlsInterfaceSelection.FeatureId);

                    return false;
                }

                ConfigureControlsInterface(featureInfos);

                return true;
            }

            var controlsInterfaceSelectionViewModel = featureInfos.First(x => x.Feature.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId).ViewModel as FeatureControlsInterfaceSelection.ControlsInterfaceSelectionViewModel;

            // Mirrors the DALI check with the No dimming name: a view model of another type, or
            // one that offers No dimming, is valid.
            if (controlsInterfaceSelectionViewModel == null ||
                controlsInterfaceSelectionViewModel.AvailableInterfaces.Parameters.Any(p => p.Name.Equals(IFS_NO_DIMMING)))
                return true;

            invalidFeatureId = FeatureSet.ControlsInterfaceSelection.FeatureId;
            errorMessage = String.Format("FEATURES_ERROR_CONTROLSINTERFACESELECTION_CONFIGURED_TYPE_NOT_SUPPORT", IFS_NO_DIMMING);

            return false;
        }

        // ****************************************
        // SET CONTROL/INTERFACE SELECTION CONFIGURATION
        static void ConfigureControlsInterface(IEnumerable<IFeatureInfo> featureInfos)
        {
            // Every entry is visited, but only the ids in
            // _controlsInterfaceSelectionSupportedFeatures are changed. This undoes the
            // HasEnabled=false set by ApplyCorrectionControlsInterfaceSelection while leaving each
            // of those features switched off.
            foreach (var fi in featureInfos)
            {
                var vm = fi.ViewModel;

                if (_controlsInterfaceSelectionSupportedFeatures.Contains(fi.Feature.FeatureId))
                {
                    (vm).HasEnabled = true;
                    (vm).FeatureEnabled = false;
                }
            }
        }
    }
}
