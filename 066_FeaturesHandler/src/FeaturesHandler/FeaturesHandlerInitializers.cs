/*
 * Sets up each feature of a device by preparing its view model and attaching a communication
 * script plus read and write network nodes to its script data handler.
 * InitViewModelsAndDataHandlers first marks which optional features the device properties support,
 * then walks the feature list, expanding master view models into their nested script handlers, and
 * hands each one to InitViewModelAndDataHandler. That method applies per-feature defaults, picks a
 * script through SetDefaultRolloverValues or through SetDefaultScript and InitPlugin, and finally
 * assigns the nodes. InitPlugin maps known feature ids to fixed ScriptFactory creators and
 * otherwise falls back to a plugin lookup; a null result leaves any existing script in place.
 */
using DatabaseHandler.CalmeVio;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using FeaturesHandler.Export.Feature;
using FeaturesHandler.ViewModel;
using System.Collections.Generic;
using System.Linq;
using Utility;
using NetworkLayout;
using FeatureGenerics.Scripts;
using CommLayer;

namespace FeaturesHandler
{
    /// <summary>
    /// This class containes all common logic to create and initialize
    /// feature view models and matching feature data handlers for all
    /// features.
    /// </summary>
    public class FeaturesHandlerInitializers : IFeaturesHandlerInitializers
    {
        /// <summary>
        /// Creates and initializes the feature data handler object for the specified feature.
        /// </summary>
        /// <param name="deviceToInit">The device whose network node the features should be written and read to and from.</param>
        /// <param name="featureInfo">The feature information used for the data handler.</param>
        /// <param name="script">The script id used for the data handler.</param>
        public void InitDataHandlerScript(IDevice deviceToInit, IFeatureInfo featureInfo, string script)
        {
            // The script id is passed in by the caller here, unlike the bulk path, which asks the
            // device for it through GetFeatureScriptId.
            FeatureScript sessionScript = InitPlugin(featureInfo.Feature.FeatureId, script, CommunicationManager.Instance);

            // A null script means no factory branch matched and no plugin was found, so the
            // handler keeps whatever Script it already had instead of being cleared.
            if (sessionScript != null)
            {
                featureInfo.ScriptHandler.Script = sessionScript;
            }
            
            // Both nodes are set to the device node whether or not a script was found.
            featureInfo.ScriptHandler.ReadNode = deviceToInit.Node;
            featureInfo.ScriptHandler.WriteNode = deviceToInit.Node;
        }

        /// <summary>
        /// Initializes the view models and data handlers for all features.
        /// </summary>
        public void InitViewModelsAndDataHandlers(IDevice deviceToInit, List<IFeatureInfo> featuresInfos, ICloudDatabaseHandler cloudDbHandler = null)
        {
            // Convenience overload that reads from and writes to the device's own node.
            InitViewModelsAndDataHandlers(deviceToInit, featuresInfos, deviceToInit.Node, deviceToInit.Node, cloudDbHandler);
        }

        /// <summary>
        /// Initializes the view models and data handlers for all features.
        /// </summary>
        public void InitViewModelsAndDataHandlers(IDevice deviceToInit, List<IFeatureInfo> featuresInfos, NetworkNode readNode, NetworkNode writeNode, ICloudDatabaseHandler cloudDbHandler = null)
        {
            // This need to be initialized first in order to fetch user right
            SetSupportFlagsForAmpDimMinDimAndLineswitchFeature(deviceToInit);

            // Each feature info is handled either as a master, which fans out to several handlers,
            // or as a single feature with one handler.
            foreach (IFeatureInfo featureInfo in featuresInfos)
            {
                // A master view model groups several script handlers, each with its own Model, so
                // the feature id and extension come from each handler's model rather than from the
                // feature settings.
                if (featureInfo.ViewModel is MasterViewModel)
                {
                    foreach (IScriptDataHandler scriptHandler in featureInfo.DataHandlerFacade.ScriptHandlers)
                    {
                        FeatureViewModel viewModel = scriptHandler.Model;
                        string featureId = viewModel.FeatureId;
                        int? featureIdExtension = viewModel.FeatureIdExtension;
                        IScriptDataHandler dataHandler = scriptHandler;

                        InitViewModelAndDataHandler(deviceToInit, readNode, writeNode, 
                            cloudDbHandler, featureId, featureIdExtension, viewModel, dataHandler);
                    }
                }
                else
                {
                    // Single features take their id from FeatureSettings and use the info's own
                    // ScriptHandler and ViewModel.
                    string featureId = featureInfo.FeatureSettings.FeatureId;
                    int? featureIdExtension = featureInfo.FeatureSettings.FeatureIdExtension;
                    FeatureViewModel viewModel = featureInfo.ViewModel;
                    IScriptDataHandler dataHandler = featureInfo.ScriptHandler;

                    InitViewModelAndDataHandler(deviceToInit, readNode, writeNode, cloudDbHandler, featureId, featureIdExtension, viewModel, dataHandler);
                }
            }

            // Runs once, after every feature in the list has been initialized, so the correction
            // sees all view models in their initialized state.
            FeatureViewModelCorrection.ApplyCorrection(featuresInfos);
        }

