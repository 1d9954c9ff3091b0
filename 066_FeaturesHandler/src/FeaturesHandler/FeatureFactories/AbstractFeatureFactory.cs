/*
 * Builds the feature entries shown for a connected device from the feature settings it reports.
 * InitializeFeatures calls a fixed sequence of Init helpers and two subclass hooks, all appending
 * to one shared list. For each feature present in the settings, a helper creates a view model and
 * a data handler, either directly or through a plugin from PluginLoader, wraps the handler in a
 * ScriptDataHandler and adds a FeatureInfo. The list is then pruned by FeatureCodeMapper and the
 * privileges, may have two entries merged into an FttOsdh entry, and finally gets feature types
 * from the SQLite feature-type table.
 */
namespace FeaturesHandler.FeatureFactories
{
    using FeaturesHandler.DataHandler;
    using FeaturesHandler.ViewModel;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using Utility;
    using DatabaseHandler;
    using System.Data.SQLite;
    using FeatureOwp;

    /// <summary>
    /// The AbstractFeatureFactory
    /// </summary>
    public abstract class AbstractFeatureFactory : IFeatureFactory
    {
        #region Public Methods

        /// <summary>
        /// Takes list of device featureSettings and returns the initialized feature infos.
        /// </summary>
        /// <param name="deviceFeatures">The feature settings of the device.</param>
        /// <param name="device">The device which the features will be initialized on.</param>
        /// <returns>The <see cref="List{IFeatureInfo}"/>.</returns>
        public List<IFeatureInfo> InitializeFeatures(List<IFeatureSettings> deviceFeatures, DeviceLayerInterface.IDevice device = null)
        {
            // A LicenseManager serves as the DevicePrivileges for the whole build. This one
            // instance goes to every helper, the visibility filter and each permission lookup, so
            // all entries are judged by the same privileges.
            DevicePrivileges privileges = new LicenseManager();
            var featureListToBuild = new List<IFeatureInfo>();

            // A null device returns an empty list rather than throwing. deviceFeatures has no such
            // guard and must be non-null, because every helper enumerates it with LINQ.
            if (device == null)
            {
                return featureListToBuild;
            }

            // A device that reports SupportsWriteProtectionError also gets an empty list, before
            // any plugin is looked up or any database access happens.
            if (device.DeviceProperties.SupportsWriteProtectionError)
            {
                return featureListToBuild;
            }

            // The last argument is a flag derived from a ResourceReader value; it reaches the
            // general, mode and scene view models as their fullFunctionality parameter. This
            // helper runs first, so its entries lead the list.
            InitActiLumeAndModuleFeatures(featureListToBuild, deviceFeatures, device, privileges, ResourceReader.GetInt(4) != 0);

            InitLampControlFeatures(featureListToBuild, deviceFeatures, privileges);

            InitColorModuleFeature(featureListToBuild, deviceFeatures, privileges);

            InitSimplifiedMotionTailoringPlugineInterfaceFeature(featureListToBuild, deviceFeatures, privileges);

            InitCorridorAndBurnInFeature(featureListToBuild, deviceFeatures, privileges);

            InitLampSelectionFeatures(featureListToBuild, deviceFeatures, privileges);

            InitComBoxFeatures(featureListToBuild, deviceFeatures, privileges);

            InitResetModuleValuesFeature(featureListToBuild, deviceFeatures, privileges);

            InitAdvancedCodedLightFeature(featureListToBuild, deviceFeatures, privileges);

            // The subclass hook that receives the device settings runs before InitOwpFeature.
            // Entries it adds can therefore be found and marked as OEM write-protectable there.
            AddPlatformFeaturesWithSettings(featureListToBuild, deviceFeatures, privileges);

            // InitOwpFeature only scans entries already in the list. It has to come after the
            // helpers whose features it marks, and entries added by AddPlatformFeatures on the
            // next line are never marked by it.
            InitOwpFeature(featureListToBuild, deviceFeatures, privileges);

            AddPlatformFeatures(featureListToBuild, privileges);

            // Removals are gathered first and applied in a second loop, because removing from a
            // List while a foreach enumerates it throws InvalidOperationException.
            var featuresToFilter = new List<IFeatureInfo>();

            foreach (var item in featureListToBuild)
            {
                // The lookup key is the FeatureId of the feature descriptor held by the entry.
                // Extended entries such as modes and scenes share one id, so they pass or fail
                // this check together.
                var featureAppearance = FeatureCodeMapper.MapFeatureCode(item.Feature.FeatureId);

                // An entry is dropped when its id has no mapping in FeatureCodeMapper, even if a
                // plugin built it, or when the privileges report the mapped code as not visible.
                if (!featureAppearance.HasValue || !privileges.IsVisible(featureAppearance.Value))
                {
                    featuresToFilter.Add(item);
                }
            }

            foreach (var filteredFeature in featuresToFilter)
            {
                featureListToBuild.Remove(filteredFeature);
            }

            // The merge runs after filtering. It only happens when both source entries survived
            // the visibility check, and the combined entry it adds is never passed through that
            // check itself.
            InitFttOsdhFeature(featureListToBuild, deviceFeatures, privileges);

            // Types are assigned last, so the merged FttOsdh entry also receives one. Each entry
            // is matched against the database rows by its FeatureSettings id and version.
            SetFeatureTypeOnFeatureInfoList(featureListToBuild);

            return featureListToBuild;
        }

