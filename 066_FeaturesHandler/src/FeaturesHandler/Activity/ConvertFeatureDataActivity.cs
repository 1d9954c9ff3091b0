/*
 * Converts a feature configuration read from a file into the current feature version and prepares
 * it to be written to every physical device. RunActivity copies and upgrades the file data, builds
 * feature infos through the workflow factory and rejects files with no features, an unsupported
 * version, unknown features or interface data the read device can't hold. It then builds master
 * feature handlers for each physical device, fills their view models and data handlers from the
 * file entries, and checks that the write device supports every selected feature. Results go back
 * through the shared activity content: converted settings, unknown and unmapped features, the
 * per-device handler map, and the exit code with its step and message. Every failure path goes
 * through DoneWithError, which sets those values before the activity finishes with a cancel,
 * retry, failure or terminated purpose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ActivitiesInterface;
using DatabaseHandler.CalmeVio;
using DeviceLayerInterface;
using FeaturesHandler.FeatureFactories;
using FeaturesHandler.MasterFeatureHandler;
using FeaturesHandler.ViewModel;
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeatureGenerics.ViewModel;
using Languages;
using Languages.Resources;
using Utility;

namespace FeaturesHandler.Activity
{
    /// <summary>
    /// Activity that converts all feature data from previous feature versions into the current.
    /// </summary>
    /// <seealso cref="ActivitiesInterface.Activity" />
    public class ConvertFeatureDataActivity : ActivitiesInterface.Activity
    {
        /// <summary>
        /// The item key that marks interface related feature data.
        /// </summary>
        private const string InterfaceItemKey = "INTERFACE_ITEM_KEY";

        /// <summary>
        /// The activity content
        /// </summary>
        private readonly IConvertFeatureDataActivityContent _activityContent;

        /// <summary>
        /// Initializes a new instance of the <see cref="ConvertFeatureDataActivity"/> class.
        /// </summary>
        /// <param name="activityContent">Content of the activity.</param>
        /// <param name="waitForUserInput">if set to <c>true</c> [wait for user input].</param>
        public ConvertFeatureDataActivity(IConvertFeatureDataActivityContent activityContent, bool waitForUserInput) : base(activityContent, waitForUserInput) => _activityContent = activityContent;

        /// <summary>
        /// Gets the activity name.
        /// </summary>
        public override string Name => Strings.ResourceText02;

        /// <summary>
        /// Resets the activity.
        /// </summary>
        protected override void ResetActivity()
        {
            // The step is stored as its enum name, so the content receives the string "Idle"
            // rather than the enum value.
            _activityContent.SetCurrentStep(Enum.GetName(typeof(ConvertFeatureDataActivityStep), ConvertFeatureDataActivityStep.Idle));
        }

        /// <summary>
        /// Runs the activity.
        /// </summary>
        protected override void RunActivity()
        {
            // Stays null until the upgrade step; it is only created once the data has passed the
            // empty and version checks.
            List<string> warnings = null;

            // This empty list is replaced by the factory result before it is read, so its starting
            // value only matters on paths that return early.
            var listFileFull =
                new List<IFeatureInfo>();

            IFeatureFactory factory;

            // Convert data.
            var outdatedFileData = _activityContent.FeatureConfigFileData;

            // Both the file data and its feature list must be present; either being null ends the
            // run with a NullReferenceException instead of an error exit.
            if (outdatedFileData != null)
            {
                if (_activityContent.FeatureConfigFileData.Features != null)
                {
                    // The upgrade works on this copy, so the file data held by the content is not
                    // passed to the upgrader.
                    var updatedFileData = SaveData.CopyMemberOf(_activityContent.FeatureConfigFileData);
                    // The version is set explicitly on the copy because both the support check and
                    // the upgrade read it to decide what to convert.
                    updatedFileData.Version = _activityContent.FeatureConfigFileData.Version;

                    // An empty feature list is reported as NoFeaturesFound before any version
                    // check or conversion is tried.
                    if (!updatedFileData.Features.Any())
                    {
                        var msg = Languages.Resources.ComponentStrings.ResourceManager.GetString(@"ComponentStringsTraceInformation22",
                            System.Globalization.CultureInfo.CreateSpecificCulture(@"en"));

                        InvokeLoggableEvent(msg, LoggableEventArgs.Levels.Information);

                        // No data has been read from the device.
                        DoneWithError(ExitCode.NoFeaturesFound,
                            Languages.Languages.PrefixWithErrorNumber(ComponentStrings
                                .FeaturesHandler_Activity_ConvertFeatureDataActivity_NoFeatures),
                            ConvertFeatureDataActivityStep.Error);

                        return;
                    }

                    // Versions the upgrader does not support end the run with
                    // FeatureConversionFailed, before anything is converted.
                    if (!SaveDataUpgrader.IsVersionSupported(updatedFileData))
                    {
                        var msg = Languages.Resources.ComponentStrings.ResourceManager.GetString(@"ComponentStringsTraceInformation23",
                            System.Globalization.CultureInfo.CreateSpecificCulture(@"en"));

                        InvokeLoggableEvent(msg, LoggableEventArgs.Levels.Information);
                        
                        DoneWithError(ExitCode.FeatureConversionFailed,
                            Languages.Languages.PrefixWithErrorNumber(ComponentStrings
                                .FeaturesHandler_Activity_ConvertFeatureDataActivity_ConversionFailure),
                            ConvertFeatureDataActivityStep.Error);

                        return;
                    }

                    // Check if the read device has the interface selection feature.
                    var hasInterfaceSelection = _activityContent.ReadDevice.Features.Any(f => f.FeatureId == FeatureSet.InterfaceSelection.FeatureId);

                    warnings = new List<string>();

                    // The upgrade is told whether the read device has the interface selection
                    // feature and appends any conversion notes to warnings instead of failing on
                    // them.
                    SaveDataUpgrader.UpgradeSaveData(updatedFileData, hasInterfaceSelection, _activityContent.ReadDevice, warnings);

                    if (warnings.Any())
                    {
                        // Warnings are joined with a blank line between them and logged only at
                        // debug level; they never stop the conversion.
                        InvokeLoggableEvent(string.Join(Environment.NewLine + Environment.NewLine, warnings.ToArray()), LoggableEventArgs.Levels.Debug);
                    }

                    // Only the id, version and extension of each upgraded entry are kept here; the
                    // entries' data is applied later through the data handlers.
                    var convertedFeatures = new List<IFeatureSettings>();

                    foreach (var feature in updatedFileData.Features)
                    {
                        convertedFeatures.Add(new FeatureSettings(feature.FeatureId, feature.FeatureVersion, feature.FeatureIdExtension));
                    }

                    _activityContent.ConvertedFeatureConfigFileData = convertedFeatures;

                    // A second set of FeatureSettings objects is built for factory initialization
                    // and adjustment, so that work runs on objects separate from the list stored
                    // as ConvertedFeatureConfigFileData.
                    var featureSettingsCopy = convertedFeatures.Select(feature => new FeatureSettings(feature))
                        .Cast<IFeatureSettings>().ToList();

                    factory = FeatureFactoryFactory.GetWorkflowFeatureFactory();

                    // The factory builds the feature infos that the read device can handle from
                    // the settings; anything it leaves out is treated as unknown below.
                    listFileFull = factory.InitializeFeatures(featureSettingsCopy, _activityContent.ReadDevice);

                    WriteFeatureSelector.AdjustFeatureSettings(featureSettingsCopy);

                    // A setting is unknown when no feature info matches both its id and its
                    // extension, so an id known only with another extension still counts as
                    // unknown. The check runs after AdjustFeatureSettings, so it sees the adjusted
                    // settings.
                    _activityContent.UnknownFeatures = featureSettingsCopy
                        .Where(f => listFileFull.Any(fi => fi.FeatureSettings.FeatureId == f.FeatureId && fi.FeatureSettings.FeatureIdExtension == f.FeatureIdExtension) == false)
                        .ToList();

                    // Only version 1 of ControlsInterfaceSelection on the read device counts; any
                    // other version takes the stricter path below.
                    var hasControlsInterfaceSelection = _activityContent.ReadDevice.Features
                        .Any(f => f.FeatureId == FeatureSet.ControlsInterfaceSelection.FeatureId && f.FeatureVersion == 1);

                    if (!hasControlsInterfaceSelection)
                    {
                        // Iterate through the settings to ensure the features are known for older devices
                        foreach (var feat in updatedFileData.Features)
                        {
                            // Only entries carrying interface-related data are checked; other
                            // entries of the listed features pass.
                            if (!feat.ItemKeys.Contains(InterfaceItemKey))
                            {
                                continue;
                            }

                            // Interface data for any of these five features can't be kept without
                            // ControlsInterfaceSelection, so the first such entry ends the run
                            // with ReadingFromFileFailed.
                            if ((feat.FeatureId == FeatureSet.Dynadim.FeatureId)
                                || (feat.FeatureId == FeatureSet.LumiStep.FeatureId)
                                || (feat.FeatureId == FeatureSet.AmpDim.FeatureId)
                                || (feat.FeatureId == FeatureSet.LineSwitch.FeatureId)
                                || (feat.FeatureId == FeatureSet.MinDimLevelOneToTenVolt.FeatureId))
                            {
                                InvokeLoggableEvent(ComponentStrings.ResourceManager.GetString(@"ComponentStringsTraceInformation24",
                                    System.Globalization.CultureInfo.CreateSpecificCulture(@"en")),
                                    LoggableEventArgs.Levels.Information);

                                DoneWithError(ExitCode.ReadingFromFileFailed,
                                    Languages.Languages.PrefixWithErrorNumber(ComponentStrings
                                        .FeaturesHandler_Activity_ConvertFeatureDataActivity_InterfacesFailure),
                                    ConvertFeatureDataActivityStep.Error);

                                return;
                            }
                        }
                    }

                    // The log and the user message list each unknown feature as its short name,
                    // followed by the extension in parentheses when there is one. For example, an
                    // extension of 3 gives "ShortName (3)", formatted with the invariant culture.
                    if (_activityContent.UnknownFeatures.Any())
                    {
                        var msg = string.Format(ComponentStrings.ResourceManager.GetString(@"ComponentStringsUnsupportedFeaturesReadMessage",
                                    System.Globalization.CultureInfo.CreateSpecificCulture(@"en")), string.Join(", ", _activityContent.UnknownFeatures.Select(x =>
                                FeatureSet.GetShortNameByFeatureId(x.FeatureId) +
                                (x.FeatureIdExtension != null ? $" ({x.FeatureIdExtension.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)})" : string.Empty)).ToArray()));

                        InvokeLoggableEvent(msg, LoggableEventArgs.Levels.Information);
                        
                        DoneWithError(ExitCode.FeatureConversionFailed,
                            string.Format(Languages.Languages.PrefixWithErrorNumber(ComponentStrings
                                    .FeaturesHandler_Activity_ConvertFeatureDataActivity_UnknownFeaturesInFile),
                                string.Join(", ", _activityContent.UnknownFeatures.Select(x =>
                                    FeatureSet.GetShortNameByFeatureId(x.FeatureId) +
                                    (x.FeatureIdExtension != null
                                        ? $" ({x.FeatureIdExtension.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)})"
                                        : string.Empty)).ToArray())),
                            ConvertFeatureDataActivityStep.Error);

                        return;
                    }

                    // Initialize feature handlers.
                    var listDevToFile = new Dictionary<IDevice, LinkedList<IMasterFeatureHandler>>();

                    // Get list of all devices on the device, and initialize a list of feature handlers for each device depending on the device feature set.
                    foreach (IDevice device in _activityContent.DevLayer.GetPhysicalDevices())
                    {
                        // Each device gets its own new settings objects and its own handler list,
                        // so handlers and their view models are not shared between devices. The
                        // handlers are always built against the read device, whichever physical
                        // device they belong to.
                        var convFeatureFile = convertedFeatures.Select(feature => new FeatureSettings(feature))
                            .Cast<IFeatureSettings>().ToList();

                        LinkedList<IMasterFeatureHandler> featureHandlers = WriteFeatureSelector.BuildMasterFeatureHandlers(convFeatureFile, _activityContent.ReadDevice);
                        listDevToFile.Add(device, featureHandlers);
                    }

                    // When CalmeVio is off, only the first device's handlers are checked. If every
                    // selected feature info is software-only, or none is selected at all (All is
                    // true on an empty sequence), there is nothing to write and the run ends with
                    // NoFeaturesFound.
                    if (!_activityContent.CalmeVioEnabled)
                    {
                        IEnumerable<IFeatureInfo> features =
                            listDevToFile.Values.First().SelectMany(f => f.FeatureInfos)
                                .Where(x => x.Selected);

                        if (features.All(x => x.IsSoftwareOnlyFeature))
                        {
                            var msg = Languages.Resources.ComponentStrings.ResourceManager.GetString(@"ComponentStringsTraceInformation22",
                                System.Globalization.CultureInfo.CreateSpecificCulture(@"en"));

                            InvokeLoggableEvent(msg, LoggableEventArgs.Levels.Information);

                            DoneWithError(ExitCode.NoFeaturesFound,
                                Languages.Languages.PrefixWithErrorNumber(ComponentStrings
                                    .FeaturesHandler_Activity_ConvertFeatureDataActivity_NoFeatures),
                                ConvertFeatureDataActivityStep.Error);

                            return;
                        }
                    }

                    // Initialize all feature info and data handlers for all devices.
                    foreach (var df in listDevToFile)
                    {
                        // View models and data handlers are initialized per device with that
                        // device's node and the write device's node, and with null as the last
                        // argument.
                        _activityContent.FeaturesHandlerInitializers.InitViewModelsAndDataHandlers(df.Key,
                            df.Value.SelectMany(f => f.FeatureInfos).ToList(), df.Key.Node,
                                _activityContent.WriteDevice.Node, null);
                    }

                    // Must be set before GuardDeviceCapabilities, which reads DeviceFeatures to
                    // work out the unmapped features.
                    _activityContent.DeviceFeatures = listDevToFile;

                    if (!GuardDeviceCapabilities())
                    {
                        // No message is given here; the UnmappedFeatures step and the
                        // UnmappedFeatures list set by the guard carry the details.
                        DoneWithError(ExitCode.FeatureMismatch, string.Empty, ConvertFeatureDataActivityStep.UnmappedFeatures);
                        return;
                    }

                    // Update feature info and data handlers with info from file.
                    var infoFromFile = new List<string>();
                    // Keyed by device and master feature id, the value counts how many file
                    // entries have been routed into that master's sub view models so far.
                    var featureUsage = new Dictionary<Tuple<IDevice, string>, int>();

                    // Every file entry is applied to every device whose handlers know it. A
                    // failure on any device stops the whole run, and the devices already filled
                    // keep their data.
                    foreach (var featureFromFile in updatedFileData.Features)
                    {
                        var featureSettings = new FeatureSettings(featureFromFile.FeatureId, featureFromFile.FeatureVersion, featureFromFile.FeatureIdExtension);
                        var infoAdded = false;

                        foreach (var df in listDevToFile)
                        {
                            // A direct match needs an equal id and extension. SingleOrDefault
                            // requires at most one such feature info across the device's handlers.
                            var featureInfoAndDataHandler = df.Value.SelectMany(f => f.FeatureInfos)
                                .SingleOrDefault(x => x.FeatureSettings.FeatureId.Equals(featureSettings.FeatureId)
                                    && x.FeatureSettings.FeatureIdExtension.Equals(featureSettings.FeatureIdExtension));

                            if (featureInfoAndDataHandler == null)
                            {
                                // No handler matched the file entry directly, so the entry may
                                // belong to a sub view model of a master feature; each such hit is
                                // counted per device and master feature id so validation can wait
                                // until all parts are filled.
                                featureInfoAndDataHandler = FindFeatureInfoAndDataHandler(df.Value, featureFromFile);

                                if (featureInfoAndDataHandler != null)
                                {
                                    var usageKey = Tuple.Create(df.Key, featureInfoAndDataHandler.Feature.FeatureId);
                                    if (featureUsage.ContainsKey(usageKey))
                                    {
                                        featureUsage[usageKey]++;
                                    }
                                    else
                                    {
                                        featureUsage.Add(usageKey, 1);
                                    }
                                }
                            }

                            if (featureInfoAndDataHandler == null)
                            {
                                continue;
                            }

                            // Each file entry is recorded once in the debug summary, even when it
                            // matches on several devices. The record pairs the file's id,
                            // extension and version with those of the matched handler.
                            if (!infoAdded)
                            {
                                infoFromFile.Add(string.Format(Strings.FeatureInfoIdv, featureFromFile.FeatureId, featureFromFile.FeatureIdExtension, featureFromFile.FeatureVersion) +
                                string.Format(Strings.FileFeatureId, featureInfoAndDataHandler.FeatureSettings.FeatureId, featureInfoAndDataHandler.FeatureSettings.FeatureIdExtension, featureInfoAndDataHandler.FeatureSettings.FeatureVersion));
                                infoAdded = true;
                            }

                            // The entry's data goes to the matched handler with true as the second
                            // argument; a false result ends the run with ReadingFromFileFailed,
                            // naming the feature.
                            if (!featureInfoAndDataHandler.DataHandlerFacade.SetFeatureData(featureFromFile, true))
                            {
                                InvokeLoggableEvent(string.Format(ComponentStrings.ResourceManager
                                    .GetString(@"ComponentStringsCouldNotSetDataForFeature",
                                        System.Globalization.CultureInfo.CreateSpecificCulture(@"en")),
                                        featureInfoAndDataHandler.Feature.ShortName), LoggableEventArgs.Levels.Information);

                                DoneWithError(ExitCode.ReadingFromFileFailed,
                                    string.Format(Languages.Languages.PrefixWithErrorNumber(ComponentStrings.FeaturesHandler_Activity_ConvertFeatureDataActivityContainsInvalidData), featureInfoAndDataHandler.Feature.ShortName),
                                    ConvertFeatureDataActivityStep.Error);

                                return;
                            }

                            // A master feature is validated only once the count of routed entries
                            // equals the number of its sub view models. For example, a master with
                            // 3 sub view models is validated after the third matching file entry,
                            // when its data is complete. Direct matches never add to the count, so
                            // they are not validated here.
                            if ((featureUsage.ContainsKey(Tuple.Create(df.Key, featureInfoAndDataHandler.Feature.FeatureId))) && (featureUsage[Tuple.Create(df.Key, featureInfoAndDataHandler.Feature.FeatureId)] == ((MasterViewModel)featureInfoAndDataHandler.ViewModel).ViewModels.Count))
                            {
                                featureInfoAndDataHandler.ViewModel.Validate();

                                if (!featureInfoAndDataHandler.ViewModel.IsValid)
                                {
                                    InvokeLoggableEvent(string.Format(ComponentStrings.ResourceManager.GetString(@"ComponentStringsCouldNotSetDataForFeature",
                                        System.Globalization.CultureInfo.CreateSpecificCulture(@"en")),
                                        featureInfoAndDataHandler.Feature.ShortName), LoggableEventArgs.Levels.Information);

                                    DoneWithError(ExitCode.ReadingFromFileFailed,
                                        string.Format(Languages.Languages.PrefixWithErrorNumber(ComponentStrings
                                            .FeaturesHandler_Activity_ConvertFeatureDataActivityContainsInvalidData),
                                        featureInfoAndDataHandler.Feature.ShortName), ConvertFeatureDataActivityStep.Error);

                                    return;
                                }
                            }
                        }
                    }

                    // The debug summary names the read device and the write device, then lists the
                    // matched file entries joined by commas.
                    InvokeLoggableEvent($"{string.Format(Strings.FileDataForDev, _activityContent.ReadDevice.ToString())}{string.Format(Strings.WriteDevice, _activityContent.WriteDevice.ToString())}{string.Format(Strings.InformationFileContent, string.Join(", ", infoFromFile.ToArray()))}",
                        LoggableEventArgs.Levels.Debug, LoggableEventArgs.Type.Loggable);

                    // Reached only after every file entry was applied and every completed master
                    // validated.
                    InvokeDone(new SuccessPurpose());
                }
                else
                {
                    // Features being null ends the run by throwing, not through DoneWithError, so
                    // no exit code or step is set.
                    throw new NullReferenceException();
                }
            }
            else
            {
                throw new NullReferenceException();
            }
        }

        /// <summary>
        /// Finds the given feature in the list of feature handlers.
        /// </summary>
        /// <param name="featureHandlers">The feature handlers to search in.</param>
        /// <param name="data">The feature to search for.</param>
        /// <returns>The feature.</returns>
        private IFeatureInfo FindFeatureInfoAndDataHandler(LinkedList<IMasterFeatureHandler> featureHandlers, FeatureData data)
        {
            // Searches each handler's feature infos that have a MasterViewModel and returns the
            // first one with a sub view model whose id and extension match the entry. The version
            // is not compared. Returns null when nothing matches, and the caller then skips that
            // device for the entry.
            foreach (var df in featureHandlers)
            {
                foreach (var fi in df.FeatureInfos)
                {
                    if (!(fi.ViewModel is MasterViewModel master))
                    {
                        continue;
                    }

                    foreach (var viewModel in master.ViewModels)
                    {
                        if (viewModel.FeatureId != data.FeatureId)
                        {
                            continue;
                        }

                        if (viewModel.FeatureIdExtension != data.FeatureIdExtension)
                        {
                            continue;
                        }

                        return fi;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Checks that the environment is valid to write data onto the device.
        /// </summary>
        /// <returns>True if the validation was successful, otherwise false.</returns>
        private bool GuardDeviceCapabilities()
        {
            // Only the first device's handlers are checked, since every device's handlers were
            // built from the same settings and read device. With no devices, UnmappedFeatures is
            // not reassigned and keeps whatever value it already had.
            if (_activityContent.DeviceFeatures.Any())
            {
                _activityContent.UnmappedFeatures = _activityContent.DeviceFeatures.First().Value.SelectMany(GetFeatureInfos)
                    .Where(IsUnmappedFeature).ToList();
            }

            // True means nothing selected is missing on the write device; the caller turns false
            // into a FeatureMismatch exit.
            return _activityContent.UnmappedFeatures.Any() == false;
        }

        /// <summary>
        /// Determines whether the feature is selected but cannot be written onto the write device.
        /// </summary>
        /// <param name="featureFromFile">The feature description from the datafile.</param>
        /// <returns>True if the feature is not supported by the write device, otherwise false.</returns>
        private bool IsUnmappedFeature(IFeatureInfo featureFromFile)
        {
            // Some features are saved in the savefile but not known to the device.
            if (featureFromFile.IsSoftwareOnlyFeature)
            {
                // Software-only features are never written to the device, so they can't be
                // unmapped.
                return false;
            }

            // Only some features are selected.
            if (!featureFromFile.Selected)
            {
                // Features that are not selected are not written, so they can't be unmapped
                // either.
                return false;
            }

            return IsSupportedByWriteDevice(featureFromFile) == false;
        }

        /// <summary>
        /// Gets the feature infos of a feature handler.
        /// </summary>
        /// <param name="df">The feature handler.</param>
        /// <returns>The feature infos.</returns>
        private IEnumerable<IFeatureInfo> GetFeatureInfos(IMasterFeatureHandler df)
        {
            // Used as the SelectMany selector in GuardDeviceCapabilities to flatten each handler
            // into its feature infos.
            return df.FeatureInfos;
        }

        /// <summary>
        /// Determines whether the write device supports the feature or all of its view models.
        /// </summary>
        /// <param name="featureFromFile">The feature description from the datafile.</param>
        /// <returns>True if the write device supports the feature, otherwise false.</returns>
        private bool IsSupportedByWriteDevice(IFeatureInfo featureFromFile)
        {
            // A direct match needs an equal id and extension on the write device; the version is
            // ignored here.
            if (_activityContent.WriteDevice.Features.Any(f => f.FeatureId == featureFromFile.FeatureSettings.FeatureId && f.FeatureIdExtension == featureFromFile.FeatureSettings.FeatureIdExtension))
            {
                return true;
            }

            // Without a direct match, only a master feature can still be supported, through its
            // sub features.
            if (!(featureFromFile.ViewModel is MasterViewModel master))
            {
                return false;
            }

            // Every sub view model must exist on the write device with equal id, version and
            // extension, so one missing or differently versioned sub feature makes the whole
            // master unsupported. A master with no sub view models passes.
            foreach (var viewModel in master.ViewModels)
            {
                if (!_activityContent.WriteDevice.Features.Any(f => f.FeatureId == viewModel.FeatureId
                    && f.FeatureVersion == viewModel.FeatureVersion
                    && f.FeatureIdExtension == viewModel.FeatureIdExtension))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Does this exit with error.
        /// </summary>
        /// <param name="exitCode">The exit code.</param>
        /// <param name="message">The message.</param>
        /// <param name="step">The step.</param>
        private void DoneWithError(ExitCode exitCode, string message,
            ConvertFeatureDataActivityStep step)
        {
            // The exit code, step and message are set before any waiting, so the user interface
            // can show them while the activity waits for input.
            _activityContent.LastExitCode = exitCode;

            _activityContent.StepAndGuiMessage = new Tuple<string, string>(Enum.GetName(typeof(ConvertFeatureDataActivityStep), step), message);

            // In interactive mode the user's choice decides the outcome: Cancel finishes with a
            // cancel purpose, and any other action finishes with retry. Termination during the
            // wait overrides the choice.
            if (WaitForUserInput)
            {
                WaitForUserToCompleteInteraction();

                if (!Terminating)
                {
                    if (_activityContent.UserAction == UserAction.Cancel)
                    {
                        InvokeDone(new CancelPurpose());
                    }
                    else
                    {
                        InvokeDone(new RetryPurpose());
                    }
                }
                else
                {
                    InvokeDone(new TerminatedPurpose());
                }
            }
            else
            {
                // Without user input, every error ends as a failure unless the activity is
                // terminating.
                if (!Terminating)
                {
                    InvokeDone(new FailurePurpose());
                }
                else
                {
                    InvokeDone(new TerminatedPurpose());
                }
            }
        }
    }
}