        // This is needed to be done first because for AmpDim, MinDim and LineSwitch, because the View and ViewModel depend on current user rights
        // This is because when user is read-only, then these features need to be reset for user to pickup correct state 
        private static void SetSupportFlagsForAmpDimMinDimAndLineswitchFeature(IDevice device)
        {
            // The as cast yields null when the device properties don't implement the interface,
            // and then all three flags are skipped.
            IPropertiesInterfaceSelection interfaceSelection = device.DeviceProperties as IPropertiesInterfaceSelection;

            if (interfaceSelection != null)
            {
                // Flags are only ever set to true here; a device lacking the feature leaves the
                // flag at whatever value it already held.
                if (device.Features.Any(f => f.FeatureId == FeatureSet.AmpDimLed.FeatureId))
                {
                    interfaceSelection.SupportsAmpDim = true;
                }

                if (device.Features.Any(f => f.FeatureId == FeatureSet.MinDimLevelOneToTenVolt.FeatureId))
                {
                    interfaceSelection.SupportsMinDimLevel = true;
                }

                if (device.Features.Any(f => f.FeatureId == FeatureSet.LineSwitch.FeatureId))
                {
                    interfaceSelection.SupportsLineSwitch = true;
                }
            }
        }

        private void InitViewModelAndDataHandler(IDevice deviceToInit, NetworkNode readNode, NetworkNode writeNode, ICloudDatabaseHandler cloudDbHandler, string featureId, int? featureIdExtension, FeatureViewModel viewModel, IScriptDataHandler scriptHandler)
        {
            // For a feature the device does not report, only CalmeVio and CodedLightRandomize get
            // any setup, and the early return also skips the read and write node assignment at the
            // end of the method.
            if (deviceToInit.HasFeature(featureId, featureIdExtension) == false)
            {
                if (featureId == FeatureSet.CalmeVio.FeatureId)
                {
                    FactoryLinkUpdater.ApplyFactoryLinkDefaults(deviceToInit, viewModel, cloudDbHandler);
                }

                if (featureId == FeatureSet.CodedLightRandomize.FeatureId)
                {
                    IFeaturePlugin plugin = PluginLoader.FindPlugin(featureId);

                    // Feature version 1 maps to a fixed script version constant; any other version
                    // yields string.Empty.
                    string featureScriptVersion = GetFeatureScriptVersion(viewModel.FeatureVersion);
                    // Only WriteNode is assigned on this path; ReadNode is left unchanged.
                    scriptHandler.Script = plugin != null ? plugin.GetScript(featureScriptVersion, CommunicationManager.Instance) : null;
                    scriptHandler.WriteNode = writeNode;
                }

                return;
            }

            // These five ActiLume ids need the full-functionality view model; the cast throws
            // InvalidCastException if the view model is of another type.
            if (featureId == FeatureSet.ActiLumeGeneral.FeatureId ||
                featureId == FeatureSet.ActiLumeMode.FeatureId ||
                featureId == FeatureSet.ActiLumeScene.FeatureId ||
                featureId == FeatureSet.ActiLumeWiredMode.FeatureId ||
                featureId == FeatureSet.ActiLumeWiredScene.FeatureId)
            {
                SetDefaultRolloverValues(deviceToInit, featureId, featureIdExtension, scriptHandler, (FeatureViewModelWithFullFunctionality)viewModel, readNode);
            }
            else
            {
                // Each of these feature ids gets dedicated defaults from the read node or from the
                // device properties, with no plugin lookup for the view model.
                if (featureId == FeatureSet.ActiLumeWiredGeneral.FeatureId)
                {
                    ActiLumeWiredGeneralNodeUpdater.ApplyWiredGeneralDefaults(viewModel, readNode);
                }
                else if (featureId == FeatureSet.ActiLumeWirelessGeneral.FeatureId)
                {
                    GeneralDeviceBinder.ApplyDeviceDefaults(viewModel, readNode);
                }
                else if (featureId == FeatureSet.ActiLumeWirelessMode.FeatureId)
                {
                    ModeDeviceBinder.ApplyModeDeviceDefaults(viewModel, readNode);
                }
                else if (featureId == FeatureSet.MtpOutdoor.FeatureId)
                {
                    ViewModelPropertyMapper.MapDeviceProperties(deviceToInit.DeviceProperties, viewModel);
                }
                else if (featureId == FeatureSet.NtcOnLedSet.FeatureId)
                {
                    NtcOnLedSetPropertyMapper.ApplyDeviceProperties(deviceToInit.DeviceProperties, viewModel);
                }
                else
                {
                    // Plugins
                    IFeaturePlugin plugin = PluginLoader.FindPlugin(featureId);

                    if (plugin != null)
                    {
                        plugin.InitializeViewModel(deviceToInit.DeviceProperties, viewModel, readNode);
                    }
                }

                // This need to be executed after the above code
                SetDefaultScript(deviceToInit, featureId, featureIdExtension, scriptHandler);
            }

            // Every feature present on the device reaches this point, whichever branch chose its
            // script.
            scriptHandler.ReadNode = readNode;
            scriptHandler.WriteNode = writeNode;
        }