        /// <summary>
        /// Reads every row of the feature-type table. Each row is keyed by a new FeatureSettings
        /// built from the row's id and version, with a null extension, and mapped to the type
        /// chosen by GetFeatureType. A database failure surfaces as the DatabaseException thrown by
        /// GetFeaturesFileFrom.
        /// </summary>
        public Dictionary<IFeatureSettings, FeatureType> GetFeaturesTypeFromDatabase()
        {
            DataTable featuresTable = GetFeaturesFileFrom();
            var featuresTypes = new Dictionary<IFeatureSettings, FeatureType>();

            foreach (DataRow row in featuresTable.Rows)
            {
                // The column names are resolved through StringResolver. Field<string> returns null
                // for a database null, and GetFeatureType maps null to its last-branch type,
                // whereas Field<int> on the version column throws on a database null.
                string featureId = row.Field<string>(StringResolver.GetString(1180));

                int featureVersion = row.Field<int>(StringResolver.GetString(1199));

                string featureTypeName = row.Field<string>(StringResolver.GetString(1215));

                FeatureType featureType = GetFeatureType(featureTypeName);

                featuresTypes.Add(new FeatureSettings(featureId, featureVersion, null), featureType);
            }

            return featuresTypes;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Keeps the candidates whose FeatureId occurs in deviceFeatures, in the order of the
        /// candidate list rather than the device order. For each one it builds a plugin view model,
        /// a data handler with derived permissions and a FeatureInfo, and appends it to the
        /// caller's list. Candidates missing from the device are skipped without any plugin lookup.
        /// </summary>
        internal void BuildFeatures(List<IFeatures> featuresToInitialize, ref List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            foreach (var feat in featuresToInitialize.Where(f => deviceFeatures.Any(df => df.FeatureId.Equals(f.FeatureId))))
            {
                // A feature that the device reports but for which PluginLoader finds no plugin is
                // skipped silently. No entry and no error are produced.
                var pluginInterface = PluginLoader.FindPlugin(feat.FeatureId);

                if (pluginInterface == null)
                {
                    continue;
                }

                // Single throws InvalidOperationException if the device reports the same FeatureId
                // more than once, for example with different extensions. So a listed feature may
                // appear only once in deviceFeatures.
                int version = deviceFeatures.Single(f => f.FeatureId == feat.FeatureId).FeatureVersion;

                // The plugin's view model is created from the device-reported version alone; the
                // other two arguments are null.
                var vm = pluginInterface.GetViewModel(version, null, null);

                // Besides the view model and the feature descriptor, the data handler receives the
                // four read and write permissions computed for this feature id from the shared
                // privileges.
                var dh = pluginInterface.GetDataHandler(vm, feat, GetAccessPermissionsByFeatureId(feat.FeatureId, privileges));

                IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                // The cast to IFileDataHandler throws InvalidCastException if a plugin returns a
                // data handler that does not implement that interface. The FeatureType given here
                // is a placeholder, because SetFeatureTypeOnFeatureInfoList overwrites it at the
                // end of InitializeFeatures.
                featureListToBuild.Add(new FeatureInfo(script, (FeatureGenerics.DataHandler.IFileDataHandler)dh, feat, vm, version, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
            }
        }

        // Needs to be overridden by factories inheriting from this class
        internal abstract void AddPlatformFeatures(List<IFeatureInfo> featureListToBuild, DevicePrivileges privileges);

        // Needs to be overridden by factories inheriting from this class
        internal abstract void AddPlatformFeaturesWithSettings(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges);

        /// <summary>
        /// Called once for every ScriptDataHandler created here, so each entry's script handler is
        /// tied to the profile the subclass supplies.
        /// </summary>
        protected abstract ApplicationProfile GetApplicationProfile();

        #endregion

        #region Private Methods

        /// <summary>
        /// Translates the privileges into the four flags of a PrivilegesData for one feature. An id
        /// that FeatureCodeMapper cannot map returns a freshly constructed PrivilegesData with
        /// whatever defaults that type sets.
        /// </summary>
        private FeatureGenerics.DataHandler.PrivilegesData GetAccessPermissionsByFeatureId(string featureId, DevicePrivileges privileges)
        {
            var Result = new FeatureGenerics.DataHandler.PrivilegesData();
            var permissionByFeatureId = FeatureCodeMapper.MapFeatureCode(featureId);

            if (!permissionByFeatureId.HasValue)
            {
                return Result;
            }

            // Each flag asks the privileges whether one operation is allowed on the mapped feature
            // code. The operations are FeatureOperation values cast from ResourceReader entries,
            // in the order enabled read, enabled write, configuration read, configuration write.
            Result.AllowEnabledRead = privileges.IsOperationAllowedOnFeature(permissionByFeatureId.Value, (FeatureOperation)ResourceReader.GetInt(21));
            Result.AllowEnabledWrite = privileges.IsOperationAllowedOnFeature(permissionByFeatureId.Value, (FeatureOperation)ResourceReader.GetInt(3));
            Result.AllowConfigurationRead = privileges.IsOperationAllowedOnFeature(permissionByFeatureId.Value, (FeatureOperation)ResourceReader.GetInt(29));
            Result.AllowConfigurationWrite = privileges.IsOperationAllowedOnFeature(permissionByFeatureId.Value, (FeatureOperation)ResourceReader.GetInt(12));

            return Result;
        }

        /// <summary>
        /// Sets the FeatureType of every feature info to the type stored
        /// in the database for its feature id and version
        /// </summary>
        private void SetFeatureTypeOnFeatureInfoList(List<IFeatureInfo> featureList)
        {
            // The table is read once per call and then scanned linearly for each entry. The cost
            // grows with entries times rows, but the database is queried only once.
            var featuresTypes = GetFeaturesTypeFromDatabase();

            foreach (var featureInfo in featureList)
            {
                // When no row matches both id and version, FirstOrDefault yields
                // default(FeatureType), the enum's zero value. For example, an entry built with a
                // version the table lacks gets that type even if other versions of the same id are
                // listed.
                featureInfo.FeatureType = featuresTypes.Where(x => x.Key.FeatureId == featureInfo.FeatureSettings.FeatureId
                                        && x.Key.FeatureVersion == featureInfo.FeatureSettings.FeatureVersion).Select(x => x.Value).FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the shared SqliteDatabaseHandler and returns its feature-type table. The two
        /// failure kinds handled here, a missing file while obtaining the instance and a SQLite
        /// error during validation or the query, are both rethrown as DatabaseException with the
        /// same resolved message.
        /// </summary>
        private DataTable GetFeaturesFileFrom()
        {
            SqliteDatabaseHandler databaseHandler;
            try
            {
                databaseHandler = SqliteDatabaseHandler.Instance;
            }
            catch (System.IO.FileNotFoundException e)
            {
                // The new DatabaseException carries the caught exception's InnerException, not the
                // FileNotFoundException itself, as its cause.
                throw new DatabaseException(StringResolver.GetString(1160), e.InnerException);
            }
                
            try
            {
                // The connection is validated before the query, so a SQLite error from either step
                // lands in the same handler. Exceptions of any other type propagate unchanged.
                databaseHandler.ValidateDatabaseConnection();
                return databaseHandler.GetFeatureTypeByFeatures();
            }
            catch (SQLiteException e)
            {
                throw new DatabaseException(StringResolver.GetString(1160), e.InnerException);
            }            
        }

        /// <summary>
        /// Compares the type name with five resolved strings in order and returns the type for the
        /// first match. A name matching none of them, including null, falls through to the last
        /// branch.
        /// </summary>
        private FeatureType GetFeatureType(string featureType)
        {
            if (featureType == StringResolver.GetString(15711))
            {
                return (FeatureType)ResourceReader.GetInt(4);
            }
            else if (featureType == StringResolver.GetString(1274))
            {
                return (FeatureType)ResourceReader.GetInt(3);
            }
            else if (featureType == StringResolver.GetString(1254))
            {
                return (FeatureType)ResourceReader.GetInt(62);
            }
            else if (featureType == StringResolver.GetString(1262))
            {
                return (FeatureType)ResourceReader.GetInt(21);
            }
            else if (featureType == StringResolver.GetString(1240))
            {
                return (FeatureType)ResourceReader.GetInt(52);
            }
            else
            {
                return (FeatureType)ResourceReader.GetInt(0);
            }
        }

        #endregion

        #region Private Not Setting Supported Methods

        /// <summary>
        /// ComBox, PowerBox and the read-only ComBox go through BuildFeatures, so only those
        /// reported by the device and backed by a plugin are added.
        /// </summary>
        private void InitComBoxFeatures(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            var comBoxFeatureSettings = new List<IFeatures>
                                            {
                                                FeatureSet.ComBox,
                                                FeatureSet.PowerBox,
                                                FeatureSet.ComBoxReadOnly
                                            };

            BuildFeatures(comBoxFeatureSettings, ref featureListToBuild, deviceFeatures, privileges);
        }

        /// <summary>
        /// Built by hand rather than through BuildFeatures. The data handler gets no feature
        /// descriptor and no permissions, and the FeatureInfo uses the overload that takes a
        /// FeatureSettings and no file handler.
        /// </summary>
        private void InitResetModuleValuesFeature(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            if (!deviceFeatures.Any(f => f.FeatureId == FeatureSet.ResetModulesValuesCommand.FeatureId))
            {
                return;
            }

            // Single throws if the reset command is reported more than once; the Any check above
            // only guarantees at least one entry.
            var featVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.ResetModulesValuesCommand.FeatureId).FeatureVersion;

            var pluginInterface = PluginLoader.FindPlugin(FeatureSet.ResetModulesValuesCommand.FeatureId);

            if (pluginInterface == null)
            {
                return;
            }

            var vm = pluginInterface.GetViewModel(featVersion, null, null);

            var dh = pluginInterface.GetDataHandler(vm, null, null);

            IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

            var feature = new FeatureSettings(FeatureSet.ResetModulesValuesCommand.FeatureId, featVersion, null);

            featureListToBuild.Add(new FeatureInfo(script, FeatureSet.ResetModulesValuesCommand, vm, feature, privileges, ResourceReader.GetInt(0) != 0));
        }

        /// <summary>
        /// Adds a CodedLightRandomize entry only when the device reports CodedLight with a version
        /// equal to a ResourceReader value. CodedLight's own entry is built earlier by
        /// InitColorModuleFeature, independently of this.
        /// </summary>
        private void InitAdvancedCodedLightFeature(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            if (!deviceFeatures.Any(f => f.FeatureId == FeatureSet.CodedLight.FeatureId))
            {
                return;
            }

            var featVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.CodedLight.FeatureId).FeatureVersion;

            if (featVersion != ResourceReader.GetInt(3))
            {
                return;
            }

            // From here on, the version is replaced by another ResourceReader value. The randomize
            // view model and settings use that value, not the CodedLight version reported by the
            // device.
            featVersion = ResourceReader.GetInt(4);

            // The plugin is looked up by the CodedLightRandomize id, so this entry is absent when
            // that plugin is missing even though CodedLight is reported.
            var pluginInterface = PluginLoader.FindPlugin(FeatureSet.CodedLightRandomize.FeatureId);

            if (pluginInterface == null)
            {
                return;
            }

            var vm = pluginInterface.GetViewModel(featVersion, null, null);

            var dh = pluginInterface.GetDataHandler(vm, null, null);

            IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

            var feature = new FeatureSettings(FeatureSet.CodedLightRandomize.FeatureId, featVersion, null);

            featureListToBuild.Add(new FeatureInfo(script, FeatureSet.CodedLightRandomize, vm, feature, privileges, ResourceReader.GetInt(0) != 0));
        }

        /// <summary>
        /// Builds the general, mode and scene entries, then their wireless and wired variants, then
        /// the module features through BuildFeatures. Only the wired helper uses the device itself.
        /// </summary>
        private void InitActiLumeAndModuleFeatures(
            List<IFeatureInfo> featureListToBuild,
            List<IFeatureSettings> deviceFeatures,
            DeviceLayerInterface.IDevice device,
            DevicePrivileges privileges,
            bool fullFunctionality)
        {
            InitActiLumeFeatures(featureListToBuild, deviceFeatures, privileges, fullFunctionality);

            InitActiLumeWirelessFeatures(featureListToBuild, deviceFeatures, privileges);

            InitActiLumeWiredFeatures(featureListToBuild, deviceFeatures, device, privileges, fullFunctionality);

            // OccupancyDaylight and FieldTaskTuning are built here as separate entries.
            // InitFttOsdhFeature may later replace the pair with one combined entry.
            var moduleFeatureSettings = new List<IFeatures>
                                                {
                                                    FeatureSet.ControlsInterfaceSelection,                                                    
                                                    FeatureSet.TouchAndDim,
                                                    FeatureSet.DaliPowerSupply,
                                                    FeatureSet.SrPowerSupply,
                                                    FeatureSet.OccupancyDaylight,
                                                    FeatureSet.FieldTaskTuning,
                                                    FeatureSet.Lcu2070,
                                                    FeatureSet.Lcu2071,
                                                    FeatureSet.DloDls,
                                                    FeatureSet.OsGlb,
                                                    FeatureSet.StepDimming,
                                                    FeatureSet.SrBridgeLoadSpecification,
                                                    FeatureSet.SrBridgeZtvOutput,
                                                    FeatureSet.SrBridgeRelaySwitchedOutput,
                                                    FeatureSet.DwellTime,
                                                    FeatureSet.Lpt,
                                                    FeatureSet.Fcc,
                                                };

            BuildFeatures(moduleFeatureSettings, ref featureListToBuild, deviceFeatures, privileges);
        }

        /// <summary>
        /// Creates the general entry directly, without a plugin, when the device reports it. It
        /// then creates one mode entry and one scene entry per reported setting that has a
        /// FeatureIdExtension.
        /// </summary>
        private void InitActiLumeFeatures(
            List<IFeatureInfo> featureListToBuild,
            List<IFeatureSettings> deviceFeatures,
            DevicePrivileges privileges,
            bool fullFunctionality)
        {
            // OrderBy on the nullable extension puts settings without an extension first. The loop
            // below then skips them, so the modes are processed by ascending extension.
            var actiLumeModes = deviceFeatures.Where(f => f.FeatureId == FeatureSet.ActiLumeMode.FeatureId).OrderBy(f => f.FeatureIdExtension).ToList();

            if (deviceFeatures.Any(f => f.FeatureId == FeatureSet.ActiLumeGeneral.FeatureId))
            {
                // Single throws if the general feature is reported more than once.
                var featVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.ActiLumeGeneral.FeatureId).FeatureVersion;

                var vm = new ActiLumeGeneralViewModel(FeatureSet.ActiLumeGeneral.FeatureId, FeatureSet.ActiLumeGeneral.ShortName, fullFunctionality, featVersion, null);

                var dh = new ActiLumeGeneralDataHandler(vm);

                IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.ActiLumeGeneral, vm, featVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
            }

            foreach (var modeSetting in actiLumeModes)
            {
                if (!modeSetting.FeatureIdExtension.HasValue)
                {
                    continue;
                }

                int extension = modeSetting.FeatureIdExtension.Value;

                int featureVersion = modeSetting.FeatureVersion;

                // The extension is passed twice, once after the short name and once as the last
                // constructor argument.
                var vm = new ActiLumeModeViewModel(FeatureSet.ActiLumeMode.FeatureId, FeatureSet.ActiLumeMode.ShortName, extension, fullFunctionality, featureVersion, extension);

                var dh = new ActiLumeModeDataHandler(vm);

                // Mode and scene script handlers take their flag from a different ResourceReader
                // entry than the general entry's handler.
                IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(4) != 0);

                // The settings keep the extension, so each mode is its own entry.
                // SetFeatureTypeOnFeatureInfoList matches only id and version, so all modes of one
                // version get the same type.
                var feature = new FeatureSettings(FeatureSet.ActiLumeMode.FeatureId, featureVersion, extension);

                featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.ActiLumeMode, vm, feature, privileges, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
            }

            // Scenes follow the same pattern as modes: sorted by extension, skipped when the
            // extension is missing, and one directly constructed entry each.
            var actiLumeScenes = deviceFeatures.Where(f => f.FeatureId == FeatureSet.ActiLumeScene.FeatureId).OrderBy(f => f.FeatureIdExtension).ToList();

            foreach (var sceneSetting in actiLumeScenes)
            {
                if (!sceneSetting.FeatureIdExtension.HasValue)
                {
                    continue;
                }

                int extension = sceneSetting.FeatureIdExtension.Value;

                int featVersion = sceneSetting.FeatureVersion;

                var vm = new ActiLumeSceneViewModel(FeatureSet.ActiLumeScene.FeatureId, FeatureSet.ActiLumeScene.ShortName, extension, fullFunctionality, featVersion, extension);

                var dh = new ActiLumeSceneDataHandler(vm);

                IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(4) != 0);

                var feature = new FeatureSettings(FeatureSet.ActiLumeScene.FeatureId, sceneSetting.FeatureVersion, extension);

                featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.ActiLumeScene, vm, feature, privileges, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
            }
        }

