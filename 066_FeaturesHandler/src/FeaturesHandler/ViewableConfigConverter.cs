/*
 * Builds a ready-to-use feature view model from loose, mostly optional command-style values, one
 * public method per feature, and wraps it in a ViewableConfigConverterResult holding the feature
 * id, a success flag and either the populated model or a resource message. Each Get method follows
 * the same path: it chooses a view model version from the arguments supplied, finds the plugin
 * through PluginLoader, asks it for that version, calls UnsubscribeEvents, initializes the model
 * from the device's properties, type-tests it, and then copies only the non-null arguments onto
 * it. The private helpers at the end serve the dimming scheduler path. They turn
 * degree/minute/second coordinates, a time zone and daylight saving into a midnight offset in
 * minutes, and they map scene time strings onto the scheduler's two-day date range.
 */
using DeviceLayerInterface;
using FeatureAloMin;
using FeatureAlo;
using FeatureAmpDim;
using FeatureLanralin;
using FeatureClo;
using FeatureControlsInterfaceSelection;
using System;
using System.Collections.Generic;
using Utility;
using FeatureLineSwitch;
using System.Linq;
using FeatureMinDimLevel1To10V;
using FeatureDynadimmer;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using FeatureMtpIndoor;
using FeatureOwp;
using FeatureEol;
using FeatureEmergency;
using FeatureWorkingHours;
using FeatureStartFadeUpTime;
using Utility.Types;
using FeatureCorridor;
using FeatureTouchAndDim;