        private void SetDefaultScript(IDevice device, string featureId, int? featureIdExtension, IScriptDataHandler dataHandler)
        {
            // The script id depends on both the feature id and its extension, so extended variants
            // of one feature can get different scripts.
            string scriptId = device.GetFeatureScriptId(featureId, featureIdExtension);

            FeatureScript sessionScript = InitPlugin(featureId, scriptId, CommunicationManager.Instance);

            if (sessionScript != null)
            {
                dataHandler.Script = sessionScript;
            }
        }

        private void SetDefaultRolloverValues(IDevice device, string featureId, int? featureIdExtension, 
            IScriptDataHandler dataHandler, FeatureViewModelWithFullFunctionality viewModel, NetworkNode readNode)
        {
            // In each branch the node defaults are applied before viewModel.FullFunctionality is
            // read and passed to the script factory.
            string scriptId = device.GetFeatureScriptId(featureId, featureIdExtension);

            // We're using instance of FeatureScript here to set the default values correct.
            FeatureScript sessionScript = null;

            if (featureId == FeatureSet.ActiLumeGeneral.FeatureId)
            {
                ActiLumeGeneralNodeUpdater.ApplyGeneralDefaults(viewModel, readNode);
                sessionScript = ScriptFactory.CreateFunctionalScript(scriptId, CommunicationManager.Instance, viewModel.FullFunctionality);
            }
            
            if (featureId == FeatureSet.ActiLumeMode.FeatureId)
            {
                ActiLumeModeNodeUpdater.ApplyModeDefaults(viewModel, readNode);
                sessionScript = ScriptFactory.CreateFunctionalScriptB(scriptId, CommunicationManager.Instance, viewModel.FullFunctionality);
            }

            if (featureId == FeatureSet.ActiLumeScene.FeatureId)
            {
                ActiLumeSceneNodeUpdater.ApplySceneDefaults(viewModel, readNode);
                sessionScript = ScriptFactory.CreateFunctionalScriptC(scriptId, CommunicationManager.Instance, viewModel.FullFunctionality);
            }

            if (featureId == FeatureSet.ActiLumeWiredMode.FeatureId)
            {
                ActiLumeWiredModeNodeUpdater.ApplyWiredModeDefaults(viewModel, readNode);
                sessionScript = ScriptFactory.CreateFunctionalScriptD(scriptId, CommunicationManager.Instance, viewModel.FullFunctionality);
            }

            if (featureId == FeatureSet.ActiLumeWiredScene.FeatureId)
            {
                ActiLumeWiredSceneNodeUpdater.ApplyWiredSceneDefaults(viewModel, readNode);
                sessionScript = ScriptFactory.CreateFunctionalScriptE(scriptId, CommunicationManager.Instance, viewModel.FullFunctionality);
            }

            // If none of the branches matched, sessionScript stays null and the handler keeps its
            // current script.
            if (sessionScript != null)
            {
                dataHandler.Script = sessionScript;
            }
        }

        private FeatureScript InitPlugin(string featureId, string scriptId, ICommunicationManager commManager)
        {
            // These feature ids get their script from a dedicated ScriptFactory method and never
            // reach the plugin lookup.
            if (featureId == FeatureSet.ActiLumeWirelessGeneral.FeatureId)
            {
                return ScriptFactory.CreateScript(scriptId, commManager);
            }

            if (featureId == FeatureSet.ActiLumeWirelessMode.FeatureId)
            {
                return ScriptFactory.CreateScriptB(scriptId, commManager);
            }

            if (featureId == FeatureSet.ActiLumeWiredGeneral.FeatureId)
            {
                return ScriptFactory.CreateScriptC(scriptId, commManager);
            }

            if (featureId == FeatureSet.CalmeVio.FeatureId)
            {
                return ScriptFactory.CreateScriptE(scriptId, commManager);
            }

            if (featureId == FeatureSet.MtpOutdoor.FeatureId)
            {
                return ScriptFactory.CreateScriptF(scriptId, commManager);
            }

            if (featureId == FeatureSet.MtpLite.FeatureId)
            {
                return ScriptFactory.CreateScriptG(scriptId, commManager);
            }

            // NtcOnLedSet has no creator of its own; swapping the local id makes the MtpIndoor
            // plugin supply its script, while scriptId stays as given.
            if (featureId == FeatureSet.NtcOnLedSet.FeatureId)
            {
                featureId = FeatureSet.MtpIndoor.FeatureId;
            }

            IFeaturePlugin plugin = PluginLoader.FindPlugin(featureId);

            if (plugin != null)
            {
                return plugin.GetScript(scriptId, commManager);
            }

            // Callers treat null as "keep the existing script" rather than clearing it.
            return null;
        }

        private string GetFeatureScriptVersion(int featureVersion)
        {
            // Only version 1 has a known script version string.
            if (featureVersion == 1)
            {
                return ID.SCRIPT_COMMAND_CLRAN_SET_PARAMETERS_VERSION_1;
            }

            return string.Empty;
        }
    }
}