        /// <summary>
        /// Collects the wireless mode settings that have an extension. The general entry receives
        /// those extensions, and each such mode gets its own entry.
        /// </summary>
        private void InitActiLumeWirelessFeatures(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            // Wireless mode settings are kept only if they have an extension; settings with any
            // other id are kept or dropped according to a ResourceReader flag. The result is
            // sorted by extension.
            var wirelessModes = deviceFeatures
                .Where(f => f.FeatureId == FeatureSet.ActiLumeWirelessMode.FeatureId ? f.FeatureIdExtension.HasValue : ResourceReader.GetInt(0) != 0)
                .OrderBy(f => f.FeatureIdExtension)
                .ToList();

            if (deviceFeatures.Any(f => f.FeatureId == FeatureSet.ActiLumeWirelessGeneral.FeatureId))
            {
                // The general view model gets the sorted extension numbers of the collected
                // settings. For wireless mode settings with extensions 2 and 0, the list holds 0
                // and then 2.
                var extensions = wirelessModes.Where(f => f.FeatureIdExtension.HasValue).Select(f => f.FeatureIdExtension.Value).ToList();

                // Single throws if the wireless general feature is reported more than once.
                var featVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.ActiLumeWirelessGeneral.FeatureId).FeatureVersion;

                var vm = new ActiLumeWirelessGeneralViewModel(FeatureSet.ActiLumeWirelessGeneral.FeatureId, FeatureSet.ActiLumeWirelessGeneral.ShortName, extensions, featVersion, null);

                var dh = new ActiLumeWirelessGeneralDataHandler(vm);

                IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.ActiLumeWirelessGeneral, vm, featVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
            }

