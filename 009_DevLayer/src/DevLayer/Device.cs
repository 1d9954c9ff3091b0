/*
 * Represents one device from the network layout and loads what the application knows about it: its
 * identity, memory bank content, access levels, features with their scripts, diagnostics file and
 * feature parameters. LoadDeviceValues first looks the device up in the settings database by
 * display name, version and a protocol-dependent detect label. On a hit, every field is filled
 * synchronously. Otherwise a capabilities facade queries the device, and
 * OnCapabilitiesInitializationDone fills the same fields when it finishes. Both paths end by
 * copying the shared access control tables into this device. Communication initialization,
 * finalization, access level changes and the NVRAM store run asynchronously, each through a
 * one-shot handler that removes itself and re-raises a Device event.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DatabaseHandler;
using DeviceLayerInterface;
using DevLayer.Activity;
using FeatureDiagnostics;
using FileHandler;
using NetworkLayout;
using Utility;

namespace DevLayer
{
    public partial class Device : IDevice
    {
        /// <summary>
        /// Taken from SqliteDatabaseHandler.Instance. Clones hold the same reference, and Dispose
        /// calls its Dispose.
        /// </summary>
        private readonly SqliteDatabaseHandler _databaseHandler;
        /// <summary>
        /// Built on the memory bank loader. Its ReadDone event is forwarded as DiagnosticsReadDone
        /// by the device that created it.
        /// </summary>
        private readonly DiagnosticsLegacyReader _diagnosticsLegacyReader;
        private readonly ICommunicationManager _commManager;

        private readonly IMemoryBankLoader _memoryBankLoader;

        public event EventHandler DeviceInitializedEvent;

        /// <summary>
        /// Raised with the legacy reader's own DataChangedEventArgs, unchanged.
        /// </summary>
        public event EventHandler<DataChangedEventArgs> DiagnosticsReadDone;

        /// <summary>
        /// Raised once for each AccessLevelSet response that reaches a handler subscribed by
        /// SetDefaultAccessLevel or SetAccessLevel.
        /// </summary>
        public event EventHandler AccessLevelSet;

        /// <summary>
        /// Carries the StatusEventArgs that the CommInitializer reported for
        /// InitializeCommunication.
        /// </summary>
        public event EventHandler<StatusEventArgs> CommInitializationDone;

        /// <summary>
        /// Carries the StatusEventArgs that the CommInitializer reported after
        /// FinalizeCommunication applied the access level.
        /// </summary>
        public event EventHandler<StatusEventArgs> CommFinalizationDone;

        /// <summary>
        /// Raised with empty EventArgs after the NVRAM store strategy reports EepromStored.
        /// </summary>
        public event EventHandler FinalizeMemorybankWriteDone;

        public bool IsVirtualDevice { get; private set; }

        /// <summary>
        /// Maps a key, built from FeatureAccessLevelKeyFormat with the feature class and id
        /// extension, to an access level id. Only the database path fills it, and clones share the
        /// same dictionary.
        /// </summary>
        private readonly Dictionary<string, int> _featureAccessLevels;
        /// <summary>
        /// Replaced by SetDeviceNode. _commInit and _capabilitiesFacade are built around this node,
        /// so they are rebuilt with it.
        /// </summary>
        private NetworkLayout.DeviceNode _deviceNode;

        /// <summary>
        /// Used only when the database has no entry for the device. Its Features and the access
        /// levels it leaves in the shared control become this device's data.
        /// </summary>
        private CapabilitiesModule.CapabilitiesFacade _capabilitiesFacade;

#pragma warning disable S109 // Magic numbers should not be used
        private CommInitializer _commInit;
#pragma warning restore S109 // Magic numbers should not be used

        /// <summary>
        /// Starts empty. It is filled either from database rows or from the facade's Features.
        /// HasFeature, GetFeatureScriptId and Features all read it.
        /// </summary>
        private List<FeatureResult> _features;

        public NetworkLayout.NetworkNode Node
        {
            get { return _deviceNode; }
        }

        /// <summary>
        /// Created once and never replaced. The facade receives this same instance, and
        /// SetDeviceNode keeps it, so loaded properties survive a node swap.
        /// </summary>
        private readonly DeviceProperties _deviceProperties;
        private readonly ApplicationProfile _applicationType;
        private DeviceInitStatus _initStatus;
        /// <summary>
        /// The outer key is a feature name and the value is that feature's parameter dictionary. It
        /// stays null until a load path queries the database.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _featureParameters;

        public DeviceInitStatus InitStatus
        {
            get { return _initStatus; }
        }

        /// <summary>
        /// 	Device id for unit (in settings database).
        /// </summary>
        public int DeviceId { get; set; }

        private string[] _deviceGroup;

        /// <summary>
        /// 	Device group for unit (in settings database).
        /// </summary>
        public string[] DeviceGroups
        {
            get { return _deviceGroup; }
            set
            {
                _deviceGroup = value;
                // Any group equal to the DLIncompatible text forces State to DeviceUnknown;
                // otherwise State is left alone. A null array makes Any throw
                // ArgumentNullException.
                if (_deviceGroup.Any(d => d == DeviceGroup.DLIncompatible.ToString()))
                    State = DeviceState.DeviceUnknown;
            }
        }

        public bool IdentificationAborted { get; set; }

        public string DisplayName { get; set; }

        /// <summary>
        /// Parameter returned from driver, attribute command can be used.
        /// </summary>
        public string Version { get; set; }

        /// <summary>
        /// 	Device version (Devices.csv) used for querying settings Db.
        /// </summary>
        public string DatabaseQueryVersion { get; set; }

        public AccessLevel DiagnosticsAccessLevel { get; set; }

        public AccessLevel EnergyMeterAccessLevel { get; set; }

        public AccessLevel FirmwareUpdateAccessLevel { get; set; }

        public AccessLevel CustomAccessLevel { get; set; }

        /// <summary>
        /// Private copies of the shared access control tables, taken after each load so that a
        /// later clear of the shared tables leaves them intact. SetAccessLevelsInAccessControl
        /// writes them back.
        /// </summary>
        private Dictionary<int, AccessLevel> _levels;
        private Dictionary<string, AccessLevel> _levelsByName;

        /// <summary>
        /// Holds the data container file text from the device's database row. It is set to null
        /// when the database lookup finds no row.
        /// </summary>
        public string MbContent { get; set; }

        public List<IFeatureSettings> Features
        {
            // Builds a new list on every call, so adding to or removing from it does not change
            // _features. The settings objects themselves are the same references.
            get { return _features.Select(feature => feature.FeatureSettings).ToList(); }
        }

        public string DiagnosticsFileContent { get; set; }

        public DeviceState State { get; set; }

        public IDeviceProperties DeviceProperties
        {
            get { return _deviceProperties; }
        }

        /// <summary>Determines whether the communication initialization supports abortion</summary>
        /// <returns>
        /// <c>true</c> if abort supported, otherwise <c>false</c>.
        /// </returns>
        public bool AbortInitializationSupported
        {
            // Asks the current CommInitializer, so after SetDeviceNode the answer comes from the
            // rebuilt one.
            get { return _commInit.CanAbortInitialization; }
        }

        /// <summary>
        /// A new strategy is created on every FinalizeMemorybankWrite call.
        /// </summary>
        private EepromStoreStrategy _storeToEepromStrategy;
        /// <summary>
        /// Set by AbortLoadDevices and cleared when GetCapabilities starts. When it is true as the
        /// capabilities finish, the node is not marked initialized.
        /// </summary>
        private bool _isInstantlyAborted;

        public Device(NetworkLayout.DeviceNode deviceNode, ICommunicationManager commManager,
            IMemoryBankLoader loader, ApplicationProfile applicationType, bool isVirtualDevice = false)
        {
            _deviceNode = deviceNode;
            // The node is flagged before the facade and initializer are built around it.
            _deviceNode.IsVirtualDevice = isVirtualDevice;
            // Goes through the DeviceGroups setter, so an incompatible group sets State to
            // DeviceUnknown during construction.
            DeviceGroups = deviceNode.DeviceType.Select(x => x.ToString()).ToArray();
            _commManager = commManager;
            _memoryBankLoader = loader;
            try
            {
                _databaseHandler = SqliteDatabaseHandler.Instance;
            }
            catch (FileNotFoundException e)
            {
                // A missing database file is rethrown as DatabaseException carrying the
                // FileNotFoundException's inner exception.
                throw new DatabaseException(Languages.Resources.ComponentStrings.DatabasePathNotSetInConfigurationFile, e.InnerException);
            }

            _diagnosticsLegacyReader = new DiagnosticsLegacyReader(_memoryBankLoader);

            // Must exist before the facade is built, because the facade receives this instance.
            _deviceProperties = new DeviceProperties();
            _capabilitiesFacade = new CapabilitiesModule.CapabilitiesFacade(_deviceNode, _deviceProperties, _commManager);
            // The database query version starts out equal to the node's version, as Version does.
            DatabaseQueryVersion = _deviceNode.Version;
            _commInit = new CommInitializer(_deviceNode, _commManager);
            _features = new List<FeatureResult>();
            IsVirtualDevice = isVirtualDevice;
            DisplayName = _deviceNode.Name;
            Version = _deviceNode.Version;
            // Must follow the DisplayName assignment, because the legacy outdoor flag is derived
            // from the display name.
            SetDevicePropertiesBasedOnDeviceType(_deviceProperties, deviceNode.DeviceType, DisplayName);
            _diagnosticsLegacyReader.ReadDone += _diagnosticsLegacyReader_ReadDone;
            _featureAccessLevels = new Dictionary<string, int>();
            _applicationType = applicationType;
        }

        // Copy constructor is only intended for the cloning of devices.
        // As such, it does not perform a deep copy; all reference variables are copied by reference.
        private Device(Device device)
        {
            _databaseHandler = device._databaseHandler;
            _deviceNode = device._deviceNode;
            _featureAccessLevels = device._featureAccessLevels;
            DisplayName = device.DisplayName;
            _diagnosticsLegacyReader = device._diagnosticsLegacyReader;
            DeviceId = device.DeviceId;
            IsVirtualDevice = device.IsVirtualDevice;
            _commInit = device._commInit;
            _memoryBankLoader = device._memoryBankLoader;
            DiagnosticsFileContent = device.DiagnosticsFileContent;
            _deviceProperties = device._deviceProperties;
            // Assigned to the field directly, skipping the setter's group check; State is copied
            // as it stands on the next line.
            _deviceGroup = device._deviceGroup;
            _capabilitiesFacade = device._capabilitiesFacade;
            MbContent = device.MbContent;
            State = device.State;
            _commManager = device._commManager;
            _featureParameters = device._featureParameters;
            Version = device.Version;
            DatabaseQueryVersion = device.DatabaseQueryVersion;
            IdentificationAborted = device.IdentificationAborted;
            _levels = device._levels;
            _applicationType = device._applicationType;
            _initStatus = device._initStatus;
            _levelsByName = device._levelsByName;

            _features = device._features;
        }

        public void AbortLoadDevices()
        {
            // Set before the facade is told to abort, so a completion that arrives afterwards sees
            // the flag and leaves the node uninitialized.
            _isInstantlyAborted = true;
            _capabilitiesFacade.AbortLoadDevices();
        }

        /// <summary>
        /// DeviceGroups, DisplayName and Version are not refreshed from the new node; only the
        /// node-bound helpers are rebuilt.
        /// </summary>
        public void SetDeviceNode(NetworkLayout.DeviceNode node)
        {
            _deviceNode = node;

            _commInit = new CommInitializer(_deviceNode, _commManager);
            _capabilitiesFacade = new CapabilitiesModule.CapabilitiesFacade(_deviceNode, _deviceProperties, _commManager);
        }

        public override string ToString()
        {
            return _deviceNode.ToString();
        }

        public object Clone()
        {
            // Returns the shallow copy made by the private constructor.
            return new Device(this);
        }

        public void Dispose()
        {
            _databaseHandler.Dispose();
        }

        public bool HasFeature(string featureId, int? featureIdExtension)
        {
            // Both parts must match, and the extensions are compared as nullable ints. For
            // example, a feature with extension 2 is not found by (id, null), and a feature with a
            // null extension is found only by null.
            return _features.Any(f => f.FeatureSettings.FeatureId == featureId && f.FeatureSettings.FeatureIdExtension == featureIdExtension);
        }

        public string GetFeatureScriptId(string featureId, int? featureIdExtension)
        {
            if (!HasFeature(featureId, featureIdExtension))
                throw new IOException(string.Format(Languages.Resources.ComponentStrings.DeviceHasNoFeature, featureId));

            // Both the feature id and the extension are matched, as in HasFeature.
            return _features.First(f => f.FeatureSettings.FeatureId == featureId && f.FeatureSettings.FeatureIdExtension == featureIdExtension).FeatureScript;
        }

        /// <summary>Gets the diagnostics structure from <see cref="DiagnosticsFileContent"/>.</summary>
        /// <returns>Diagnostics structure ready to be loaded with values.</returns>
        [Obsolete("Only used for legacy diagnostics")]
        public IList<DiagnosticsLegacyValue> GetDiagnosticsStructure()
        {
            // Null or empty content gives an empty list without calling the reader.
            return string.IsNullOrEmpty(DiagnosticsFileContent) ? new List<DiagnosticsLegacyValue>() : _diagnosticsLegacyReader.GetDiagnosticsStructureFromXml(DiagnosticsFileContent);
        }

        [Obsolete("Only used for legacy diagnostics")]
        public void LoadDiagnosticsValues(IList<DiagnosticsLegacyValue> structure)
        {
            // The reader takes a NetworkNode, so the stored DeviceNode is passed through that
            // type.
            _diagnosticsLegacyReader.ReadDiagnosticsValuesFromDriver(structure, (NetworkNode) _deviceNode);
        }

        public Dictionary<string, string> GetFeatureParameters(string featureName)
        {
            // Null here means no parameters were ever loaded. A missing name returns null as well.
            if (_featureParameters == null)
                return null;

            return !_featureParameters.ContainsKey(featureName) ? null : _featureParameters[featureName];
        }

        public bool HasFeatureParameters(string featureName)
        {
            return _featureParameters != null && _featureParameters.ContainsKey(featureName);
        }

        public void SetAccessLevelsInAccessControl()
        {
            // Puts this device's saved tables back into the shared access control, so that level
            // lookups by id or name work for this device after another device's load has cleared
            // or refilled them.
            CapabilitiesModule.AccessControl.Levels = _levels;
            CapabilitiesModule.AccessControl.LevelsByName = _levelsByName;
        }

        public void SetDefaultAccessLevel()
        {
            // The subscription lasts until the first AccessLevelSet from the shared control, which
            // OnCommandResponseReceived turns into this device's AccessLevelSet.
            CapabilitiesModule.AccessControl.AccessLevelSet += OnCommandResponseReceived;
            CapabilitiesModule.AccessControl.SetDefaultAccessLevel(_deviceNode);
        }

        public void SetAccessLevel(int id)
        {
            CapabilitiesModule.AccessControl.AccessLevelSet += OnCommandResponseReceived;
            CapabilitiesModule.AccessControl.SetAccessLevel(id, _deviceNode);
        }

        public void SetAccessLevel(string name)
        {
            CapabilitiesModule.AccessControl.AccessLevelSet += OnCommandResponseReceived;
            CapabilitiesModule.AccessControl.SetAccessLevel(name, _deviceNode);
        }

        public void LoadDeviceValues(bool isAborted = false)
        {
            // Example: a database hit finishes before this method returns. A miss that is not
            // aborted returns while the facade is still querying the device.
            _initStatus = DeviceInitStatus.LoadingFeatures;

            if (ReadFromDatabaseDone())
            {
                // The database path already loaded these parameters inside ReadFromDatabaseDone;
                // this second query feeds DeviceFeatureLoader.
                var featureParameters = GetFeatureParametersFromDatabase();
                var parameters = GetDeviceParametersFromDatabase();
                if (featureParameters != null)
                {
                    DeviceFeatureLoader.PopulateDeviceFeatures(featureParameters, _deviceProperties);
                }
                if (parameters != null)
                {
                    DeviceFeatureLoader.PopulateDeviceProperties(parameters, _deviceProperties);
                }

                // The node counts as initialized only after both populate steps have run.
                _deviceNode.IsInitialized = true;
                LoadValuesComplete();
                return;
            }

            // Checked only after a database miss. An aborted load then completes without querying
            // the device, and the node stays uninitialized.
            if (isAborted)
            {
                LoadValuesComplete();
                return;
            }

            CapabilitiesModule.AccessControl.ClearAccessLevels();
            // These snapshots are taken right after the clear and are replaced when the
            // capabilities finish.
            _levels = new Dictionary<int, AccessLevel>(CapabilitiesModule.AccessControl.Levels);
            _levelsByName = new Dictionary<string, AccessLevel>(CapabilitiesModule.AccessControl.LevelsByName);
            GetCapabilities();
        }

        public List<FeatureResult> GetFeaturesFromDatabase()
        {
            // Unlike LoadDeviceValues, this method leaves _features unchanged. It does set
            // DeviceId from the first matching row.
            var devicePropertiesDataTable = GetDevicePropertiesAndDataContainerFileFromDatabase();
            DataTable deviceFeaturesAndScripts = null;

            if (devicePropertiesDataTable != null && devicePropertiesDataTable.Rows.Count > 0)
            {
                DeviceId = (int) devicePropertiesDataTable.Rows[0][DatabaseFieldNames.DeviceId];
                // With no matching row the table stays null, and the method returns an empty list.
                deviceFeaturesAndScripts = GetDeviceParametersFromDatabaseByType();
            }

            var features = new List<FeatureResult>();
            var featuresFromDatabase = GetAvailableFeaturesAndTheirScriptsFromDatabase(deviceFeaturesAndScripts);
            foreach (var feature in featuresFromDatabase)
            {
                features.Add(new FeatureResult(feature.FeatureSettings, feature.FeatureScript));
            }
            return features;
        }

        public bool InitializationRequiresUserAction(out string header, out string text)
        {
            return _commInit.RequiresUserAction(out header, out text);
        }

        public bool InitializationRequired()
        {
            return _commInit.RequiresInitialization();
        }

        public void InitializeCommunication(ReadWriteStatus status, List<ushort> featuresToWrite = null,
            List<ushort> writableMemoryBanks = null)
        {
            _commInit.DeviceInitializeDone += OnInitializationDone;
            // AccessLevelRequired is true only when the database path found at least one access
            // level row. A new subscription is added on every call and removed by the completion.
            _commInit.InitializeDevice(_deviceProperties.AccessLevelRequired, status, featuresToWrite, writableMemoryBanks);
        }

        public void FinalizeCommunication()
        {
            _commInit.DeviceFinalizeDone += OnFinalizationDone;
            // The finalize result arrives through DeviceFinalizeDone, not as a return value.
            _commInit.ApplyAccessLevel(_deviceProperties.AccessLevelRequired);
        }

        public void FinalizeMemorybankWrite()
        {
            // An unset StoreSubmbToNvram falls back to the enum's zero value. When
            // FinalizeMemorybankWriteRequired was checked first, the value here is always set and
            // nonzero.
            _storeToEepromStrategy =
                StoreStrategyFactory.CreateOperation(_deviceNode,
                    DeviceProperties.StoreSubmbToNvram.HasValue
                        ? DeviceProperties.StoreSubmbToNvram.Value
                        : default(StoreSubmbToNvram));

            // Subscribed before DoCommand, so a completion raised during the call is still
            // handled.
            _storeToEepromStrategy.EepromStored += _storeToEepromStrategy_FinalizeDone;

            _storeToEepromStrategy.DoCommand(_deviceNode);
        }

        public bool FinalizeMemorybankWriteRequired()
        {
            // Example: an unset value gives false, a value that casts to 0 gives false, and one
            // that casts to 1 gives true.
            var storeToNvram = _deviceProperties.StoreSubmbToNvram;
            if (!storeToNvram.HasValue)
            {
                return false;
            }

            var storeToNvramValue = (int)storeToNvram.Value;

            return storeToNvramValue != 0;
        }

        /// <summary>
        /// Each flag is only ever set to true, never cleared. The name test is an ordinal,
        /// case-sensitive substring match.
        /// </summary>
        private void SetDevicePropertiesBasedOnDeviceType(DeviceProperties properties, List<DeviceType> deviceType,
            string displayName)
        {
            if (deviceType.Contains(global::NetworkLayout.DeviceType.Hid))
            {
                properties.IsHidDevice = true;
            }

            if (deviceType.Contains(global::NetworkLayout.DeviceType.Control))
            {
                properties.IsControlDevice = true;
            }

            if (deviceType.Contains(global::NetworkLayout.DeviceType.Led))
            {
                properties.IsLedDevice = true;
            }

            if (displayName.Contains(CommunicationLayer.PhoenixNameTag))
            {
                properties.IsLegacyOutdoor = true;
            }
        }

        /// <summary>Handles completion of the store to NVRAM.</summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void _storeToEepromStrategy_FinalizeDone(object sender, EventArgs e)
        {
            // Unsubscribed before raising, so a handler that starts another write subscribes only
            // to the new strategy.
            _storeToEepromStrategy.EepromStored -= _storeToEepromStrategy_FinalizeDone;
            OnFinalizeMemorybankWriteDone();
        }

        private bool ReadFromDatabaseDone()
        {
            // Only the first row is used, looked up by DisplayName, Version and the protocol
            // label.
            var devicePropertiesDataTable = GetDevicePropertiesAndDataContainerFileFromDatabase();

            if (devicePropertiesDataTable != null && devicePropertiesDataTable.Rows.Count > 0)
            {
                var dataContainerFile =
                    (string) devicePropertiesDataTable.Rows[0][DatabaseFieldNames.DataContainerFile];
                MbContent = dataContainerFile;

                // DeviceId must be set before the following queries, because all of them are keyed
                // by it.
                var menuId = (int) devicePropertiesDataTable.Rows[0][DatabaseFieldNames.DeviceId];
                DeviceId = menuId;

                // A DBNull family type becomes null; any other value must be stored as an int for
                // the cast to succeed.
                _deviceNode.FamilyType = devicePropertiesDataTable.Rows[0][DatabaseFieldNames.FamilyType] == System.DBNull.Value
                    ? (int?)null
                    : (int)devicePropertiesDataTable.Rows[0][DatabaseFieldNames.FamilyType];

                GetDevicePropertiesFromDatabase();

                var accessLevels = GetAccessLevelsFromDatabase();
                // The shared tables are cleared so that only this device's levels are present
                // while the rows are added.
                CapabilitiesModule.AccessControl.ClearAccessLevels();

                foreach (DataRow level in accessLevels.Rows)
                {
                    // Convert.ToByte throws OverflowException for stored levels outside 0 to 255.
                    var access = new AccessLevel(Convert.ToByte((int) level[DatabaseFieldNames.AccessLevel]),
                        (string) level[DatabaseFieldNames.Password],
                        new CapabilitiesModule.SimpleAccessLevelPassword(
                            (string) level[DatabaseFieldNames.PasswordPassPhrase]),
                        false);
                    CapabilitiesModule.AccessControl.AddLevel(access);
                }

                // Example: two level rows give true, and zero rows give false, so no access level
                // is applied during communication.
                _deviceProperties.AccessLevelRequired = accessLevels.Rows.Count > 0;

                _levels = new Dictionary<int, AccessLevel>(CapabilitiesModule.AccessControl.Levels);
                _levelsByName = new Dictionary<string, AccessLevel>(CapabilitiesModule.AccessControl.LevelsByName);

                var deviceFeaturesAndScripts = GetDeviceParametersFromDatabaseByType();
                _features = GetAvailableFeaturesAndTheirScriptsFromDatabase(deviceFeaturesAndScripts);
                // Runs after the levels are added and receives the same table, which avoids a
                // second query.
                SetFeatureAccessLevels(deviceFeaturesAndScripts);
                DiagnosticsFileContent = GetDiagnosticsFileFromDatabase();
                _featureParameters = GetFeatureParametersFromDatabase();
                // The database path marks the device Supported; a miss and the capabilities path
                // mark it NotSupported.
                _deviceNode.SupportStatus = SupportStatus.Supported;

                return true;
            }
            // On a miss, DeviceId and the other loaded fields keep their previous values.
            State = DeviceState.DeviceUnknown;
            MbContent = null;

            _deviceNode.SupportStatus = SupportStatus.NotSupported;
            return false;
        }

        /// <summary>
        /// Produces one FeatureResult per row. A null table gives an empty list.
        /// </summary>
        private List<FeatureResult> GetAvailableFeaturesAndTheirScriptsFromDatabase(
            DataTable deviceFeaturesAndScripts)
        {
            List<FeatureResult> features = new List<FeatureResult>();
            if (deviceFeaturesAndScripts != null)
            {
                foreach (DataRow device in deviceFeaturesAndScripts.Rows)
                {
                    int? featureIdExtension = null;

                    // A DBNull extension becomes null, which HasFeature then matches only against
                    // a null extension.
                    if (device[DatabaseFieldNames.FeatureIdExtension] != System.DBNull.Value)
                    {
                        featureIdExtension = (int)device[DatabaseFieldNames.FeatureIdExtension];
                    }

                    var feature = new FeatureResult(new FeatureSettings((string) device[DatabaseFieldNames.FeatureClass],
                        (int) device[DatabaseFieldNames.FeatureAddress], featureIdExtension),
                        (string) device[DatabaseFieldNames.FeatureScript]);

                    features.Add(feature);
                }
            }
            return features;
        }

        private void SetFeatureAccessLevels(DataTable deviceFeaturesAndScripts = null)
        {
            // With no table passed in, the features are queried again by application type.
            var features = deviceFeaturesAndScripts ?? GetDeviceParametersFromDatabaseByType();

            foreach (DataRow feature in features.Rows)
            {
                // DBNull converts to an empty string, so rows without a feature level are skipped
                // here.
                if (string.IsNullOrEmpty(feature[DatabaseFieldNames.FeatureAccessLevel].ToString()))
                {
                    continue;
                }

                // A feature level is stored only if that level exists in the shared access
                // control, so the levels must be loaded before this call. A duplicate key
                // overwrites the stored level, so calling this twice on one device is safe.
                if (CapabilitiesModule.AccessControl.Levels.ContainsKey((int) feature[DatabaseFieldNames.FeatureAccessLevel]))
                {
                    // A DBNull extension formats as empty text inside the key.
                    _featureAccessLevels[
                        string.Format(DatabaseFieldNames.FeatureAccessLevelKeyFormat,
                            feature[DatabaseFieldNames.FeatureClass], feature[DatabaseFieldNames.FeatureIdExtension])] =
                        (int) feature[DatabaseFieldNames.FeatureAccessLevel];
                }
            }
        }

        private void GetCapabilities()
        {
            // Subscribed before Initialize, so a completion raised synchronously is still caught.
            _capabilitiesFacade.InitializationDone += OnCapabilitiesInitializationDone;
            // Like the facade's cancellation, an abort from an earlier load does not carry over.
            _isInstantlyAborted = false;
            _capabilitiesFacade.Initialize(ReadWriteStatus.Online, CapabilitiesModule.CapabilitiesMode.FirstInit);
        }

        private void OnCapabilitiesInitializationDone(object sender, StatusEventArgs eventArgs)
        {
            // Removed first, so a later load adds exactly one handler again.
            _capabilitiesFacade.InitializationDone -= OnCapabilitiesInitializationDone;

            // As in the database path, copies are taken, so clearing the shared access control
            // later leaves this device's levels intact.
            _levelsByName = new Dictionary<string, AccessLevel>(CapabilitiesModule.AccessControl.LevelsByName);
            _levels = new Dictionary<int, AccessLevel>(CapabilitiesModule.AccessControl.Levels);

            // The facade's Features list replaces any features loaded earlier.
            _features = _capabilitiesFacade.Features;
            // Queried with whatever DeviceId the device already holds, because a database miss
            // does not change it.
            DiagnosticsFileContent = GetDiagnosticsFileFromDatabase();

            _featureParameters = GetFeatureParametersFromDatabase();

            // The device is marked NotSupported here because the database had no entry for it,
            // even though its capabilities were read.
            _deviceNode.SupportStatus = SupportStatus.NotSupported;

            if (!_isInstantlyAborted)
            {
                _deviceNode.IsInitialized = true;
            }

            // Runs whether or not the load was aborted; only IsInitialized depends on the flag.
            LoadValuesComplete();
        }

        private void OnDiagnosticsReadDone(DataChangedEventArgs e)
        {
            // The delegate is copied to a local before the check, so an unsubscribe between the
            // check and the call cannot leave a null to invoke. The other raisers below follow the
            // same pattern.
            var handler = DiagnosticsReadDone;
            if (handler == null)
            {
                return;
            }

            handler(this, e);
        }

        private void _diagnosticsLegacyReader_ReadDone(object sender, DataChangedEventArgs e)
        {
            OnDiagnosticsReadDone(e);
        }

        private void OnCommandResponseReceived(object sender, CapabilitiesModule.AccessLevelSetEventArgs e)
        {
            // A one-shot handler: it removes itself and re-raises the response as this device's
            // AccessLevelSet with empty EventArgs.
            CapabilitiesModule.AccessControl.AccessLevelSet -= OnCommandResponseReceived;
            OnAccessLevelSet(new EventArgs());
        }

        private void OnAccessLevelSet(EventArgs e)
        {
            var handler = AccessLevelSet;
            if (handler == null)
            {
                return;
            }

            handler(this, e);
        }

        private DataTable GetDevicePropertiesAndDataContainerFileFromDatabase()
        {
            try
            {
                // Uses Version, not DatabaseQueryVersion, in the lookup key.
                return _databaseHandler.GetDeviceIdAndDataContainerFile(DisplayName, Version, GetDisplayNameLabel());
            }
            catch (SQLiteException sqLiteException)
            {
                // A SQLite failure becomes a DatabaseException carrying the SQLiteException's
                // inner exception; the other query helpers below do the same.
                throw new DatabaseException(Languages.Resources.ComponentStrings.DatabasePathNotSetInConfigurationFile, sqLiteException.InnerException);
            }
        }

        private void GetDevicePropertiesFromDatabase()
        {
            // The out arguments are always assigned by the callee. Only the password level and
            // phrase keep these defaults, when UU-file update is unsupported.
            var supportsZentevikTraceability = false;
            var supportsOemReadoutProtection = false;
            var supportsFirmwareUpdateByUuFile = false;
            var passwordLevel = 0;
            var passwordPassPhrase = string.Empty;
            var hasFirmwareUpdateAccessLevel = false;

            try
            {
                _databaseHandler.GetDeviceProperties(DeviceId,
                    out supportsZentevikTraceability, out supportsOemReadoutProtection,
                    out supportsFirmwareUpdateByUuFile);

                if (supportsFirmwareUpdateByUuFile)
                {
                    hasFirmwareUpdateAccessLevel = _databaseHandler.GetFirmwareUpdateAccessLevel(DeviceId,
                        out passwordLevel,
                        out passwordPassPhrase);
                }
            }
            catch (SQLiteException sqLiteException)
            {
                throw new DatabaseException(Languages.Resources.ComponentStrings.DatabasePathNotSetInConfigurationFile, sqLiteException.InnerException);
            }

            _deviceProperties.SupportsZentevikTraceability = supportsZentevikTraceability;
            _deviceProperties.SupportsOemReadoutProtection = supportsOemReadoutProtection;
            _deviceProperties.FirmwareUpdateUsingUuFileEnabled = supportsFirmwareUpdateByUuFile;

            // Otherwise FirmwareUpdateAccessLevel keeps its previous value. A password level above
            // 255 makes Convert.ToByte throw.
            if (supportsFirmwareUpdateByUuFile && hasFirmwareUpdateAccessLevel)
            {
                FirmwareUpdateAccessLevel =
                    new AccessLevel(Convert.ToByte(passwordLevel),
                        new CapabilitiesModule.SimpleAccessLevelPassword(passwordPassPhrase));
            }
        }

        private string GetDisplayNameLabel()
        {
            var protocol = _deviceNode.Type;

            // Example: a Dali node yields DetectLabelDali. Protocols not listed here yield an
            // empty label, which the queries receive unchanged.
            switch (protocol)
            {
                case ProtocolType.Hid:
                    return CommunicationLayer.DetectLabel1To2Hid;
                case ProtocolType.Rf:
                    return CommunicationLayer.DetectLabelRf;
                case ProtocolType.Plc:
                    return CommunicationLayer.DetectLabelPlc;
                case ProtocolType.Dali:
                    return CommunicationLayer.DetectLabelDali;
                default:
                    return string.Empty;
            }
        }

        private DataTable GetDeviceParametersFromDatabaseByType()
        {
            try
            {
                // The Engineering profile uses the engineering feature query; every other profile
                // uses the expert query.
                switch (_applicationType)
                {
                    case ApplicationProfile.Engineering:
                        return _databaseHandler.GetFeaturesForDeviceEngineering(DeviceId, GetDisplayNameLabel());
                    default:
                        return _databaseHandler.GetFeaturesForDeviceExpert(DeviceId, GetDisplayNameLabel());
                }
            }
            catch (SQLiteException sqLiteException)
            {
                throw new DatabaseException(Languages.Resources.ComponentStrings.DatabasePathNotSetInConfigurationFile, sqLiteException.InnerException);
            }
        }

        private string GetDiagnosticsFileFromDatabase()
        {
            try
            {
                return _databaseHandler.GetDiagnosticsFileForDevice(DeviceId);
            }
            catch (SQLiteException sqLiteException)
            {
                throw new DatabaseException(Languages.Resources.ComponentStrings.DatabasePathNotSetInConfigurationFile, sqLiteException.InnerException);
            }
        }

        private DataTable GetAccessLevelsFromDatabase()
        {
            try
            {
                return _databaseHandler.GetAccessLevelsForDevice(DeviceId);
            }
            catch (SQLiteException sqLiteException)
            {
                throw new DatabaseException(Languages.Resources.ComponentStrings.DatabasePathNotSetInConfigurationFile, sqLiteException.InnerException);
            }
        }

        private Dictionary<string, string> GetDeviceParametersFromDatabase()
        {
            try
            {
                return _databaseHandler.GetDeviceParameters(DeviceId);
            }
            catch (SQLiteException sqLiteException)
            {
                throw new DatabaseException(Languages.Resources.ComponentStrings.DatabasePathNotSetInConfigurationFile, sqLiteException.InnerException);
            }
        }

        private Dictionary<string, Dictionary<string, string>> GetFeatureParametersFromDatabase()
        {
            try
            {
                return _databaseHandler.GetFeatureParameters(DeviceId);
            }
            catch (SQLiteException sqLiteException)
            {
                throw new DatabaseException(Languages.Resources.ComponentStrings.DatabasePathNotSetInConfigurationFile, sqLiteException.InnerException);
            }
        }

        private void OnInitializationDone(object sender, StatusEventArgs eventArgs)
        {
            // The handler removes itself, then calls the overload of the same name that raises
            // CommInitializationDone.
            _commInit.DeviceInitializeDone -= OnInitializationDone;
            OnInitializationDone(eventArgs);
        }

        private void OnFinalizationDone(object sender, StatusEventArgs e)
        {
            // The handler removes itself, then calls the overload of the same name that raises
            // CommFinalizationDone.
            _commInit.DeviceFinalizeDone -= OnFinalizationDone;
            OnFinalizationDone(e);
        }

        private void OnInitializationDone(StatusEventArgs eventArgs)
        {
            var handler = CommInitializationDone;
            if (handler == null)
            {
                return;
            }

            handler(this, eventArgs);
        }

        private void OnFinalizationDone(StatusEventArgs eventArgs)
        {
            var handler = CommFinalizationDone;
            if (handler == null)
            {
                return;
            }
            handler(this, eventArgs);
        }

        private void OnFinalizeMemorybankWriteDone()
        {
            var handler = FinalizeMemorybankWriteDone;
            if (handler == null)
            {
                return;
            }

            handler(this, new EventArgs());
        }

        public void AbortInitialization()
        {
            // Whether the initializer can act on this is reported by AbortInitializationSupported.
            _commInit.AbortInitialization();
        }
    }
}
