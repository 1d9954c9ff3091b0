/*
 * Builds diagnostics and energy meter handlers for the device that the device layer has selected.
 * It returns null when no device is selected or when the device offers nothing that applies. For
 * diagnostics it follows a fixed priority: legacy diagnostics when the device carries diagnostics
 * file content, then the Diagnostics.Led feature, then the LED subset features, and only when
 * there are none of those, the motor controller and emergency features. Each path builds a view
 * model and a feature data handler wrapped in a ScriptDataHandler, attaches a script when one is
 * available and points the handler at the device node. The result goes as FeatureInfo into a new
 * MasterFeatureHandlerBase, which the public Get methods return directly or inside a diagnostics
 * or energy meter wrapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using FeaturesHandler.DataHandler.Diagnostics;
using FeaturesHandler.DataHandler.EnergyMeter;
using FeaturesHandler.MasterFeatureHandler;
using FeaturesHandler.ViewModel;
using Utility;
using FeatureDiagnostics;
using Utility.Types;

namespace FeaturesHandler
{
    /// <summary>
    /// Holds no state between calls: each call reads the selected device again and creates a new
    /// LicenseManager as the privileges object, so calls share no handler or privileges instance.
    /// </summary>
    public static class TabbedFeatureFactory
    {
        /// <summary>
        /// Determines which diagnostics master feature handler should be created, and then return it.
        /// </summary>
        /// <param name="deviceLayer"></param>
        /// <param name="communicationLayer"></param>
        /// <param name="profile"></param>
        /// <param name="cancellationToken"></param>
        public static IDiagnosticsDataHandler GetDiagnosticsDataHandler(
            IDeviceLayer deviceLayer,
            ICommunicationLayer communicationLayer
            , ApplicationProfile profile
            , CancellationToken cancellationToken = null)
        {
            // Read once into a local so that every check and builder below sees the same device
            // object.
            IDevice selectedDevice = deviceLayer.SelectedDevice;

            if (selectedDevice == null)
                return null;


            // This single LicenseManager serves as the privileges for every data handler and
            // FeatureInfo built in this call.
            DevicePrivileges privileges = new LicenseManager();

            // The order of the branches sets the priority: a device with non-empty diagnostics
            // file content takes the legacy path even if it also lists Diagnostics.Led or subset
            // features.
            if (HasLegacyDiagnostics(selectedDevice))
            {
                MasterFeatureHandlerBase returnFeatureHandler = CreateDiagnosticsMasterFeatureHandler(deviceLayer, communicationLayer, profile, cancellationToken, privileges, selectedDevice);
                return new DiagnosticsMasterFeatureHandlerWrapper(returnFeatureHandler);
            }
            else if (HasLedDiagnostics(selectedDevice))
            {

                // On this LED path the FeatureInfo is tagged with FeatureSet.DiagnosticsLed.
                // GetDiagnosticsMasterFeatureHandler passes FeatureSet.Diagnostics for the same
                // case.
                return new DiagnosticsMasterFeatureHandlerWrapper( CreateDiagnosticsMasterFeatureHandler(profile, cancellationToken, selectedDevice, privileges, FeatureSet.DiagnosticsLed));
            }
            else
            {
                // Falls back to the subset or other diagnostics features. That builder returns
                // null when the device has none of them, and the check below then returns null
                // instead of a wrapper around nothing.
                IMasterFeatureHandler masterFeatureHandler = CreateDiagnosticsMasterFeatureHandler(profile, cancellationToken, selectedDevice, privileges);
                if (masterFeatureHandler != null)
                    return new DiagnosticsMasterFeatureHandlerWrapper(masterFeatureHandler);
                else
                    return null;
            }
        }


        /// <summary>
        /// Determines which diagnostics master feature handler should be created, and then return it.
        /// </summary>
        /// <param name="deviceLayer"></param>
        /// <param name="communicationLayer"></param>
        /// <param name="profile"></param>
        /// <param name="cancellationToken"></param>
        public static IMasterFeatureHandler GetDiagnosticsMasterFeatureHandler(
            IDeviceLayer deviceLayer
            , ICommunicationLayer communicationLayer
            , ApplicationProfile profile
            , CancellationToken cancellationToken = null)
        {
            IDevice selectedDevice = deviceLayer.SelectedDevice;

            if (selectedDevice == null)
                return null;

            DevicePrivileges privileges = new LicenseManager();

            // Uses the same selection order as GetDiagnosticsDataHandler but returns the master
            // handler without a wrapper.
            if (HasLegacyDiagnostics(selectedDevice))
                return CreateDiagnosticsMasterFeatureHandler(deviceLayer, communicationLayer, profile, cancellationToken, privileges, selectedDevice);
            else if (HasLedDiagnostics(selectedDevice))
                return CreateDiagnosticsMasterFeatureHandler(profile, cancellationToken, selectedDevice, privileges, FeatureSet.Diagnostics);

            // Unlike GetDiagnosticsDataHandler, this passes a null result straight to the caller
            // when the device has no subset or other diagnostics features.
            return CreateDiagnosticsMasterFeatureHandler(profile, cancellationToken, selectedDevice, privileges);
        }

        public static IEnergyMeterDataHandler GetEnergyMeterDataHandler(IDeviceLayer deviceLayer, ICommunicationLayer communicationLayer, ApplicationProfile profile)
        {
            IDevice selectedDevice = deviceLayer.SelectedDevice;
            // All is true for an empty feature list, so a device with no features also yields
            // null. This guard is what keeps the First call below from throwing.
            if(selectedDevice == null || selectedDevice.Features.All(x => x.FeatureId != FeatureSet.EnergyMeter.FeatureId))
                return null;

            // The version and the script id both come from the device's own EnergyMeter entry, so
            // the view model, the data handler and the FeatureInfo all carry the version the
            // device reports.
            int featureVersion = selectedDevice.Features.First(x => x.FeatureId == FeatureSet.EnergyMeter.FeatureId).FeatureVersion;
            string featureScriptId = selectedDevice.GetFeatureScriptId(FeatureSet.EnergyMeter.FeatureId);
            
            DevicePrivileges privileges = new LicenseManager();
            EnergyMeterViewModel viewModel = new EnergyMeterViewModel(FeatureSet.EnergyMeter.FeatureId, FeatureSet.EnergyMeter.ShortName, featureVersion);
            // Device properties are copied onto the view model before the data handler is built
            // from it.
            EnergyMeterPropertyApplier.ApplyPropertiesToModel(selectedDevice.DeviceProperties, viewModel);
            EnergyMeterFeature dataHandler = new EnergyMeterFeature(viewModel, featureVersion);
            // The data handler is wrapped here but still configured below; the wrapper, not the
            // bare handler, is what goes into the FeatureInfo.
            IScriptDataHandler scriptDataHandler = new ScriptDataHandler(dataHandler, privileges, profile, false);
            
            // CreateScriptD may return null. In that case no script is assigned and the data
            // handler keeps whatever Script it had from construction.
            IFeatureScript script = ScriptFactory.CreateScriptD(featureScriptId, CommunicationManager.Instance);
            if(script != null)
                dataHandler.Script = script;
            // Reads and writes both target the selected device's node.
            dataHandler.ReadNode = selectedDevice.Node;
            dataHandler.WriteNode = selectedDevice.Node;

            MasterFeatureHandlerBase masterFeatureHandler = new MasterFeatureHandlerBase();
            // This master holds a single FeatureInfo for EnergyMeter, with null passed as the
            // second constructor argument.
            masterFeatureHandler.AddFeatureInfo(new FeatureInfo(scriptDataHandler, null, FeatureSet.EnergyMeter, viewModel, featureVersion, privileges));

            // The energy meter wrapper also receives the device layer, which the diagnostics
            // wrapper does not.
            return new EnergyMeterMasterFeatureHandlerWrapper(masterFeatureHandler, deviceLayer);
        }

        /// <summary>
        /// Whether or not the device has a Diagnostics.Led feature master.
        /// </summary>
        public static bool HasLedDiagnostics(IDevice device)
        {
            // Checks only for the Diagnostics.Led feature id, so a device that lists just subset
            // features returns false here.
            return device.HasFeature(FeatureSet.DiagnosticsLed.FeatureId);
        }


        /// <summary>
        /// Returns the Diagnostics.Led.Subset master features for the device.
        /// </summary>
        /// <param name="device"></param>
        public static List<IFeatureSettings> GetLedDiagnosticsSubsets(IDevice device)
        {
            // The four subset ids act only as a filter. The result keeps the order and any repeats
            // of the device's Features list, so a device that lists Subset3 and then Subset1
            // yields those two in that order.
            List<string> allSubsetFeatures = new List<string> { 
                FeatureSet.DiagnosticsLedSubset1.FeatureId,
                FeatureSet.DiagnosticsLedSubset2.FeatureId,
                FeatureSet.DiagnosticsLedSubset3.FeatureId,
                FeatureSet.DiagnosticsLedSubset4.FeatureId
            };

            return device.Features.Where(f => allSubsetFeatures.Contains(f.FeatureId)).ToList();
        }

        /// <summary>
        /// Returns the additional diagnostics features for the device. ie Motor Controller and/or Emergency.
        /// </summary>
        /// <param name="device"></param>
        public static List<IFeatureSettings> GetOtherDiagnostics(IDevice device)
        {
            // Only these two ids count, and the result is empty when the device has neither.
            List<string> allAvailableFeatures = new List<string> {
                FeatureSet.DiagnosticsMotorController.FeatureId,
                FeatureSet.DiagnosticsEmergency.FeatureId
            };

            return device.Features.Where(f => allAvailableFeatures.Contains(f.FeatureId)).ToList();
        }

        /// <summary>
        /// Whether or not the device has legacy diagnostics support.
        /// </summary>
        /// <param name="device"></param>
        public static bool HasLegacyDiagnostics(IDevice device)
        {
            // Legacy support is signalled solely by the diagnostics file content; null and the
            // empty string both count as absent.
            return !string.IsNullOrEmpty(device.DiagnosticsFileContent);
        }

        /// <summary>
        /// Creates the diagnostics master features that exist for Subset1,2,3 and 4.
        /// </summary>
        /// <param name="ledDiagnosticsFeatures"></param>
        /// <param name="device"></param>
        /// <param name="profile"></param>
        /// <param name="privileges"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        static IEnumerable<IFeatureInfo> CreateLedDiagnosticFeatureHandler(
            IEnumerable<IFeatureSettings> ledDiagnosticsFeatures, 
            IDevice device, 
            ApplicationProfile profile,
            DevicePrivileges privileges,
            CancellationToken cancellationToken)
        {
            // Builds one FeatureInfo per input feature; an empty input gives an empty list, which
            // the caller treats as nothing to build.
            List<IFeatureInfo> features = new List<IFeatureInfo>();

            foreach (var f in ledDiagnosticsFeatures)
            {
                string featureId = f.FeatureId;
                int featureVersion = f.FeatureVersion;
                // Each subset looks up its own script id, and takes its own version from its
                // settings entry.
                string diagnosticsLedSubsetScriptId = device.GetFeatureScriptId(featureId);
                
                DiagnosticsViewModel viewModel = new DiagnosticsViewModel(featureId, FeatureSet.GetShortNameByFeatureId(featureId), featureVersion);
                IScriptDataHandler scriptDataHandler = CreateLedDiagnosticsScriptDataHandler(device, profile, privileges, cancellationToken, viewModel, diagnosticsLedSubsetScriptId);

                // Every subset entry is tagged FeatureSet.Diagnostics whatever its own id is; the
                // subset id is carried by the view model instead.
                features.Add(new FeatureInfo(scriptDataHandler, null, FeatureSet.Diagnostics, viewModel, featureVersion, privileges));
            }


            return features;
        }

        /// <summary>
        /// Creates the diagnostics master features that exist for the other diagnostics features.
        /// </summary>
        /// <param name="otherDiagnosticsFeatures"></param>
        /// <param name="device"></param>
        /// <param name="profile"></param>
        /// <param name="privileges"></param>
        /// <param name="cancellationToken"></param>
        /// <returns></returns>
        static IEnumerable<IFeatureInfo> CreateOtherDiagnosticsFeatureHandler(
            IEnumerable<IFeatureSettings> otherDiagnosticsFeatures,
            IDevice device,
            ApplicationProfile profile,
            DevicePrivileges privileges,
            CancellationToken cancellationToken)
        {
            // Built the same way as the LED subsets, using the same script data handler builder;
            // only the input list differs.
            List<IFeatureInfo> features = new List<IFeatureInfo>();

            foreach (var f in otherDiagnosticsFeatures)
            {
                int featureVersion = f.FeatureVersion;
                string featureId = f.FeatureId;
                string diagnosticsLedSubsetScriptId = device.GetFeatureScriptId(featureId);

                DiagnosticsViewModel viewModel = new DiagnosticsViewModel(featureId, FeatureSet.GetShortNameByFeatureId(featureId), featureVersion);
                IScriptDataHandler scriptDataHandler = CreateLedDiagnosticsScriptDataHandler(device, profile, privileges, cancellationToken, viewModel, diagnosticsLedSubsetScriptId);

                features.Add(new FeatureInfo(scriptDataHandler, null, FeatureSet.Diagnostics, viewModel, featureVersion, privileges));
            }


            return features;
        }

        /// <summary>
        /// Creates the script data handler for the Diagnostics master features.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="profile"></param>
        /// <param name="privileges"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="viewModel"></param>
        /// <param name="diagnosticsLedSubsetScriptId"></param>
        static IScriptDataHandler CreateLedDiagnosticsScriptDataHandler(IDevice device, ApplicationProfile profile, DevicePrivileges privileges, CancellationToken cancellationToken, DiagnosticsViewModel viewModel, string diagnosticsLedSubsetScriptId)
        {
            // The plugin is looked up by the Diagnostics id for every feature passed in, subsets
            // and other diagnostics alike. If it is missing or is not a FeatureDiagnostics, this
            // method returns null.
            IFeaturePlugin plugin = PluginLoader.FindPlugin(FeatureSet.Diagnostics.FeatureId);

            if (plugin is FeatureDiagnostics.FeatureDiagnostics diagnosticsFeature)
            {
                // The as cast yields null when the device properties do not implement
                // IPropertiesDiagnostics, and the ?. operators then leave Beta and Resistance
                // null.
                IPropertiesDiagnostics properties = device.DeviceProperties as IPropertiesDiagnostics;

                // These values are written onto the plugin object before GetDataHandler and
                // GetScript are called. Later calls that receive the same plugin object overwrite
                // what earlier calls set.
                diagnosticsFeature.CancellationToken = cancellationToken;
                diagnosticsFeature.Beta = properties?.NtcBeta;
                diagnosticsFeature.Resistance = properties?.NtcResistance;

                FeatureDataHandlerBase ledDataHandler = diagnosticsFeature.GetDataHandler(viewModel);
                ScriptDataHandler ledScriptDataHandler = new ScriptDataHandler(ledDataHandler, privileges, profile, false);
                // GetScript can return null, in which case the data handler keeps its existing
                // Script.
                FeatureScript diagnosticsScript = diagnosticsFeature.GetScript(diagnosticsLedSubsetScriptId, CommunicationManager.Instance);

                if(diagnosticsScript != null)
                    ledDataHandler.Script = diagnosticsScript;

                // Reads and writes both target the device's node.
                ledDataHandler.ReadNode = device.Node;
                ledDataHandler.WriteNode = device.Node;

                return ledScriptDataHandler;
            }

            return null;
        }

        /// <summary>
        /// Creates the legacy diagnostics master feature.
        /// </summary>
        /// <param name="deviceLayer"></param>
        /// <param name="communicationLayer"></param>
        /// <param name="profile"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="privileges"></param>
        /// <param name="selectedDevice"></param>
        /// <returns></returns>
        static MasterFeatureHandlerBase CreateDiagnosticsMasterFeatureHandler(IDeviceLayer deviceLayer, ICommunicationLayer communicationLayer, ApplicationProfile profile, CancellationToken cancellationToken, DevicePrivileges privileges, IDevice selectedDevice)
        {
            // ResourceReader.GetInt(4) supplies the version here and again for the FeatureInfo
            // below, so both read the same resource entry.
            DiagnosticsViewModel viewModel = new DiagnosticsViewModel(FeatureSet.Diagnostics.FeatureId, FeatureSet.Diagnostics.ShortName, ResourceReader.GetInt(4));
            // Unlike the plugin-based paths, the legacy handler receives the device and
            // communication layers directly. Its script is created here with the cancellation
            // token rather than chosen by script id, so a Script is always assigned on this path.
            DiagnosticsLegacyDataHandler diagnosticsDataHandler = new DiagnosticsLegacyDataHandler(viewModel, deviceLayer, communicationLayer);
            FeatureScript diagnosticsScript = new DiagnosticsLegacyScript(CommunicationManager.Instance, cancellationToken);
            diagnosticsDataHandler.Script = diagnosticsScript;
            ScriptDataHandler diagnosticsScriptDataHandler = new ScriptDataHandler(diagnosticsDataHandler, privileges, profile, false);
            // Only ReadNode is set on this path.
            diagnosticsDataHandler.ReadNode = selectedDevice.Node;
            
            MasterFeatureHandlerBase masterFeatureHandler = new MasterFeatureHandlerBase();
            masterFeatureHandler.AddFeatureInfo(new FeatureInfo(diagnosticsScriptDataHandler, null, FeatureSet.Diagnostics, viewModel, ResourceReader.GetInt(4), privileges));
            return masterFeatureHandler;
        }

        /// <summary>
        /// Creates the requested diagnostics master feature.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="selectedDevice"></param>
        /// <param name="privileges"></param>
        /// <param name="feature"></param>
        static IMasterFeatureHandler CreateDiagnosticsMasterFeatureHandler(ApplicationProfile profile, CancellationToken cancellationToken, IDevice selectedDevice, DevicePrivileges privileges, IFeatures feature)
        {
            // If the Diagnostics plugin is missing or is not a FeatureDiagnostics, this overload
            // returns null.
            IFeaturePlugin plugin = PluginLoader.FindPlugin(FeatureSet.Diagnostics.FeatureId);

            if (plugin is FeatureDiagnostics.FeatureDiagnostics diagnosticsFeature)
            {
                IPropertiesDiagnostics properties = selectedDevice.DeviceProperties as IPropertiesDiagnostics;

                diagnosticsFeature.CancellationToken = cancellationToken;
                diagnosticsFeature.Beta = properties?.NtcBeta;
                diagnosticsFeature.Resistance = properties?.NtcResistance;

                // First throws InvalidOperationException when there is no Diagnostics.Led entry;
                // both callers reach this overload only after HasLedDiagnostics has returned true.
                int featureVersion = selectedDevice.Features.First(x => x.FeatureId == FeatureSet.DiagnosticsLed.FeatureId).FeatureVersion;
                string featureScriptId = selectedDevice.GetFeatureScriptId(FeatureSet.DiagnosticsLed.FeatureId);

                // Here the plugin builds the view model from the Diagnostics.Led version, id and
                // short name.
                FeatureViewModel viewModel = diagnosticsFeature.GetViewModel(featureVersion, FeatureSet.DiagnosticsLed.FeatureId, FeatureSet.DiagnosticsLed.ShortName);
                FeatureDataHandlerBase dataHandler = diagnosticsFeature.GetDataHandler(viewModel);
                ScriptDataHandler scriptDataHandler = new ScriptDataHandler(dataHandler, privileges, profile, false);
                FeatureScript script = diagnosticsFeature.GetScript(featureScriptId, CommunicationManager.Instance);

                if(script != null)
                    dataHandler.Script = script;

                dataHandler.ReadNode = selectedDevice.Node;

                MasterFeatureHandlerBase masterFeatureHandler = new MasterFeatureHandlerBase();
                // The FeatureInfo is tagged with the caller's feature argument, while the view
                // model always describes Diagnostics.Led.
                masterFeatureHandler.AddFeatureInfo(new FeatureInfo(scriptDataHandler, null, feature, viewModel, featureVersion, privileges));
                return masterFeatureHandler;
            }

            return null;
        }

        /// <summary>
        /// Creates the Diagnostics.Led.Subset master features, or else the other diagnostics master features.
        /// </summary>
        /// <param name="profile"></param>
        /// <param name="cancellationToken"></param>
        /// <param name="selectedDevice"></param>
        /// <param name="privileges"></param>
        static IMasterFeatureHandler CreateDiagnosticsMasterFeatureHandler(ApplicationProfile profile, CancellationToken cancellationToken, IDevice selectedDevice, DevicePrivileges privileges)
        {
            // Both lists are computed up front, but the other diagnostics list is used only when
            // there are no subsets. For example, a device with Subset1 and MotorController gets
            // one entry for Subset1 and none for the motor controller.
            List<IFeatureSettings> ledDiagnosticsSubsets = GetLedDiagnosticsSubsets(selectedDevice);
            List<IFeatureSettings> otherDiagnostics = GetOtherDiagnostics(selectedDevice);
            // Starts as an empty list so that the Any check below leads to null when neither list
            // has items.
            IEnumerable<IFeatureInfo> diagnosticsFeatureHandler = new List<IFeatureInfo>();
            
            if (ledDiagnosticsSubsets.Any())
                diagnosticsFeatureHandler = CreateLedDiagnosticFeatureHandler(ledDiagnosticsSubsets, selectedDevice, profile, privileges, cancellationToken);
            else if (otherDiagnostics.Any())
                diagnosticsFeatureHandler = CreateOtherDiagnosticsFeatureHandler(otherDiagnostics, selectedDevice, profile, privileges, cancellationToken);


            // Entries are added in the order the builder produced them, which follows the device's
            // Features order.
            if (diagnosticsFeatureHandler.Any())
            {
                MasterFeatureHandlerBase masterFeatureHandler = new MasterFeatureHandlerBase();

                foreach(var f in diagnosticsFeatureHandler)
                {
                    masterFeatureHandler.AddFeatureInfo(f);
                }

                return masterFeatureHandler;
            }
            // Null here means the device has no subset or other diagnostics features.
            return null;
        }
    }
}