            foreach (var modeSetting in wirelessModes)
            {
                // This guards settings that the ResourceReader flag kept without an extension;
                // those get no mode entry.
                if (!modeSetting.FeatureIdExtension.HasValue)
                {
                    continue;
                }

                int extension = modeSetting.FeatureIdExtension.Value;

                int featureVersion = modeSetting.FeatureVersion;

                var vm = new ActiLumeWirelessModeViewModel(FeatureSet.ActiLumeWirelessMode.FeatureId, FeatureSet.ActiLumeWirelessMode.ShortName, extension, featureVersion, extension);

                var dh = new ActiLumeWirelessModeDataHandler(vm);

                IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                // The nullable extension is passed through as is. It is known to have a value here
                // because of the check above.
                var feature = new FeatureSettings(FeatureSet.ActiLumeWirelessMode.FeatureId, featureVersion, modeSetting.FeatureIdExtension);

                featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.ActiLumeWirelessMode, vm, feature, privileges, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
            }
        }

        /// <summary>
        /// Wired modes come from the device's own Features, while the wired general and scene
        /// settings come from configFeatures. When device.Features is null, no general or mode
        /// entry is built, but scenes still are.
        /// </summary>
        private void InitActiLumeWiredFeatures(
            List<IFeatureInfo> featureListToBuild,
            List<IFeatureSettings> configFeatures,
            DeviceLayerInterface.IDevice device,
            DevicePrivileges privileges,
            bool fullFunctionality)
        {
            // The filter mirrors the wireless one but runs on device.Features. Wired mode settings
            // need an extension; other ids depend on a ResourceReader flag.
            var wiredModes = device.Features == null
                ? null
                : device.Features
                    .Where(f => f.FeatureId == FeatureSet.ActiLumeWiredMode.FeatureId ? f.FeatureIdExtension.HasValue : ResourceReader.GetInt(0) != 0)
                    .OrderBy(f => f.FeatureIdExtension)
                    .ToList();

            if (configFeatures.Any(f => f.FeatureId == FeatureSet.ActiLumeWiredGeneral.FeatureId) && wiredModes != null)
            {
                var extensions = wiredModes.Where(f => f.FeatureIdExtension.HasValue).Select(f => f.FeatureIdExtension.Value).ToList();

                // Unlike the wireless general entry, the wired general entry is created only if at
                // least one wired mode with an extension exists on the device.
                if (extensions.Any())
                {
                    var featVersion = configFeatures.Single(f => f.FeatureId == FeatureSet.ActiLumeWiredGeneral.FeatureId).FeatureVersion;

                    var vm = new ActiLumeWiredGeneralViewModel(FeatureSet.ActiLumeWiredGeneral.FeatureId, FeatureSet.ActiLumeWiredGeneral.ShortName, extensions, featVersion, null);

                    var dh = new ActiLumeWiredGeneralDataHandler(vm);

                    IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                    featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.ActiLumeWiredGeneral, vm, featVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
                }
            }

            if (wiredModes != null)
            {
                foreach (var modeSetting in wiredModes)
                {
                    if (!modeSetting.FeatureIdExtension.HasValue)
                    {
                        continue;
                    }

                    int extension = modeSetting.FeatureIdExtension.Value;

                    int featureVersion = modeSetting.FeatureVersion;

                    // Applies the same test as isOutsideGroupRange below to every listed mode,
                    // using the bounds taken from ResourceReader. The result does not depend on
                    // modeSetting, so it is the same on every iteration.
                    int modeCount = wiredModes.Count(x => !x.FeatureIdExtension.HasValue
                        ? ResourceReader.GetInt(0) != 0
                        : x.FeatureIdExtension.Value < ResourceReader.GetInt(92)
                            ? ResourceReader.GetInt(4) != 0
                            : x.FeatureIdExtension.Value > ResourceReader.GetInt(99));

                    // Below the lower bound, the result is a ResourceReader flag. Otherwise it is
                    // true only when the extension exceeds the upper bound, so extensions inside
                    // the bounds give false.
                    bool isOutsideGroupRange = extension < ResourceReader.GetInt(92)
                        ? ResourceReader.GetInt(4) != 0
                        : extension > ResourceReader.GetInt(99);

                    // All three linking flags are set from the same range test.
                    var vm = new ActiLumeWiredModeViewModel(FeatureSet.ActiLumeWiredMode.FeatureId, FeatureSet.ActiLumeWiredMode.ShortName, extension, modeCount, fullFunctionality, featureVersion, extension)
                    {
                        HasGroupBasedLinking = isOutsideGroupRange,
                        HasModeBasedLinking = isOutsideGroupRange,
                        HasGroup5 = isOutsideGroupRange
                    };

                    // The wired mode data handler is the only handler in this file that is given
                    // the device itself.
                    var dh = new ActiLumeWiredModeDataHandler(vm, device);

                    IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(4) != 0);

                    var feature = new FeatureSettings(FeatureSet.ActiLumeWiredMode.FeatureId, featureVersion, extension);

                    featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.ActiLumeWiredMode, vm, feature, privileges, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
                }
            }