namespace FeaturesHandler
{
    /// <summary>
    /// Stateless static class with no fields, so its methods can be called in any order and from
    /// any caller. Each call gets a fresh view model from the plugin.
    /// </summary>
    public static class ViewableConfigConverter
    {
        /// <summary>
        /// Passes version 1 to GetViewModel. A null argument leaves the value the plugin put there
        /// while initializing from the device, so callers can send only the settings they want to
        /// change.
        /// </summary>
        public static ViewableConfigConverterResult GetLanralinViewModel(IDevice device, bool? enabled,
            bool? externalRSet, int? current)
        {
            // A missing plugin is reported as a failed result carrying FeatureNotFound rather than
            // as an exception. The same check opens each public method.
            var feature = PluginLoader.FindPlugin(FeatureSet.Lanralin.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.Lanralin.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(1);
            // Events are detached before InitializeViewModel loads the device properties, and each
            // Get method keeps this order. Only then are the caller's values written over the
            // loaded ones.
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            // If the plugin returns some other model type for this version, the method fails with
            // InvalidModel and none of the arguments are applied.
            if (featureViewModel is LanralinViewModelData concreteModel)
            {
                if (enabled != null)
                {
                    concreteModel.FeatureEnabled = enabled.Value;
                }
                // Only an explicit true switches EnablingMode to ExternalRSet. A false or null
                // externalRSet leaves whatever mode initialization loaded.
                if (externalRSet != null && externalRSet.Value)
                {
                    concreteModel.EnablingMode= LanralinViewModelData.LanralinEnablingMode.ExternalRSet;
                }
                if (current != null)
                {
                    concreteModel.LanralinValue.Value = current.Value;
                }
                return new ViewableConfigConverterResult(FeatureSet.Lanralin.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.Lanralin.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Picks between two plugins. When both maximumWorkingHours and initialPowerLevel are given
        /// and there are no scheduler scenes, it fills the CloLite model. Otherwise it fills the
        /// Clo model's schedule from the scene tuples, where Item1 is working hours and Item2 is
        /// dim level.
        /// </summary>
        public static ViewableConfigConverterResult GetCloViewModel(IDevice device, bool? enable,
            int? maximumWorkingHours, int? initialPowerLevel,
          int? numberOfScenes, int? finalPowerLevel, List<Tuple<int?, int?>> schedulerScenes)
        {
            // Both values must be present and the scene list must be null or empty. Supplying even
            // one scene sends the call to the Clo path below, and then the two numeric values are
            // not used.
            if (maximumWorkingHours != null && initialPowerLevel != null &&
                (schedulerScenes == null || !schedulerScenes.Any()))
            {
                var cloFeature = PluginLoader.FindPlugin(FeatureSet.CloLite.FeatureId);
                if (cloFeature == null)
                {
                    return new ViewableConfigConverterResult(FeatureSet.CloLite.FeatureId, false,
                        Properties.Resources.FeatureNotFound);
                }

                var cloFeatureViewModel = cloFeature.GetViewModel(1);
                cloFeatureViewModel.UnsubscribeEvents();
                cloFeature.InitializeViewModel(device.DeviceProperties, cloFeatureViewModel);
                if (cloFeatureViewModel is CloLiteViewModelData concreteModel)
                {
                    if (enable != null)
                    {
                        concreteModel.FeatureEnabled = enable.Value;
                    }

                    // The .Value reads cannot throw here, because the branch condition already
                    // proved both nullables non-null.
                    concreteModel.MaximumWorkingHours.Value = maximumWorkingHours.Value;
                    concreteModel.InitialPowerLevel.Value = initialPowerLevel.Value;

                    return new ViewableConfigConverterResult(FeatureSet.CloLite.FeatureId, true, cloFeatureViewModel);
                }

                return new ViewableConfigConverterResult(FeatureSet.CloLite.FeatureId, false,
                    Properties.Resources.InvalidModel);
            }

            // Clo path: reached when scenes were supplied, or when either of the two CloLite
            // values is missing.
            var cloOwpFeature = PluginLoader.FindPlugin(FeatureSet.Clo.FeatureId);
            if (cloOwpFeature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.Clo.FeatureId, false,
                    Properties.Resources.FeatureNotFound);
            }

            var cloOwpFeatureViewModel = cloOwpFeature.GetViewModel(1);
            cloOwpFeatureViewModel.UnsubscribeEvents();
            cloOwpFeature.InitializeViewModel(device.DeviceProperties, cloOwpFeatureViewModel);
            if (cloOwpFeatureViewModel is CLOViewModelData cloOwpConcreteModel)
            {
                if (enable != null)
                {
                    cloOwpConcreteModel.FeatureEnabled = enable.Value;
                }

                // The schedule loaded from the device is always emptied on this path. So a call
                // that passes the checks below without scenes returns a model with an empty
                // schedule.
                cloOwpConcreteModel.Schedule.Parameters.Clear();
                if (schedulerScenes != null && schedulerScenes.Any())
                {
                    foreach (var schedulerScene in schedulerScenes)
                    {
                        // A scene with either value missing is skipped silently rather than
                        // failing the call. For example, [(1000, 80), (null, 50)] yields a
                        // schedule with one scene.
                        if (schedulerScene.Item1 == null || schedulerScene.Item2 == null)
                        {
                            continue;
                        }

                        // Each scene is built with the model's StepValue, MaxBurningHours and
                        // MaxDimLevel, so the scene's own value objects work within the limits of
                        // the initialized model.
                        var clo = new CLOScene(
                            cloOwpConcreteModel.StepValue,
                            cloOwpConcreteModel.MaxBurningHours,
                            cloOwpConcreteModel.MaxDimLevel)
                        {
                            WorkingHours = {Value = schedulerScene.Item1.Value},
                            DimLevel = {Value = schedulerScene.Item2.Value }
                        };
                        cloOwpConcreteModel.Schedule.Parameters.Add(clo);
                    }

                    // Success is returned once the list was non-empty, even if every entry was
                    // skipped and the schedule ended up empty.
                    return new ViewableConfigConverterResult(FeatureSet.Clo.FeatureId, true, cloOwpFeatureViewModel);

                }

                // Compares enable.HasValue with Constants.FalseValue, so this flag depends only on
                // whether an enable value was passed at all, not on its content.
                var enableIsSelected = enable.HasValue == Constants.FalseValue;
                // The other accepted case when no scenes were given: an explicit enable value that
                // is false. Any other combination reaches the InvalidModel result below, even
                // though the Clo model was loaded.
                var limitIsSelected = enable.HasValue && !enable.Value &&
                                      (schedulerScenes == null || schedulerScenes.Any() == Constants.FalseValue);
                if (enableIsSelected || limitIsSelected)
                {
                    return new ViewableConfigConverterResult(FeatureSet.Clo.FeatureId, true,cloOwpFeatureViewModel);
                }
            }
            // Reached when the Clo plugin returned an unexpected model type, or when the no-scene
            // checks above both failed.
            return new ViewableConfigConverterResult(FeatureSet.Clo.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Copies an already-built classic Clo model into a new CloLite view model for the same
        /// device. It requires both plugins to be present and the input to be a CLOViewModel.
        /// </summary>
        public static ViewableConfigConverterResult ConvertCloToCloLiteViewModel(IDevice device, FeatureViewModel cloViewModel)
        {
            var cloFeature = PluginLoader.FindPlugin(FeatureSet.Clo.FeatureId);
            if (cloFeature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.Clo.FeatureId, false,
                    Properties.Resources.FeatureNotFound);
            }

            // The `as` cast turns both a null cloViewModel and a model of another type into the
            // InvalidModel failure. That failure is reported under the CloLite id, while a missing
            // Clo plugin above is reported under the Clo id.
            var cloClassicModel = cloViewModel as CLOViewModel;
            if (cloClassicModel == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.CloLite.FeatureId, false, Properties.Resources.InvalidModel);
            }
            
            var cloLiteFeature = PluginLoader.FindPlugin(FeatureSet.CloLite.FeatureId);
            if (cloLiteFeature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.CloLite.FeatureId, false,
                    Properties.Resources.FeatureNotFound);
            }

            var cloLiteFeatureViewModel = cloLiteFeature.GetViewModel(1);
            cloLiteFeatureViewModel.UnsubscribeEvents();
            cloLiteFeature.InitializeViewModel(device.DeviceProperties, cloLiteFeatureViewModel);
            if (cloLiteFeatureViewModel is CloLiteViewModelData cloLiteConcreteModel)
            {
                // The enabled state is copied only when the classic model exposes it. Otherwise
                // the CloLite model keeps the value it loaded from the device.
                if (cloClassicModel.HasEnabled)
                {
                    cloLiteConcreteModel.FeatureEnabled = cloClassicModel.FeatureEnabled;
                }

                // The schedule is handed over whole through SetSchedule; this method does not copy
                // individual scenes.
                cloLiteConcreteModel.SetSchedule(cloClassicModel.Schedule);
                return new ViewableConfigConverterResult(FeatureSet.CloLite.FeatureId, true, cloLiteFeatureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.CloLite.FeatureId, false, Properties.Resources.InvalidModel);
        }


        /// <summary>
        /// Passes version 4 to GetViewModel. The midnight offset comes either directly from
        /// midnightShift or from the coordinate, time zone and hemisphere arguments. Scenes arrive
        /// as (time text, dim level, fade time) tuples.
        /// </summary>
        public static ViewableConfigConverterResult GetDynadimmerViewModel(IDevice device, bool? enable, bool? overRide, bool? timeBased,
            int? midnightShift, List<Tuple<string,int?,int?>> schedulerScenes, int? latitudeDeg, int? latitudeMin, int? latitudeS,
            int? longitudeDeg, int? longitudeMin, int? longitudeS, int? timeZone, bool? daylightSaving,
            bool? northSelected, bool? southSelected,
            bool? eastSelected, bool? westSelected)
        {
            var feature = PluginLoader.FindPlugin(FeatureSet.Dynadim.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.Dynadim.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(4);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is DynadimmerViewModelData concreteModel)
            {
                // On a device that also carries the controls interface selection feature, the
                // enabled switch is hidden with HasEnabled = false, and any enable argument is
                // ignored.
                if (device.Features.Any(x => x.FeatureId.Equals(FeatureSet.ControlsInterfaceSelection.FeatureId)))
                {
                    concreteModel.HasEnabled = false;
                }
                else if (enable != null)
                {
                    concreteModel.FeatureEnabled = enable.Value;
                }

                if (overRide != null)
                {
                    concreteModel.OverrideEnabled.Value = overRide.Value;
                    // HasOverride is raised only when an override value is supplied. Without one,
                    // the model keeps the flag initialization gave it.
                    concreteModel.HasOverride = true;
                }

                if (timeBased != null)
                {
                    // TimeBased has to be written before the scene loop, because GetDateTime reads
                    // it to decide whether scene times are kept as parsed or moved into the
                    // scheduler's two-day range.
                    concreteModel.TimeBased.Value = timeBased.Value;
                }

                // An explicit midnightShift wins, and the location arguments are then ignored
                // entirely.
                if (midnightShift != null)
                {
                    concreteModel.MidnightOffset.Value = midnightShift.Value;
                }
                else
                {
                    // GetPolarCoordinate returns null unless degree, minute and second are all
                    // given. A null coordinate makes MidnightOffSet return null.
                    var latitude = GetPolarCoordinate(latitudeDeg, latitudeMin, latitudeS);
                    var longitude = GetPolarCoordinate(longitudeDeg, longitudeMin, longitudeS);
                    var midnightOffSet = MidnightOffSet(latitude, longitude, timeZone, daylightSaving,
                        northSelected, southSelected,
                        eastSelected, westSelected);
                    // When the offset cannot be computed, because of missing or out-of-range
                    // input, MidnightOffset keeps its initialized value and the call still
                    // continues.
                    if (midnightOffSet != null)
                    {
                        concreteModel.MidnightOffset.Value = midnightOffSet.Value;
                    }
                }

                if (schedulerScenes != null && schedulerScenes.Any())
                {
                    // The device's schedule is replaced only when at least one scene is supplied.
                    // Otherwise it is kept as loaded.
                    concreteModel.Schedule.Parameters.Clear();
                    foreach (var scene in schedulerScenes)
                    {
                        // Unlike the Clo path, one incomplete scene fails the whole call. The
                        // scenes already added stay only in the discarded model, because the
                        // failure result carries a message instead of the model.
                        if (string.IsNullOrWhiteSpace(scene.Item1) || 
                            scene.Item2 == null || scene.Item3 == null)
                        {
                            return new ViewableConfigConverterResult(FeatureSet.Dynadim.FeatureId, false, Properties.Resources.SceneCannotBeEmpty);
                        }

                        // An unparsable time fails the call with EnterValidTime, which is
                        // formatted with the offending text.
                        var dateTime = GetDateTime(concreteModel, scene.Item1);
                        if (dateTime == null)
                        {
                            return new ViewableConfigConverterResult(FeatureSet.Dynadim.FeatureId, false,
                                string.Format(Properties.Resources.EnterValidTime, scene.Item1));
                        }

                        var dynadim = new DynadimScene
                        {
                            Time = {Value = dateTime.Value},
                            DimLevel = {Value = scene.Item2.Value},
                            FadeTime = {Value = scene.Item3.Value}
                        };
        
                        concreteModel.Schedule.Parameters.Add(dynadim);
                    }
                    return new ViewableConfigConverterResult(FeatureSet.Dynadim.FeatureId, true, featureViewModel);


                }

                // With no scenes, success depends on the same two checks as the Clo path: no
                // enable value at all, or an explicit false. An explicit true without scenes
                // yields InvalidModel.
                var enableIsSelected = enable.HasValue == Constants.FalseValue;
                var limitIsSelected = enable != null && !enable.Value &&
                                      (schedulerScenes == null || schedulerScenes.Any() == Constants.FalseValue);
                if (enableIsSelected || limitIsSelected)
                {
                    return new ViewableConfigConverterResult(FeatureSet.Dynadim.FeatureId, true, featureViewModel);
                }
            }
            return new ViewableConfigConverterResult(FeatureSet.Dynadim.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// The model version follows from which arguments are present, and then each non-null
        /// argument is copied onto the matching level or timing property.
        /// </summary>
        public static ViewableConfigConverterResult GetLineSwitchViewModel(IDevice device, bool? enable, int? highVLevel, int? lowVLevel, int? fadeOnTime, int? switchOffDelayTime, int? fadeOffTime)
        {
            // Starts at version 3. Either voltage level gives version 1, and any of the three
            // timing values gives version 2, overriding 1. For example, highVLevel plus fadeOnTime
            // selects version 2.
            var version = 3;
            if (highVLevel != null || lowVLevel != null)
            {
                version = 1;
            }

            if (fadeOnTime != null || switchOffDelayTime != null || fadeOffTime != null)
            {
                version = 2;
            }

            var feature = PluginLoader.FindPlugin(FeatureSet.LineSwitch.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.LineSwitch.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(version);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is LineSwitchViewModelData concreteModel)
            {
                // As in the dimming scheduler, a device carrying the controls interface selection
                // feature gets HasEnabled = false, and enable is then ignored.
                if (device.Features.Any(x => x.FeatureId.Equals(FeatureSet.ControlsInterfaceSelection.FeatureId)))
                {
                    concreteModel.HasEnabled = false;
                }
                else if (enable != null)
                {
                    concreteModel.FeatureEnabled = enable.Value;
                }

                if (highVLevel != null)
                {
                    concreteModel.HighVoltageLevel.Value = highVLevel.Value;
                }

                if (lowVLevel != null)
                {
                    concreteModel.LowVoltageLevel.Value = lowVLevel.Value;
                }

                if (fadeOnTime != null)
                {
                    concreteModel.FadeOnTime.Value = fadeOnTime.Value;
                }

                if (switchOffDelayTime != null)
                {
                    concreteModel.SwitchOffDelayTime.Value = switchOffDelayTime.Value;
                }

                if (fadeOffTime != null)
                {
                    concreteModel.FadeOffTime.Value = fadeOffTime.Value;
                }

                return new ViewableConfigConverterResult(FeatureSet.LineSwitch.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.LineSwitch.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Rejects a null device up front with DeviceIsNull under the generic device feature id. It
        /// passes version 3 to GetViewModel.
        /// </summary>
        public static ViewableConfigConverterResult GetZeroToTenVViewModel(IDevice device, bool? enable, int? percentage, string curve)
        {
            if (device == null)
            {
                return new ViewableConfigConverterResult(Properties.Resources.DeviceFeatureId, false, Properties.Resources.DeviceIsNull);
            }

            var feature = PluginLoader.FindPlugin(FeatureSet.MinDimLevelOneToTenVolt.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, false, Properties.Resources.FeatureNotFound);
            }
            // The device values are loaded before the model is initialized from DeviceProperties.
            // This method and GetDimmingInterfaceViewModel are the only ones that make this call.
            device.LoadDeviceValues();
            var featureViewModel = feature.GetViewModel(3);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties,featureViewModel);
            if (featureViewModel is MinDimLevel1To10VViewModel concreteModel)
            {
                if (enable != null)
                {
                    concreteModel.FeatureEnabled = enable.Value;
                }
                if (percentage != null)
                {
                    concreteModel.LightLevel.Value = percentage.Value;
                }
                // A null or empty curve leaves the curve selection unchanged. A non-empty name
                // that is not among the model's available curves fails the call with
                // SelectedCurveDoesNotExists.
                if (!string.IsNullOrEmpty(curve))
                {
                    if (concreteModel.AvailableCurves.ContainsValue(curve))
                    {
                        // Reverse lookup: the caller names a curve by its value, and the matching
                        // key is stored. If several keys share that value, FirstOrDefault takes
                        // the first in enumeration order.
                        concreteModel.CurveSelection.Value = concreteModel.AvailableCurves.
                            FirstOrDefault(x => x.Value == curve).Key;
                    }
                    else
                    {
                        return new ViewableConfigConverterResult(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, 
                            false, Properties.Resources.SelectedCurveDoesNotExists);
                    }
                }

                return new ViewableConfigConverterResult(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Selects a controls interface by name on a freshly initialized model. A null device is
        /// rejected with DeviceIsNull.
        /// </summary>
        public static ViewableConfigConverterResult GetDimmingInterfaceViewModel(IDevice device, string selectedInterface)
        {
            if (device == null)
            {
                return new ViewableConfigConverterResult(Properties.Resources.DeviceFeatureId, false, Properties.Resources.DeviceIsNull);
            }

            var feature = PluginLoader.FindPlugin(FeatureSet.ControlsInterfaceSelection.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.ControlsInterfaceSelection.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            // Defaults to version 3. The device's own feature version is used only when it carries
            // this feature and its DisplayName equals the DimmingInterfaceDeviceName resource.
            var version = 3;
            if (device.Features.Any(x=>x.FeatureId.Equals(FeatureSet.ControlsInterfaceSelection.FeatureId) &&
                                      device.DisplayName.Equals(Properties.Resources.DimmingInterfaceDeviceName)))
            {
                version = device.Features.First(x => x.FeatureId.Equals(FeatureSet.ControlsInterfaceSelection.FeatureId)).FeatureVersion;
            }
            device.LoadDeviceValues();
            var featureViewModel = feature.GetViewModel(version);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is ControlsInterfaceSelectionViewModel concreteModel)
            {
                // The match uses string.Equals on each interface's Name, so the comparison is
                // case-sensitive, and a null selectedInterface matches nothing.
                var result = concreteModel.AvailableInterfaces.Parameters.
                    FirstOrDefault(x=>x.Name.Equals(selectedInterface));
                if(result != null)
                {
                    // SetSelectedInterface takes a position, so the matched entry is turned back
                    // into its index in the parameter list.
                    concreteModel.SetSelectedInterface(concreteModel.AvailableInterfaces.Parameters.IndexOf(result));
                    return new ViewableConfigConverterResult(FeatureSet.ControlsInterfaceSelection.FeatureId, true, featureViewModel);
                }

                // An unknown interface name still reports success, with the model left as
                // initialized from the device.
                return new ViewableConfigConverterResult(FeatureSet.ControlsInterfaceSelection.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.ControlsInterfaceSelection.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Rejects a null device. It chooses the model version from the arguments present and maps
        /// the ntc text onto one of four fixed resistor options.
        /// </summary>
        public static ViewableConfigConverterResult GetMtpIndoorViewModel(IDevice device, bool? enable, bool? zentevikLedLightEngines,
          string ntc, int? beta, int? resistance, int? startDim, int? stopDim, int? dimLevel)
        {
            if (device == null)
            {
                return new ViewableConfigConverterResult(Properties.Resources.DeviceFeatureId, false, Properties.Resources.DeviceIsNull);
            }

            // Starts at version 4. Any of enable, startDim, stopDim or dimLevel drops it to 3, but
            // a zentevikLedLightEngines value forces 4 again. For example, enable plus
            // zentevikLedLightEngines gives 4.
            var version = 4;
            if (enable != null || startDim != null || stopDim != null || dimLevel != null)
            {
                version = 3;
            }

            if (zentevikLedLightEngines != null)
            {
                version = 4;
            }

            var feature = PluginLoader.FindPlugin(FeatureSet.MtpIndoor.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.MtpIndoor.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(version);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is MTPIndoorViewModelData concreteModel)
            {
                if (enable != null)
                {
                    concreteModel.FeatureEnabled = enable.Value;
                }
                if (zentevikLedLightEngines != null)
                {
                    concreteModel.LightEnginesEnabled.Value = zentevikLedLightEngines.Value;
                }
                if (beta != null)
                {
                    concreteModel.BetaValue.Value = beta.Value;
                }
                if (resistance != null)
                {
                    concreteModel.ResistanceValue.Value = resistance.Value;
                }
                if (stopDim != null)
                {
                    concreteModel.Schedule.RStopDim.Value = stopDim.Value;
                }
                if (startDim != null)
                {
                    concreteModel.Schedule.RStartDim.Value = startDim.Value;
                }
                if (dimLevel != null)
                {
                    concreteModel.Schedule.DimLevel.Value = dimLevel.Value;
                }
                // The resource texts are tested as substrings in this order, so the first one
                // found inside ntc decides the option. A null or empty ntc leaves the resistor
                // option untouched.
                if (!string.IsNullOrEmpty(ntc))
                {
                    if (ntc.Contains(Properties.Resources.NTC_2k_25C_KS) == true)
                    {
                        // Only the first entry of AvailableResistances is renamed. The model's
                        // other entries are not touched.
                        concreteModel.AvailableResistances[0].Name = MTPIndoorViewModelData.
                            NtcOptions.NTC_2k_25C_KS;
                    }
                    else if (ntc.Contains(Properties.Resources.NTC_10k_25C) == true)
                    {
                        concreteModel.AvailableResistances[0].Name = MTPIndoorViewModelData.
                            NtcOptions.NTC_10k_25C;
                    }
                    else if (ntc.Contains(Properties.Resources.NTC_22k_25C)== true)
                    {
                        concreteModel.AvailableResistances[0].Name = MTPIndoorViewModelData.
                            NtcOptions.NTC_22k_25C;
                    }
                    else if (ntc.Contains(Properties.Resources.NTC_330k_25C) == true)
                    {
                        concreteModel.AvailableResistances[0].Name = MTPIndoorViewModelData.
                            NtcOptions.NTC_330k_25C;
                    }
                    else
                    {
                        // An ntc text matching none of the four options fails the whole call with
                        // InvalidModel, even though the other values were already applied.
                        return new ViewableConfigConverterResult(FeatureSet.MtpIndoor.FeatureId, false, Properties.Resources.InvalidModel);
                    }
                }

                return new ViewableConfigConverterResult(FeatureSet.MtpIndoor.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.MtpIndoor.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Passes version 2 to GetViewModel. It sets the enabled state and the percentage only when
        /// they are given.
        /// </summary>
        public static ViewableConfigConverterResult GetAloViewModel(IDevice device, bool? enable, int? aloPercentage)
        {
            var feature = PluginLoader.FindPlugin(FeatureSet.Alo.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.Alo.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(2);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is AloViewModelData concreteModel)
            {
                if (enable != null)
                {
                    concreteModel.FeatureEnabled = enable.Value;
                }
                if (aloPercentage != null)
                {
                    concreteModel.AloValue.Value = aloPercentage.Value;
                }

                return new ViewableConfigConverterResult(FeatureSet.Alo.FeatureId, true, featureViewModel);
            }

            return new ViewableConfigConverterResult(FeatureSet.Alo.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Passes version 1 to GetViewModel. There is no enabled switch; only the minimum
        /// percentage can be changed.
        /// </summary>
        public static ViewableConfigConverterResult GetAloMinViewModel(IDevice device, int? aloMinPercentage)
        {
            var feature = PluginLoader.FindPlugin(FeatureSet.AloMin.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.AloMin.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(1);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is AloMinViewModelData concreteModel)
            {
                if (aloMinPercentage != null)
                {
                    concreteModel.AloMinValue.Value = aloMinPercentage.Value;
                }

                return new ViewableConfigConverterResult(FeatureSet.AloMin.FeatureId, true, featureViewModel);
            }

            return new ViewableConfigConverterResult(FeatureSet.AloMin.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Passing an enable value selects version 2, which is the version this method uses when it
        /// sets FeatureEnabled. Without it, version 1 is requested.
        /// </summary>
        public static ViewableConfigConverterResult GetEolViewModel(IDevice device, bool? enable, int? activationTime)
        {
            var version = 1;
            if (enable != null)
            {
                version = 2;
            }

            var feature = PluginLoader.FindPlugin(FeatureSet.Eol.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.Eol.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(version);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is EOLViewModelData concreteModel)
            {
                if (enable != null)
                {
                    concreteModel.FeatureEnabled = enable.Value;
                }

                if (activationTime != null)
                {
                    concreteModel.EOLValue.Value = activationTime.Value;
                }

                return new ViewableConfigConverterResult(FeatureSet.Eol.FeatureId, true, featureViewModel);
            }

            return new ViewableConfigConverterResult(FeatureSet.Eol.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Passes version 2 to GetViewModel. The emergency level can be given either as a
        /// percentage or as a direct arc power value, and LevelInArcPower records which one was
        /// used.
        /// </summary>
        public static ViewableConfigConverterResult GetDcEmergencyViewModel(IDevice device, bool? enable, bool? allowDimming, int? emergencyLevelPercentage, int? emergencyLevelDirectArcPowerControl)
        {
            var feature = PluginLoader.FindPlugin(FeatureSet.Emergency.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.Emergency.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(2);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is EmergencyViewModelData concreteModel)
            {
                if (enable != null)
                {
                    concreteModel.FeatureEnabled = enable.Value;
                }

                if (allowDimming != null)
                {
                    // allowDimming is written to HasDimmingOption, the flag controlling whether
                    // the dimming option is offered, rather than to a value object.
                    concreteModel.HasDimmingOption = allowDimming.Value;
                    
                }
                // The percentage takes precedence. If both levels are given, the arc power value
                // is ignored. If neither is given, both the level and LevelInArcPower keep their
                // initialized values.
                if (emergencyLevelPercentage != null)
                {
                    concreteModel.LevelInArcPower = Constants.FalseValue;
                    concreteModel.EmergencyLevel.Value = emergencyLevelPercentage.Value;
                }
                else if (emergencyLevelDirectArcPowerControl != null)
                {
                    concreteModel.LevelInArcPower = Constants.TrueValue;
                    concreteModel.EmergencyLevel.Value = emergencyLevelDirectArcPowerControl.Value;
                }

                return new ViewableConfigConverterResult(FeatureSet.Emergency.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.Emergency.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Passes version 2 of the working hours feature and overwrites the stored working hours
        /// with lightOnTime when it is given.
        /// </summary>
        public static ViewableConfigConverterResult GetLightSourceAgeViewModel(IDevice device, int? lightOnTime)
        {
            var feature = PluginLoader.FindPlugin(FeatureSet.WorkingHours.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.WorkingHours.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(2);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is WorkingHoursViewModelData concreteModel)
            {
                if (lightOnTime != null)
                {
                    concreteModel.WorkingHours.Value = lightOnTime.Value;
                }

                return new ViewableConfigConverterResult(FeatureSet.WorkingHours.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.WorkingHours.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Passes version 2 of the start-up fade feature and writes fadeUpTime into AstValue when
        /// it is given.
        /// </summary>
        public static ViewableConfigConverterResult GetAdjustableStartupTimeViewModel(IDevice device, int? fadeUpTime)
        {
            var feature = PluginLoader.FindPlugin(FeatureSet.StartUpFadeTime.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.StartUpFadeTime.FeatureId, false,  Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(2);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is AdjustableStartupTimeViewModelData concreteModel)
            {
                if (fadeUpTime != null)
                {
                    concreteModel.AstValue.Value = fadeUpTime.Value;
                }

                return new ViewableConfigConverterResult(FeatureSet.StartUpFadeTime.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.StartUpFadeTime.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Builds the corridor model. The version rises with the newer arguments supplied, and each
        /// non-null level, time and flag is copied onto the model.
        /// </summary>
        public static ViewableConfigConverterResult GetCorridorModeViewModel(IDevice device, bool?enable, int? normalLevelDirectArcPowerControl,
          int? backgroundLevelDirectArcPowerControl, int? delayTime, int? fadeTime, int? prolongTime, bool? prolongTimeInfinite, int? activationTime)
        {
            // Starts at version 2. delayTime gives 3, and enable gives 4 regardless of delayTime.
            // For example, delayTime alone selects 3, and delayTime with enable selects 4.
            var version = 2;
            if (delayTime != null)
            {
                version = 3;
            }

            if (enable != null)
            {
                version = 4;
            }

            var feature = PluginLoader.FindPlugin(FeatureSet.CorridorMode.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.CorridorMode.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(version);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device.DeviceProperties, featureViewModel);
            if (featureViewModel is CorridorViewModelData concreteModel)
            {
                if (enable != null)
                {
                    concreteModel.FeatureEnabled = enable.Value;
                }
                if (normalLevelDirectArcPowerControl != null)
                {
                    concreteModel.NormalLevel.Value = normalLevelDirectArcPowerControl.Value;
                }
                if (backgroundLevelDirectArcPowerControl != null)
                {
                    concreteModel.BackGroundLevel.Value = backgroundLevelDirectArcPowerControl.Value;
                }
                if (delayTime != null)
                {
                    concreteModel.FadeDelayTime.Value = delayTime.Value;
                }
                if (fadeTime != null)
                {
                    concreteModel.FadeTime.Value = fadeTime.Value;
                }
                if (prolongTime != null)
                {
                    concreteModel.ProlongTime.Value = prolongTime.Value;
                }

                if (prolongTimeInfinite != null)
                {
                    concreteModel.ProlongTimeInfinite= prolongTimeInfinite.Value;
                }

                if (activationTime != null)
                {
                    concreteModel.ActivationTime.Value = activationTime.Value;
                }

                return new ViewableConfigConverterResult(FeatureSet.CorridorMode.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.CorridorMode.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// The requested version is checked against the version the device reports for this feature
        /// before the plugin is even looked up. This keeps settings the device cannot hold from
        /// being applied.
        /// </summary>
        public static ViewableConfigConverterResult GetTouchAndDimViewModel(IDevice device, bool? enable, bool? useLastKnownLevel, int? powerOnLevel, bool? ignoreToggleLimits)
        {
            // Starts at version 1. ignoreToggleLimits raises it to
            // TouchAndDimVersionWithIgnoreToggleLimits, and enable sets it to 3, overriding that.
            var version = 1;
            if (ignoreToggleLimits != null)
            {
                version = FeatureSet.TouchAndDim.TouchAndDimVersionWithIgnoreToggleLimits;
            }

            if (enable != null)
            {
                version = 3;
            }

            // A null device skips the version check altogether, and the model is then initialized
            // with null properties below.
            if (device != null)
            {
                var deviceVersion = device.Features.Find(x=>x.FeatureId == FeatureSet.TouchAndDim.FeatureId).FeatureVersion;
                if (version > deviceVersion)
                {
                    return new ViewableConfigConverterResult(FeatureSet.TouchAndDim.FeatureId, false, Properties.Resources.DeviceDoesNotSupportToggleLimit);
                }
            }

            var feature = PluginLoader.FindPlugin(FeatureSet.TouchAndDim.FeatureId);
            if (feature == null)
            {
                return new ViewableConfigConverterResult(FeatureSet.TouchAndDim.FeatureId, false, Properties.Resources.FeatureNotFound);
            }

            var featureViewModel = feature.GetViewModel(version);
            featureViewModel.UnsubscribeEvents();
            feature.InitializeViewModel(device != null ? device.DeviceProperties : null, featureViewModel);
            if (featureViewModel is TouchAndDimViewModelData concreteModel)
            {
                if (enable != null)
                {
                    concreteModel.FeatureEnabled = enable.Value;
                }

                if (useLastKnownLevel != null)
                {
                    concreteModel.UseLastKnownLevel.Value = useLastKnownLevel.Value;
                }

                if (powerOnLevel != null)
                {
                    concreteModel.BrownOutLevel.Value = powerOnLevel.Value;
                }

                // The ignore-toggle-limits option is shown only when the requested version reaches
                // the version that introduced it. A value passed for it is still written
                // afterwards.
                concreteModel.HasIgnoreToggleLimits =
                    version >= FeatureSet.TouchAndDim.TouchAndDimVersionWithIgnoreToggleLimits;
                
                if (ignoreToggleLimits != null)
                {
                    concreteModel.IgnoreToggleLimits.Value = ignoreToggleLimits.Value;
                }

                return new ViewableConfigConverterResult(FeatureSet.TouchAndDim.FeatureId, true, featureViewModel);
            }
            return new ViewableConfigConverterResult(FeatureSet.TouchAndDim.FeatureId, false, Properties.Resources.InvalidModel);
        }

        /// <summary>
        /// Returns the computed midnight offset in minutes, or null when any input is missing or
        /// out of range, or when the calculation reports failure.
        /// </summary>
        private static int? MidnightOffSet(PolarCoordinate latitudeCoordindate,
            PolarCoordinate longitudeCoordindate,
            int? timeZone, bool? daylightSaving,
            bool? northSelected, bool? southSelected,
            bool? eastSelected, bool? westSelected)
        {
            // All eight inputs are required. A single missing hemisphere flag is enough to return
            // null.
            if (latitudeCoordindate == null || longitudeCoordindate == null ||
                timeZone == null || daylightSaving == null ||
                northSelected == null || southSelected == null ||
                eastSelected == null || westSelected == null)
            {
                return null;
            }

            // Each validator converts its coordinate to a signed decimal through its out
            // parameter, and the time zone is range-checked last. The short-circuit stops at the
            // first failure.
            if (!LatitudeIsValid(out var latitude, latitudeCoordindate,
                northSelected.Value, southSelected.Value)
                || !LongitudeIsValid(out var longitude, longitudeCoordindate,
                eastSelected.Value, westSelected.Value) ||
                !TimeZoneIsValid(timeZone.Value))
            {
                return null;
            }

            int? result = null;
            {
                // The reference point is the start of day 2 of the scheduler's base month. The
                // calculated midpoint is measured against it, so times before that midnight give
                // negative minutes.
                var date = new DateTime(Constants.SchedulerDateTimeMinYear, Constants.SchedulerDateTimeMinMonth, 2);
                var calculatedDate = default(DateTime);
                // CalculateMidpoint reports success through its return value and writes the result
                // to calculatedDate. On failure, result stays null.
                if (Utility.Calculation.CalculateMidpoint(latitude, longitude,
                    timeZone.Value, out calculatedDate, daylightSaving.Value))
                {
                    var offset = calculatedDate - date;
                    // For example, a calculatedDate 30 minutes after the reference gives 30, and
                    // one 15 minutes before it gives -15. The cast drops any fractional minutes.
                    result = (int) offset.TotalMinutes;
                }
            }

            return result;
        }

        /// <summary>
        /// Turns a degree/minute/second longitude into a signed decimal, negative for west. It
        /// returns false when the value is outside 0 to 180 or when both east and west are set.
        /// </summary>
        private static bool LongitudeIsValid(out decimal locationLongitude, PolarCoordinate longitudeCoordinate,bool east,bool west)
        {
            const decimal longitudeMaxSupportedValue = 180;
            locationLongitude = longitudeCoordinate.ToSingleDecimal();

            // The range is checked on the unsigned value, before the hemisphere is applied, so
            // negative inputs are refused rather than being read as west.
            if (locationLongitude > longitudeMaxSupportedValue ||
                locationLongitude < 0)
            {
                return Constants.FalseValue;
            }

            if (east && west)
            {
                return Constants.FalseValue;
            }

            // If neither flag is set, the value stays positive, the same as east. For example, 12
            // with west set becomes -12.
            if (west)
            {
                locationLongitude = -locationLongitude;
            }

            return Constants.TrueValue;
        }

        /// <summary>
        /// Same scheme as the longitude check: the unsigned value must lie in 0 to 90, setting both
        /// north and south is refused, and south makes the value negative. For example, 45 with
        /// south becomes -45.
        /// </summary>
        private static bool LatitudeIsValid(out decimal locationLatitude, PolarCoordinate latitudeCoordinate, bool north,
            bool south)
        {
            const decimal latitudeMaxSupportedValue = 90;
            locationLatitude = latitudeCoordinate.ToSingleDecimal();

            if (locationLatitude > latitudeMaxSupportedValue ||
                locationLatitude < 0)
            {
                return Constants.FalseValue;
            }

            if (north && south)
            {
                return Constants.FalseValue;
            }

            if (south)
            {
                locationLatitude = -locationLatitude;
            }

            return Constants.TrueValue;
        }

        /// <summary>
        /// A coordinate is built only when degree, minute and second are all given. Otherwise it is
        /// null, which MidnightOffSet treats as missing input.
        /// </summary>
        private static PolarCoordinate GetPolarCoordinate(int? degree, int? minute, int? second)
        {
            if (degree != null && minute != null && second != null)
            {
                return new PolarCoordinate(Convert.ToDecimal(degree),Convert.ToDecimal(minute),Convert.ToDecimal(second));
            }

            return null;
        }

        /// <summary>
        /// Accepts whole-hour offsets from -12 to 14 inclusive. For example, 14 passes and 15 or
        /// -13 is rejected.
        /// </summary>
        private static bool TimeZoneIsValid(int timeZone)
        {
            const int minTimeZone = -12;
            const int maxTimeZone = 14;
            if (timeZone < minTimeZone || timeZone > maxTimeZone)
            {
                return Constants.FalseValue;
            }

            return Constants.TrueValue;
        }

        /// <summary>
        /// Parses a scene time. In non-time-based mode it moves the time onto the scheduler's
        /// two-day range: evening hours go to day 1 and early-morning hours to day 2, and an hour
        /// inside the gap is snapped to the nearer edge. Returns null when the text cannot be
        /// parsed.
        /// </summary>
        private static DateTime? GetDateTime(DynadimmerViewModelData concreteModel, string time)
        {
            const int earlyMorning = 00;
            const int noonMinimumTime = 12;

            // Constants.DateDefaultCulture is appended to the caller's text before parsing, and
            // the result of this parse drives every branch below.
            if (DateTime.TryParse(time + Constants.DateDefaultCulture, out var dateTime))
            {

                // In time-based mode the parsed value is returned unchanged, including whatever
                // date the parse produced.
                if (concreteModel.TimeBased.Value)
                {
                    return dateTime;
                }

                // Hours from EndHour - 1 up to, but not including, StartHour fall in the gap
                // between the two days. With StartHour 18 and EndHour 8, the gap is hours 7 to 17.
                if (dateTime.Hour >= concreteModel.EndHour - 1 && dateTime.Hour < concreteModel.StartHour)
                {
                    var hour = dateTime.Hour;
                    // The nearer edge wins, and a tie goes to the day 2 edge because the
                    // comparison is strict. For example, hour 15 is 3 from 18 and 8 from 7, so it
                    // becomes 18 on day 1; hour 10 becomes 7 on day 2. Minutes are reset in both
                    // cases.
                    if (concreteModel.StartHour - hour < hour - (concreteModel.EndHour - 1))
                    {
                        hour = concreteModel.StartHour;
                        return new DateTime(Constants.SchedulerDateTimeMinYear, Constants.SchedulerDateTimeMinMonth,
                            1, hour, Constants.SchedulerDateTimeMinMinutes,
                            Constants.SchedulerDateTimeMinSeconds);
                    }

                    hour = concreteModel.EndHour - 1;
                    return new DateTime(Constants.SchedulerDateTimeMinYear, Constants.SchedulerDateTimeMinMonth, 2, hour,
                        Constants.SchedulerDateTimeMinMinutes,
                        Constants.SchedulerDateTimeMinSeconds);
                }

                // Hours before EndHour - 1 are early morning and keep their hour and minute on day
                // 2, after the midnight that starts day 2.
                if (dateTime.Hour >= earlyMorning &&
                    dateTime.Hour < concreteModel.EndHour - 1)
                {
                    return new DateTime(Constants.SchedulerDateTimeMinYear, Constants.SchedulerDateTimeMinMonth, 2, dateTime.Hour, dateTime.Minute, Constants.SchedulerDateTimeMinSeconds);
                }

                // A parsed value equal to exactly 12:00 on day 2 of the base month is kept on day
                // 2. All other remaining times fall through to day 1.
                if (dateTime == new DateTime(Constants.SchedulerDateTimeMinYear, Constants.SchedulerDateTimeMinMonth,
                        2, noonMinimumTime, Constants.SchedulerDateTimeMinMinutes,
                        Constants.SchedulerDateTimeMinSeconds))
                {
                    return new DateTime(Constants.SchedulerDateTimeMinYear, Constants.SchedulerDateTimeMinMonth, 2, dateTime.Hour,
                        dateTime.Minute, Constants.SchedulerDateTimeMinSeconds);
                }

                // The remaining hours, from StartHour onward, land on day 1 with their hour and
                // minute kept, before the day 2 midnight reference that MidnightOffSet also uses.
                return new DateTime(Constants.SchedulerDateTimeMinYear, Constants.SchedulerDateTimeMinMonth, 1, dateTime.Hour, dateTime.Minute, Constants.SchedulerDateTimeMinSeconds);
            }

            // An unparsable string yields null, which the caller turns into an EnterValidTime
            // failure.
            return null;
        }
    }
}