            // Scenes are read from configFeatures, not from the device, so they are built even
            // when device.Features is null.
            var wiredScenes = configFeatures.Where(f => f.FeatureId == FeatureSet.ActiLumeWiredScene.FeatureId).OrderBy(f => f.FeatureIdExtension).ToList();

            foreach (var sceneSetting in wiredScenes)
            {
                if (!sceneSetting.FeatureIdExtension.HasValue)
                {
                    continue;
                }

                int featVersion = sceneSetting.FeatureVersion;

                int extension = sceneSetting.FeatureIdExtension.Value;

                var vm = new ActiLumeWiredSceneViewModel(FeatureSet.ActiLumeWiredScene.FeatureId, FeatureSet.ActiLumeWiredScene.ShortName, extension, fullFunctionality, featVersion, extension);

                var dh = new ActiLumeWiredSceneDataHandler(vm);

                IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(4) != 0);

                var feature = new FeatureSettings(FeatureSet.ActiLumeWiredScene.FeatureId, sceneSetting.FeatureVersion, extension);

                featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.ActiLumeWiredScene, vm, feature, privileges, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
            }
        }

        /// <summary>
        /// All eight lamp control features go through BuildFeatures. The list order decides the
        /// order in which matching entries are appended.
        /// </summary>
        private void InitLampControlFeatures(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            var lampControlFeatureSettings = new List<IFeatures>
                                                 {
                                                     FeatureSet.LampSelection,
                                                     FeatureSet.CloHid,
                                                     FeatureSet.Dynadim,
                                                     FeatureSet.LumiStep,
                                                     FeatureSet.LineSwitch,
                                                     FeatureSet.AmpDim,
                                                     FeatureSet.Alo,
                                                     FeatureSet.AloMin
                                                 };

            BuildFeatures(lampControlFeatureSettings, ref featureListToBuild, deviceFeatures, privileges);
        }

        /// <summary>
        /// Builds CorridorMode through its plugin with a possibly remapped version, then BurnIn and
        /// QuickLampStart through BuildFeatures.
        /// </summary>
        private void InitCorridorAndBurnInFeature(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            if (deviceFeatures.Any(f => f.FeatureId == FeatureSet.CorridorMode.FeatureId))
            {
                int featureVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.CorridorMode.FeatureId).FeatureVersion;

                // If the reported version equals one ResourceReader value, it is replaced by
                // another before the plugin creates the view model. The FeatureInfo also records
                // the replaced version, so type lookup uses it too.
                if (featureVersion == ResourceReader.GetInt(4))
                {
                    featureVersion = ResourceReader.GetInt(62);
                }

                var pluginInterface = PluginLoader.FindPlugin(FeatureSet.CorridorMode.FeatureId);

                // If the plugin is missing, CorridorMode is skipped, but BurnIn and QuickLampStart
                // are still built below.
                if (pluginInterface != null)
                {
                    var vm = pluginInterface.GetViewModel(featureVersion, null, null);

                    var dh = pluginInterface.GetDataHandler(vm, null, null);

                    IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                    featureListToBuild.Add(new FeatureInfo(script, (FeatureGenerics.DataHandler.IFileDataHandler)dh, FeatureSet.CorridorMode, vm, featureVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
                }
            }

            var burnInFeatureSettings = new List<IFeatures>
                                            {
                                                FeatureSet.BurnIn,
                                                FeatureSet.QuickLampStart
                                            };

            BuildFeatures(burnInFeatureSettings, ref featureListToBuild, deviceFeatures, privileges);
        }

        /// <summary>
        /// The lamp selection group is handled entirely by BuildFeatures, with the same plugin and
        /// permission rules as the other groups.
        /// </summary>
        private void InitLampSelectionFeatures(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            var lampSelectionAppearanceArray = new List<IFeatures>
                                                   {
                                                       FeatureSet.Emergency,
                                                       FeatureSet.LumenSelection,
                                                       FeatureSet.Dali102,
                                                       FeatureSet.CodedMains,
                                                       FeatureSet.CodedMainsReceiver,
                                                       FeatureSet.Dali202,
                                                       FeatureSet.GenericLampSelection                                                       
                                                   };

            BuildFeatures(lampSelectionAppearanceArray, ref featureListToBuild, deviceFeatures, privileges);
        }

        /// <summary>
        /// Builds the listed features through BuildFeatures, then MtpOutdoor with its own view
        /// model and data handler, which needs no plugin.
        /// </summary>
        private void InitSimplifiedMotionTailoringPlugineInterfaceFeature(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            var mtpOutdoorFeatureSettings = new List<IFeatures>
                                                {
                                                    FeatureSet.InterfaceSelection,                                                                                                      
                                                    FeatureSet.StartUpFadeTime,                                                                                                      
                                                    FeatureSet.Eol,                                                                                                       
                                                    FeatureSet.WorkingHours,
                                                    FeatureSet.MinDimLevelOneToTenVolt,                                                    
                                                    FeatureSet.MotorControl,                                                    
                                                    FeatureSet.DriverAddressing,                                                    
                                                    FeatureSet.DeviceInfo,
                                                    FeatureSet.SelfContainedEmergency,                                                    
                                                    FeatureSet.AmpDimLed,
                                                    FeatureSet.DynadimLed,
                                                };            

            BuildFeatures(mtpOutdoorFeatureSettings, ref featureListToBuild, deviceFeatures, privileges);

            if (deviceFeatures.Any(f => f.FeatureId == FeatureSet.MtpOutdoor.FeatureId))
            {
                // Single throws if MtpOutdoor is reported more than once.
                int featureVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.MtpOutdoor.FeatureId).FeatureVersion;

                var vm = new MTPOutdoorViewModel(FeatureSet.MtpOutdoor.FeatureId, FeatureSet.MtpOutdoor.ShortName, featureVersion, null);

                var dh = new MtpOutdoorDataHandler(vm);

                IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.MtpOutdoor, vm, featureVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
            }
        }

        /// <summary>
        /// Builds the color module list through BuildFeatures, then MtpIndoor and Lsi through
        /// plugins, MtpLite directly, and NtcOnLedSet last with a handler from the MtpIndoor
        /// plugin.
        /// </summary>
        private void InitColorModuleFeature(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            var mtpIndoorFeatureSettings = new List<IFeatures>
                                                {
                                                    FeatureSet.Lanralin,
                                                    FeatureSet.LanralinMultiChannel,
                                                    FeatureSet.Clo,
                                                    FeatureSet.CloMultiChannel,
                                                    FeatureSet.CloLite,
                                                    FeatureSet.ActiveCooling,
                                                    FeatureSet.MinDimLevel,   
                                                    FeatureSet.Cct,
                                                    FeatureSet.CctMultiChannel,
                                                    FeatureSet.CodedLight,
                                                    FeatureSet.OemTraceability,                                                    
                                                    FeatureSet.DriverTemperatureProtection
                                                };

            BuildFeatures(mtpIndoorFeatureSettings, ref featureListToBuild, deviceFeatures, privileges);

            if (deviceFeatures.Any(x => x.FeatureId == FeatureSet.MtpIndoor.FeatureId))
            {
                int featureVersion = deviceFeatures.Single(x => x.FeatureId == FeatureSet.MtpIndoor.FeatureId).FeatureVersion;

                var pluginInterface = PluginLoader.FindPlugin(FeatureSet.MtpIndoor.FeatureId);

                if (pluginInterface != null)
                {
                    var vm = pluginInterface.GetViewModel(featureVersion, null, null);

                    // Unlike the plugin paths for CorridorMode and Lsi, this one passes the
                    // MtpIndoor descriptor to GetDataHandler.
                    var dh = pluginInterface.GetDataHandler(vm, FeatureSet.MtpIndoor, null);

                    IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                    featureListToBuild.Add(new FeatureInfo(script, (FeatureGenerics.DataHandler.IFileDataHandler)dh, FeatureSet.MtpIndoor, vm, featureVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
                }
            }

            if (deviceFeatures.Any(f => f.FeatureId == FeatureSet.MtpLite.FeatureId))
            {
                int featureVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.MtpLite.FeatureId).FeatureVersion;

                var vm = new MTPLiteViewModel(FeatureSet.MtpLite.FeatureId, FeatureSet.MtpLite.ShortName, featureVersion, null);

                var dh = new MtpLiteDataHandler(vm);

                IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                featureListToBuild.Add(new FeatureInfo(script, dh, FeatureSet.MtpLite, vm, featureVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
            }

            if (deviceFeatures.Any(f => f.FeatureId == FeatureSet.Lsi.FeatureId))
            {
                int featureVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.Lsi.FeatureId).FeatureVersion;

                // The same kind of version remap as for CorridorMode: one ResourceReader value is
                // replaced by another before the plugin and the FeatureInfo see it.
                if (featureVersion == ResourceReader.GetInt(4))
                {
                    featureVersion = ResourceReader.GetInt(3);
                }

                var pluginInterface = PluginLoader.FindPlugin(FeatureSet.Lsi.FeatureId);

                if (pluginInterface != null)
                {
                    var vm = pluginInterface.GetViewModel(featureVersion, null, null);

                    var dh = pluginInterface.GetDataHandler(vm, null, null);

                    IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

                    featureListToBuild.Add(new FeatureInfo(script, (FeatureGenerics.DataHandler.IFileDataHandler)dh, FeatureSet.Lsi, vm, featureVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0)));
                }
            }

            // This early return is safe only because NtcOnLedSet is the last step of the method;
            // anything placed after it would be skipped whenever NtcOnLedSet is absent.
            if (!deviceFeatures.Any(f => f.FeatureId == FeatureSet.NtcOnLedSet.FeatureId))
            {
                return;
            }

            // NtcOnLedSet borrows the MtpIndoor plugin for its data handler. It needs that plugin
            // to be loaded even when the device does not report MtpIndoor.
            var pluginInterfaceNorm = PluginLoader.FindPlugin(FeatureSet.MtpIndoor.FeatureId);

            if (pluginInterfaceNorm == null)
            {
                return;
            }

            var featVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.NtcOnLedSet.FeatureId).FeatureVersion;

            // The view model is created directly. Only the data handler comes from the plugin, and
            // it receives the NtcOnLedSet descriptor.
            var vmNtc = new NtcOnLedSetViewModel(FeatureSet.NtcOnLedSet.FeatureId, FeatureSet.NtcOnLedSet.ShortName, featVersion, null);

            var dhNtc = pluginInterfaceNorm.GetDataHandler(vmNtc, FeatureSet.NtcOnLedSet, null);

            IScriptDataHandler scriptNtc = new ScriptDataHandler(dhNtc, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

            var ntcFeature = new FeatureInfo(scriptNtc, (FeatureGenerics.DataHandler.IFileDataHandler)dhNtc, FeatureSet.NtcOnLedSet, vmNtc, featVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0));

            featureListToBuild.Add(ntcFeature);
        }

        /// <summary>
        /// When Owp is reported and its plugin exists, this marks the entries built so far that
        /// belong to the version-dependent id list as OEM write-protectable. From a version
        /// threshold on, it also lists them and Owp itself in the view model before creating the
        /// data handler.
        /// </summary>
        private void InitOwpFeature(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            if (!deviceFeatures.Any(f => f.FeatureId == FeatureSet.Owp.FeatureId))
            {
                return;
            }

            int featVersion = deviceFeatures.Single(f => f.FeatureId == FeatureSet.Owp.FeatureId).FeatureVersion;

            var pluginInterface = PluginLoader.FindPlugin(FeatureSet.Owp.FeatureId);

            if (pluginInterface == null)
            {
                return;
            }

            // The cast throws InvalidCastException if the plugin returns a view model that is not
            // an OwpViewModel.
            var vm = (OwpViewModel)pluginInterface.GetViewModel(featVersion, null, null);

            // HasEnabled depends only on whether featVersion is greater than a ResourceReader
            // threshold; the comparison result is turned into 1 or 0 and compared with another
            // ResourceReader value.
            vm.HasEnabled = (featVersion > ResourceReader.GetInt(3) ? 1 : 0) == ResourceReader.GetInt(0);

            var featuresWithOwp = GetFeatureIdsInUpdateGraphByFeatureId(featVersion);

            // The entries are matched by their descriptor's FeatureId, so every entry sharing an
            // id is affected. Entries that the visibility filter removes later still had their
            // flag set here.
            foreach (var featureInfo in featureListToBuild.Where(x => featuresWithOwp.Contains(x.Feature.FeatureId)))
            {
                featureInfo.IsOemWriteProtectable = ResourceReader.GetInt(4) != 0;

                // Below this version threshold, entries are only flagged and never added to
                // vm.Features.
                if (featVersion < ResourceReader.GetInt(62))
                {
                    continue;
                }

                vm.Features.Add(new OwpFeature(featureInfo.Feature.FeatureId, ResourceReader.GetInt(0) != 0));
            }

            // At or above the same threshold, Owp lists itself after the other features. For
            // versions below it, vm.Features gets nothing added by this method.
            if (featVersion >= ResourceReader.GetInt(62))
            {
                vm.Features.Add(new OwpFeature(FeatureSet.Owp.FeatureId, ResourceReader.GetInt(0) != 0));
            }

            // The data handler is created after vm.Features has been filled, with the permissions
            // derived for the Owp id.
            var dh = pluginInterface.GetDataHandler(vm, null, GetAccessPermissionsByFeatureId(FeatureSet.Owp.FeatureId, privileges));

            IScriptDataHandler script = new ScriptDataHandler(dh, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);

            var owpFeatureInfo = new FeatureInfo(script, (FeatureGenerics.DataHandler.IFileDataHandler)dh, FeatureSet.Owp, vm, featVersion, privileges, null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0))
            {
                IsOemWriteProtectable = ResourceReader.GetInt(4) != 0
            };

            featureListToBuild.Add(owpFeatureInfo);
        }

        /// <summary>
        /// Returns the ids that Owp covers for a version, built in cumulative tiers. A base of
        /// seven ids grows at each ResourceReader threshold the version reaches, and the method
        /// returns at the first threshold it misses.
        /// </summary>
        private List<string> GetFeatureIdsInUpdateGraphByFeatureId(int featureVersion)
        {
            var featureIds = new List<string>
                                 {
                                     FeatureSet.AloMin.FeatureId,
                                     FeatureSet.Lanralin.FeatureId,
                                     FeatureSet.MtpIndoor.FeatureId,
                                     FeatureSet.MtpOutdoor.FeatureId,
                                     FeatureSet.Clo.FeatureId,
                                     FeatureSet.CloLite.FeatureId,
                                     FeatureSet.LumenSelection.FeatureId
                                 };

            // A version below the first threshold returns only the seven base ids.
            if (featureVersion < ResourceReader.GetInt(3))
            {
                return featureIds;
            }

            featureIds.Add(FeatureSet.MinDimLevelOneToTenVolt.FeatureId);

            // Passing the first check but not this one returns 8 ids. Passing this one adds the 21
            // ids below, for 29.
            if (featureVersion < ResourceReader.GetInt(62))
            {
                return featureIds;
            }

            featureIds.Add(FeatureSet.Dynadim.FeatureId);

            featureIds.Add(FeatureSet.DynadimLed.FeatureId);
            featureIds.Add(FeatureSet.LineSwitch.FeatureId);

            featureIds.Add(FeatureSet.CorridorMode.FeatureId);
            featureIds.Add(FeatureSet.AmpDim.FeatureId);

            featureIds.Add(FeatureSet.TouchAndDim.FeatureId);
            featureIds.Add(FeatureSet.Eol.FeatureId);

            featureIds.Add(FeatureSet.StartUpFadeTime.FeatureId);
            featureIds.Add(FeatureSet.MinDimLevel.FeatureId);

            featureIds.Add(FeatureSet.CodedLight.FeatureId);
            featureIds.Add(FeatureSet.LumiStep.FeatureId);

            featureIds.Add(FeatureSet.SrPowerSupply.FeatureId);
            featureIds.Add(FeatureSet.OemTraceability.FeatureId);

            featureIds.Add(FeatureSet.WorkingHours.FeatureId);
            featureIds.Add(FeatureSet.ResetModulesValuesCommand.FeatureId);

            featureIds.Add(FeatureSet.Alo.FeatureId);
            featureIds.Add(FeatureSet.Emergency.FeatureId);

            featureIds.Add(FeatureSet.MtpLite.FeatureId);
            featureIds.Add(FeatureSet.ActiveCooling.FeatureId);

            featureIds.Add(FeatureSet.Cct.FeatureId);
            featureIds.Add(FeatureSet.Lsi.FeatureId);

            // Stopping here returns 29 ids. Passing this threshold adds CodedMains for 30, and the
            // next check decides whether StepDimming makes 31.
            if (featureVersion < ResourceReader.GetInt(21))
            {
                return featureIds;
            }

            featureIds.Add(FeatureSet.CodedMains.FeatureId);

            if (featureVersion < ResourceReader.GetInt(52))
            {
                return featureIds;
            }

            featureIds.Add(FeatureSet.StepDimming.FeatureId);

            // This last threshold has no early return; a version that reaches it adds
            // DriverTemperatureProtection as a 32nd id.
            if (featureVersion >= ResourceReader.GetInt(32))
            {
                featureIds.Add(FeatureSet.DriverTemperatureProtection.FeatureId);
            }

            return featureIds;
        }

        /// <summary>
        /// Replaces the OccupancyDaylight and FieldTaskTuning features with a combined
        /// FttOsdh feature when both are present in a supported version
        /// </summary>
        /// <param name="featureList"></param>
        private void InitFttOsdhFeature(List<IFeatureInfo> featureList, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            // Finds the first OccupancyDaylight setting whose version passes a ResourceReader
            // threshold test. Settings with other ids are matched or not according to a
            // ResourceReader flag.
            var occDaySetting = deviceFeatures.FirstOrDefault(t => t.FeatureId == FeatureSet.OccupancyDaylight.FeatureId
                ? (t.FeatureVersion < ResourceReader.GetInt(3) ? 1 : 0) == ResourceReader.GetInt(0)
                : ResourceReader.GetInt(0) != 0);
            // FieldTaskTuning is found the same way, with its own ResourceReader threshold for the
            // version test.
            var fieldTaskSetting = deviceFeatures.FirstOrDefault(t => t.FeatureId == FeatureSet.FieldTaskTuning.FeatureId
                ? (t.FeatureVersion < ResourceReader.GetInt(4) ? 1 : 0) == ResourceReader.GetInt(0)
                : ResourceReader.GetInt(0) != 0);

            // If either qualifying setting is missing, the two separate entries stay in the list
            // unchanged.
            if (occDaySetting == null || fieldTaskSetting == null)
            {
                return;
            }

            // The built entries are found by their view model's FeatureId. If either was filtered
            // out earlier or never built because a plugin was missing, nothing changes.
            var occDayInfo = featureList.FirstOrDefault(t => t.ViewModel.FeatureId == occDaySetting.FeatureId);
            var fttOsdInfo = featureList.FirstOrDefault(t => t.ViewModel.FeatureId == fieldTaskSetting.FeatureId);

            if (occDayInfo == null || fttOsdInfo == null)
            {
                return;
            }

            // The combined view model wraps the two existing view models, OccupancyDaylight first.
            // Its version is a ResourceReader value, not either device version.
            var receivedVm = new FttOsDhViewModel(new List<FeatureGenerics.ViewModel.FeatureViewModel>() { occDayInfo.ViewModel, fttOsdInfo.ViewModel }, FeatureSet.FttOsdh.FeatureId, FeatureSet.FttOsdh.ShortName, ResourceReader.GetInt(4), null);
            // The facade takes both script handlers and both file handlers in the same order as
            // the view models, so that order has to match.
            var dataHandler = new FeatureDataHandlerFacade(FeatureSet.FttOsdh.FeatureId, new List<IScriptDataHandler>() { occDayInfo.ScriptHandler, fttOsdInfo.ScriptHandler }, new List<FeatureGenerics.DataHandler.IFileDataHandler>() { occDayInfo.FileHandler, fttOsdInfo.FileHandler }, privileges);

            // Both source entries are removed and the combined entry is appended at the end of the
            // list, not at the position the originals held.
            featureList.Remove(occDayInfo);
            featureList.Remove(fttOsdInfo);

            // This FeatureInfo overload takes the facade in place of separate script and file
            // handlers. Its version repeats the ResourceReader value used for the view model.
            var FttOsdhFeatureInfo = new FeatureInfo(dataHandler, FeatureSet.FttOsdh, receivedVm, ResourceReader.GetInt(4), null, ResourceReader.GetInt(0) != 0, (FeatureType)ResourceReader.GetInt(0));

            featureList.Add(FttOsdhFeatureInfo);
        }
        #endregion
    }
}
