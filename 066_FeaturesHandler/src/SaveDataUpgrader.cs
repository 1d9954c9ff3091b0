/// <summary>Upgrades save data from older file versions to the current version.</summary>
internal static class SaveDataUpgrader
{
    #region Constants
    /// <summary>
    /// Lower bound for IsVersionSupported. At 0, any non-negative version passes the lower check,
    /// so only the upper bound can reject a file.
    /// </summary>
    private const int MIN_SUPPORTED_VERSION = 0;
    private const string LAMP_SELECTION = "LampSelection";
    private const string LAMP_SELECTION_SELECTED_LAMP = "SelectedLamp";
    private const string LAMP_SELECTION_AVAILABLE_LAMPS = "AvailableLamps";
    private const string LAMP_SELECTION_NONE = "None";

    /// <summary>
    /// Feature ids of the temperature protection feature. UpdateVersion1 assigns the V2 outdoor or
    /// indoor id. UpdateVersion1 and UpdateVersion3 then match MTP_V2_INDOOR to reshape its Values
    /// table.
    /// </summary>
    private const string MTP_V0 = "TemperatureProtectionLEDOutdoor";
    private const string MTP_V1 = "TemperatureProtection";
    private const string MTP_V2_OUTDOOR = "MTPOutdoor";
    private const string MTP_V2_INDOOR = "MTPIndoor";
    /// <summary>
    /// Item key of the temperature protection table that UpdateVersion1 rebuilds and UpdateVersion3
    /// extends.
    /// </summary>
    private const string MTP_VALUES = "Values";
    private const string MTP_HIGH_TEMP_PERC = "HighTempPerc";

    private const string MTP_DIM_START = "DimStart";
    private const string MTP_DIM_STOP = "DimStop";
    private const string MTP_DIM_SWITCH_OFF = "SwitchOff";
    private const string MTP_BETA = "Beta";
    private const string MTP_R = "R";
    private const string MTP_RESISTANCE = "Resistance";
    private const string MTP_CUSTOM_RESISTANCE = "Custom";

    private const string DYNADIM_LED = "DynadimmerLED";
    private const string DYNADIM_LED_SCENES = "Scenes";
    private const string DYNADIM_LED_SCENE_HOUR_V0 = "SceneHour";
    private const string DYNADIM_LED_SCENE_MINUTE_V0 = "SceneMinute";
    private const string DYNADIM_LED_SCENE_LEVEL_V0 = "SceneLevel";
    private const string DYNADIM_LED_SCENE_HOUR_V1 = "Hour";
    private const string DYNADIM_LED_SCENE_MINUTE_V1 = "Minute";
    private const string DYNADIM_LED_SCENE_LEVEL_V1 = "DimLevel";
    private const string DYNADIM_LED_TIME_BASED = "TimeBased";

    private const string CORRIDOR_MODE = "CorridorMode";
    private const string CORRIDOR_MODE_NORMAL_LEVEL = "NormalLevel";
    private const string CORRIDOR_MODE_BACKGROUND_LEVEL = "BackgroundLevel";
    private const string EMERGENCY = "Emergency";
    private const string EMERGENCY_IN_ARC_POWER = "EmergencyLevelInArcPower";

    private const string EOL_V2 = "OLI";
    private const string EOL_V3 = "EOL";

    //Constants for ActiLume
    private const string ACTILUME_GENERAL = "ActiLumeGeneral";
    private const string ACTILUME_GENERAL_VALUES = "Values";
    private const string ACTILUME_GENERAL_SEND_HVAC_MESSAGES = "SendHvacMessages";

    private const string ACTILUME_MODE = "ActiLumeMode";
    private const string ACTILUME_SCENE = "ActiLumeScene";
    private const string ACTILUME_WIRELESS_MODE = "ActiLumeMode";

    /// <summary>
    /// Item key and column name of the single-value wired mode table that UpdateVersion2 converts
    /// for the wired scene feature.
    /// </summary>
    private const string ACTILUME_WIRED_MODE = "ActiLumeWiredMode";
    private const string ACTILUME_WIRED_GENERAL_VALUES = "GeneralValues";
    private const string ACTILUME_WIRED_GROUP_VALUES = "GroupValues";
    private const string ACTILUME_WIRED_MODE_GRACE_TIMER = "GraceTimer";
    private const string ACTILUME_WIRED_MODE_GRACE_FADING = "GraceFading";
    private const string ACTILUME_WIRED_MODE_RETENTION_TIME = "RetentionTime";
    private const string ACTILUME_WIRED_SCENE = "ActiLumeWiredScene";
    /// <summary>
    /// Item key of the wired scene table that UpdateActiLumeWiredModes extends with a fifth row.
    /// </summary>
    private const string ACTILUME_WIRED_SCCENE_VALUES = "Values";

    /// <summary>
    /// Item keys and legacy text values that UpdateSelectableInterface matches in column 0 and
    /// replaces with feature ids.
    /// </summary>
    private const string INTERFACE_SELECTION_AVAILABLE_INTERFACES = "AvailableInterfaces";
    private const string INTERFACE_SELECTION_OVERRIDE_INTERFACES = "OverrideInterfaces";
    private const string INTERFACE_SELECTION_LINESWITCH = "Line switch";
    private const string INTERFACE_SELECTION_ONETOTENV = "1-10V";

    private const string DALI_POWER_SUPPLY = "DaliPowerSupply";
    private const string SR_POWER_SUPPLY = "SrPowerSupply";
    #endregion

    #region DeviceManager
    /// <summary>
    /// The check is inclusive at both ends. A file is accepted only if its version lies between
    /// MIN_SUPPORTED_VERSION and SaveData.SAVE_DATA_VERSION. A file written with a higher version
    /// fails, because no step here can read it.
    /// </summary>
    internal static bool IsVersionSupported(FeatureGenerics.FileHandler.SaveData data)
    {
        return data.Version >= MIN_SUPPORTED_VERSION 
            && data.Version <= FeatureGenerics.FileHandler.SaveData.SAVE_DATA_VERSION;
    }

    /// <summary>
    /// Runs the upgrade steps as a chain. Each step acts only when data.Version equals one exact
    /// value, and raises it by one. A file enters at its own version and passes through every later
    /// step in call order. For example, a version 3 file skips the first three steps, becomes 4 in
    /// UpdateVersion3, then 5, 6 and so on, ending at 10 in UpdateOema. device is dereferenced on
    /// every call. warnings only collects messages added by UpdateVersion1.
    /// </summary>
    internal static void UpgradeSaveData(FeatureGenerics.FileHandler.SaveData data, bool ledOutdoor, 
        DeviceLayerInterface.IDevice device, System.Collections.Generic.List<string> warnings)
    {
        // A file already at the current version skips the whole chain. A higher version also skips
        // it, since the comparison is strictly less-than.
        if (data.Version < FeatureGenerics.FileHandler.SaveData.SAVE_DATA_VERSION)
        {
            // The order of these calls must not change. Each step's guard matches only the version
            // the step before it wrote, so a reordered call would find the wrong version and do
            // nothing.
            UpdateVersion0(data);
            UpdateVersion1(data, ledOutdoor, warnings);
            UpdateVersion2(data);
            UpdateVersion3(data);
            UpdateVersion4(data);
            UpdateActiLumeWiredModes(data, device.DisplayName, device.Version);
            UpdateSelectableInterface(data);
            UpdateActiLumeWiredGroups(data);
            // The "as" cast gives null when the device properties do not implement the interface.
            // UpdateInterfaceSelectionFeatures reads this argument only when it falls back to the
            // device's own interface list.
            UpdateInterfaceSelectionFeatures(data, device.DeviceProperties as DeviceLayerInterface.FeatureProperties.IPropertiesInterfaceSelection);
            UpdateOema(data);
        }

        // This runs outside the version check, so the minimum dim level clamp applies on every
        // load, including files that are already current.
        UpdateMtp(data, device.DeviceProperties as DeviceLayerInterface.FeatureProperties.IPropertiesMtpIndoor);
    }

    /// <summary>
    /// Moves a version 0 file to 1. It renames one feature id, and rebuilds one item table of
    /// another feature into three int columns. Two stored columns are copied and a third level is
    /// rescaled.
    /// </summary>
    private static void UpdateVersion0(FeatureGenerics.FileHandler.SaveData data)
    {
        if (data.Version != 0)
            return;

        data.Version = 1;

        // Only properties of each feature are changed, never the Features collection itself, so
        // enumerating it while editing is allowed.
        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            // The continue after the rename keeps the renamed feature out of the table rebuild
            // below. The new id is the one UpdateVersion1 looks for next.
            if (feature.FeatureId == StringResolver.GetString(460))
            {
                feature.FeatureId = StringResolver.GetString(1580);
                continue;
            }

            if (feature.FeatureId != StringResolver.GetString(1538))
                continue;

            // No ContainsKey check is made, so this feature must already hold the item. Each
            // stored cell read below must hold a boxed int, because unboxing another type throws
            // InvalidCastException.
            FeatureGenerics.DataHandler.FeatureItemData item = feature.ItemData[StringResolver.GetString(1648)];
            // A fresh table replaces the old one whole at the end of the loop. Any stored column
            // not copied into it is dropped.
            System.Data.DataTable dataTable = new System.Data.DataTable(StringResolver.GetString(1648));
            dataTable.Columns.Add(StringResolver.GetString(1657), typeof(int));
            dataTable.Columns.Add(StringResolver.GetString(1660), typeof(int));
            dataTable.Columns.Add(StringResolver.GetString(13126), typeof(int));

            foreach (System.Data.DataRow row in item.FeatureData.Rows)
            {
                // The level is divided by a resource value and rounded with Math.Round's default
                // to-even rule. A quotient of 2.5 becomes 2, and 3.5 becomes 4.
                int level = (int)System.Math.Round((int)row[StringResolver.GetString(1637)] / ResourceReader.GetDouble(1));
                // Values are passed in the order the three columns were added. The copied cells
                // keep their stored values.
                dataTable.Rows.Add(row[StringResolver.GetString(1646)], row[StringResolver.GetString(1624)], level);
            }

            item.FeatureData = dataTable;
        }
    }

    /// <summary>
    /// Convert temperatures to resistances and add missing data tables.
    /// </summary>
    private static void UpdateVersion1(FeatureGenerics.FileHandler.SaveData data, bool ledOutdoor, System.Collections.Generic.List<string> warnings)
    {
        // The guard makes the step run only on version 1 data, which is exactly the output of
        // UpdateVersion0.
        if (data.Version != 1)
            return;

        data.Version = 2;

        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            // The id matched here was produced by the rename in UpdateVersion0. ledOutdoor decides
            // which of the two V2 ids the feature receives.
            if (feature.FeatureId == StringResolver.GetString(1580))
            {
                feature.FeatureId = ledOutdoor ? MTP_V2_OUTDOOR : MTP_V2_INDOOR;

                // Only the indoor variant has its stored temperatures converted. The outdoor
                // variant keeps its table as it is.
                if (!ledOutdoor)
                {
                    System.Data.DataTable dataTable = new System.Data.DataTable();
                    dataTable.Columns.Add(StringResolver.GetString(5224), typeof(int));
                    dataTable.Columns.Add(StringResolver.GetString(5215), typeof(int));
                    dataTable.Columns.Add(StringResolver.GetString(5207), typeof(int));
                    dataTable.Columns.Add(StringResolver.GetString(1723), typeof(int));

                    // The level column is copied unchanged. Each of the three temperature cells is
                    // unboxed as int, widened to double, and turned into an int resistance by
                    // Utility.Calculation.TemperatureToResistance with the same two resource
                    // values.
                    foreach (System.Data.DataRow row in feature.ItemData[MTP_VALUES].FeatureData.Rows)
                    {
                        int level = (int)row[StringResolver.GetString(5224)];
                        double firstTemperature = System.Convert.ToDouble((int)row[StringResolver.GetString(5215)]);
                        double secondTemperature = System.Convert.ToDouble((int)row[StringResolver.GetString(5207)]);
                        double thirdTemperature = System.Convert.ToDouble((int)row[StringResolver.GetString(1723)]);

                        int firstResistance = Utility.Calculation.TemperatureToResistance(firstTemperature, ResourceReader.GetInt(145), ResourceReader.GetInt(146), 0);
                        int secondResistance = Utility.Calculation.TemperatureToResistance(secondTemperature, ResourceReader.GetInt(145), ResourceReader.GetInt(146), 0);
                        int thirdResistance = Utility.Calculation.TemperatureToResistance(thirdTemperature, ResourceReader.GetInt(145), ResourceReader.GetInt(146), 0);

                        dataTable.Rows.Add(level, firstResistance, secondResistance, thirdResistance);
                    }

                    feature.ItemData[MTP_VALUES].FeatureData = dataTable;

                    // One warning is added for each feature converted here. A file with two such
                    // features yields two identical entries.
                    warnings.Add(FeaturesHandler.FileHandler.StringsFileHandler.ResourceTextTwo);
                }
            }

            // This is not an else branch. A feature renamed to MTP_V2_INDOOR just above is matched
            // again here in the same pass, as is one that already carried that id. Its four
            // columns then become six.
            if (feature.FeatureId == MTP_V2_INDOOR)
            {
                System.Data.DataTable dataTable = new System.Data.DataTable();
                dataTable.Columns.Add(StringResolver.GetString(5224), typeof(int));
                dataTable.Columns.Add(StringResolver.GetString(5215), typeof(int));
                dataTable.Columns.Add(StringResolver.GetString(5207), typeof(int));
                dataTable.Columns.Add(StringResolver.GetString(1723), typeof(int));
                dataTable.Columns.Add(StringResolver.GetString(1706), typeof(int));
                dataTable.Columns.Add(StringResolver.GetString(1681), typeof(int));

                foreach (System.Data.DataRow row in feature.ItemData[MTP_VALUES].FeatureData.Rows)
                {
                    // The two appended cells take the same two resource values used for the
                    // conversion above, so every row gets identical values in those columns.
                    // Argument order must follow the order the columns were added.
                    dataTable.Rows.Add(
                                    (int)row[StringResolver.GetString(5224)],
                                    (int)row[StringResolver.GetString(5215)],
                                    (int)row[StringResolver.GetString(5207)],
                                    (int)row[StringResolver.GetString(1723)],
                                    ResourceReader.GetInt(145),
                                    ResourceReader.GetInt(146));
                }

                // Replacing the table whole drops any other columns the stored table had.
                feature.ItemData[MTP_VALUES].FeatureData = dataTable;
            }

            if (feature.FeatureId == StringResolver.GetString(1538))
            {
                // A bool item, defaulting to false, is added only when absent. Running this on
                // data that already has the item leaves that item untouched.
                if (!feature.ItemData.ContainsKey(StringResolver.GetString(1683)))
                {
                    System.Data.DataTable dataTable = new System.Data.DataTable(StringResolver.GetString(1683));
                    dataTable.Columns.Add(StringResolver.GetString(1683), typeof(bool));
                    dataTable.Rows.Add(false);
                    FeatureGenerics.DataHandler.FeatureItemData item = new FeatureGenerics.DataHandler.FeatureItemData
                    {
                        ItemName = StringResolver.GetString(1683),
                        FeatureData = dataTable
                    };
                    feature.ItemData.Add(StringResolver.GetString(1683), item);
                }
            }

            // Each of these two tables, if empty, gets one default row. The three values fill the
            // first three columns in order, so the stored tables must have compatible columns in
            // that order.
            if (feature.FeatureId == StringResolver.GetString(1693))
            {
                System.Data.DataTable fluorescent = feature.ItemData[StringResolver.GetString(1675)].FeatureData;
                if (fluorescent.Rows.Count == 0)
                {
                    fluorescent.Rows.Add(0, StringResolver.GetString(1782), 0);
                }

                System.Data.DataTable highIntensityDischarge = feature.ItemData[StringResolver.GetString(1789)].FeatureData;
                if (highIntensityDischarge.Rows.Count == 0)
                {
                    highIntensityDischarge.Rows.Add(0, StringResolver.GetString(1782), 0);
                }
            }
        }
    }
    
    /// <summary>
    /// Moves version 2 data to 3. Two scene features have their stored level replaced by the result
    /// of Utility.Dali.LightLevelToArcPower. One old feature id is renamed.
    /// </summary>
    private static void UpdateVersion2(FeatureGenerics.FileHandler.SaveData data)
    {
        if (data.Version != 2)
            return;

        data.Version = 3;

        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            if (feature.FeatureId == ACTILUME_SCENE)
            {
                // Reads Rows[0], so the mode table must hold at least one row whose cell is a
                // boxed int. The same string serves as both item key and column name.
                int value = Utility.Dali.LightLevelToArcPower((int)feature.ItemData[ACTILUME_MODE].FeatureData.Rows[0][ACTILUME_MODE]);

                // The rebuilt table has exactly one int column and one row. Any other column or
                // row of the old table is dropped.
                System.Data.DataTable dataTable = new System.Data.DataTable();
                dataTable.Columns.Add(ACTILUME_MODE, typeof(int));
                dataTable.Rows.Add(value);
                feature.ItemData[ACTILUME_MODE].FeatureData = dataTable;
            }

            if (feature.FeatureId == ACTILUME_WIRED_SCENE)
            {
                // The wired scene is converted in the same way, from its wired-mode item.
                int wiredValue = Utility.Dali.LightLevelToArcPower((int)feature.ItemData[ACTILUME_WIRED_MODE].FeatureData.Rows[0][ACTILUME_WIRED_MODE]);

                System.Data.DataTable wiredDataTable = new System.Data.DataTable();
                wiredDataTable.Columns.Add(ACTILUME_WIRED_MODE, typeof(int));
                wiredDataTable.Rows.Add(wiredValue);

                feature.ItemData[ACTILUME_WIRED_MODE].FeatureData = wiredDataTable;
            }

            // The match is on a literal id string. Only an exact match is renamed.
            if (feature.FeatureId == "MinDimLevel")
            {
                feature.FeatureId = StringResolver.GetString(1737);
            }

            // Set for every feature in the file, whether or not this step changed its data.
            // UpdateInterfaceSelectionFeatures later branches on this value being 1.
            feature.FeatureVersion = 1;
        }
    }

    /// <summary>
    /// Moves version 3 data to 4. It adds a missing bool item, defaulting to true, to one feature,
    /// and adds a string column to the indoor temperature protection Values table.
    /// </summary>
    private static void UpdateVersion3(FeatureGenerics.FileHandler.SaveData data)
    {
        if (data.Version != 3)
            return;
        
        data.Version = 4;

        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            if (feature.FeatureId == StringResolver.GetString(1741))
            {
                if (!feature.ItemData.ContainsKey(StringResolver.GetString(1847)))
                {
                    System.Data.DataTable dataTable = new System.Data.DataTable(StringResolver.GetString(1847));
                    dataTable.Columns.Add(StringResolver.GetString(1847), typeof(bool));
                    dataTable.Rows.Add(true);
                    FeatureGenerics.DataHandler.FeatureItemData item = new FeatureGenerics.DataHandler.FeatureItemData
                    {
                        ItemName = StringResolver.GetString(1847),
                        FeatureData = dataTable
                    };
                    feature.ItemData.Add(StringResolver.GetString(1847), item);
                }
            }

            if (feature.FeatureId == MTP_V2_INDOOR)
            {
                FeatureGenerics.DataHandler.FeatureItemData item = feature.ItemData[MTP_VALUES];
                System.Data.DataTable values = item.FeatureData;
                // There is no Contains check here, so the column must not exist yet.
                // DataColumnCollection.Add throws DuplicateNameException for a name already
                // present.
                values.Columns.Add(StringResolver.GetString(1838), typeof(string));
                // The new cell is filled only when the table has exactly one row. With zero or
                // several rows, every cell of the new column stays DBNull.
                if (values.Rows.Count != 1)
                    continue;
                values.Rows[0][StringResolver.GetString(1838)] = StringResolver.GetString(14419);
            }
        }
    }

    /// <summary>
    /// Adds the SendHvacMessages column to the ActiLumeGeneral values with false as value.
    /// </summary>
    private static void UpdateVersion4(FeatureGenerics.FileHandler.SaveData data)
    {
        // Moves version 4 data to 5. The Contains check lets the column be added at most once.
        if (data.Version != 4)
            return;

        data.Version = 5;

        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            if (feature.FeatureId == "ActiLumeGeneral")
            {
                if (!feature.ItemData["Values"].FeatureData.Columns.Contains("SendHvacMessages"))
                {
                    feature.ItemData["Values"].FeatureData.Columns.Add("SendHvacMessages", typeof(bool));
                    // Only the first row gets false, so the table must have at least one row. Any
                    // further rows keep DBNull in the new column.
                    feature.ItemData["Values"].FeatureData.Rows[0]["SendHvacMessages"] = false;
                }
            }
        }
    }

    /// <summary>
    /// Updates ActiLume wired modes to contain additional 'ActiLumeWiredModeDeviceSpecificDefaults' columns 
    /// </summary>
    private static void UpdateActiLumeWiredModes(FeatureGenerics.FileHandler.SaveData data, string typeName, string firmwareVersion)
    {
        // Moves version 5 data to 6. Defaults are resolved from the device type name and firmware
        // version before the version is raised, so an exception from either resolver leaves the
        // data at version 5.
        if (data.Version != 5)
            return;

        FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.IActiLumeWiredModeDeviceSpecificDefaults actiLumeWiredModeDeviceSpecificDefaults = WiredModeDefaultsResolver.ResolveWiredModeDefaults(typeName, firmwareVersion);
        FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults.IActiLumeWiredSceneDeviceSpecificDefaults actiLumeWiredSceneDeviceSpecificDefaults = ActiLumeWiredSceneDefaultsSelector.ResolveDefaults(typeName, firmwareVersion);

        data.Version = 6;

        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            // A feature is matched by an id prefix followed by a number. The number is parsed from
            // what remains after the prefix is removed: for prefix P, "P3" gives mode index 3. If
            // the remainder is not an integer, including an empty one, int.Parse throws
            // FormatException. Replace removes every occurrence of the prefix, not just the
            // leading one.
            if (feature.FeatureId.StartsWith(StringResolver.GetString(1803)))
            {
                int modeIndex = int.Parse(feature.FeatureId.Replace(StringResolver.GetString(1803), string.Empty));

                // The three columns are added together, keyed on the first one alone. The other
                // two are assumed absent whenever the first is.
                if (!feature.ItemData[StringResolver.GetString(1917)].FeatureData.Columns.Contains(StringResolver.GetString(12983)))
                {
                    feature.ItemData[StringResolver.GetString(1917)].FeatureData.Columns.Add(StringResolver.GetString(12983), typeof(int));
                    feature.ItemData[StringResolver.GetString(1917)].FeatureData.Columns.Add(StringResolver.GetString(12937), typeof(bool));
                    feature.ItemData[StringResolver.GetString(1917)].FeatureData.Columns.Add(StringResolver.GetString(13045), typeof(int));

                    // Only Rows[0] receives the defaults, chosen per mode index from the resolved
                    // device-specific defaults.
                    feature.ItemData[StringResolver.GetString(1917)].FeatureData.Rows[0][StringResolver.GetString(12983)] = actiLumeWiredModeDeviceSpecificDefaults.GetGraceTimer(modeIndex);
                    feature.ItemData[StringResolver.GetString(1917)].FeatureData.Rows[0][StringResolver.GetString(12937)] = actiLumeWiredModeDeviceSpecificDefaults.GetGraceFading(modeIndex);
                    feature.ItemData[StringResolver.GetString(1917)].FeatureData.Rows[0][StringResolver.GetString(13045)] = actiLumeWiredModeDeviceSpecificDefaults.GetRetentionTime(modeIndex);
                }

                // A table with exactly four rows gets a fifth one, built from the defaults at row
                // index 4. Tables with any other row count are left as they are. The arguments
                // must follow the table's column order.
                if (feature.ItemData[StringResolver.GetString(1899)].FeatureData.Rows.Count == 4)
                {
                    feature.ItemData[StringResolver.GetString(1899)].FeatureData.Rows.Add(
                        actiLumeWiredModeDeviceSpecificDefaults.GetOccupancyMode(modeIndex, 4),
                        actiLumeWiredModeDeviceSpecificDefaults.GetDaylightOverride(modeIndex, 4),
                        actiLumeWiredModeDeviceSpecificDefaults.GetDaylightSwitching(modeIndex, 4),
                        actiLumeWiredModeDeviceSpecificDefaults.GetDaylightRegulation(modeIndex, 4),
                        actiLumeWiredModeDeviceSpecificDefaults.GetDaylightRegulationOffset(modeIndex, 4),
                        actiLumeWiredModeDeviceSpecificDefaults.GetSwitchOnLevel(modeIndex, 4));
                }

                // Create FeatureIdExtension from the feature id extension to increase compatibility with other versions.
                // The feature id extension can be used to identify a feature group (I.e. all scenes to a mode).
                feature.FeatureIdExtension = int.Parse(feature.FeatureId.Replace(StringResolver.GetString(1803), string.Empty));
                // The id is overwritten only after the extension is parsed from it. After this
                // line the number is kept only in FeatureIdExtension, so each mode shares one id
                // and is told apart by that value.
                feature.FeatureId = StringResolver.GetString(1803);
            }
            else if (feature.FeatureId.StartsWith(StringResolver.GetString(1879)))
            {
                // Parsed the same way as the mode index, with the same FormatException rule.
                int sceneIndex = int.Parse(feature.FeatureId.Replace(StringResolver.GetString(1879), string.Empty));

                // A fifth row is added only when exactly four are stored, using the defaults for
                // index 4.
                if (feature.ItemData[ACTILUME_WIRED_SCCENE_VALUES].FeatureData.Rows.Count == 4)
                {
                    feature.ItemData[ACTILUME_WIRED_SCCENE_VALUES].FeatureData.Rows.Add(
                        actiLumeWiredSceneDeviceSpecificDefaults.GetDimBehavior(sceneIndex, 4),
                        actiLumeWiredSceneDeviceSpecificDefaults.GetDimLevel(sceneIndex, 4));
                }

                // Create FeatureIdExtension from the feature id extension to increase compatibility with other versions.
                // The feature id extension can be used to identify a feature group (I.e. all scenes to a mode).
                feature.FeatureIdExtension = int.Parse(feature.FeatureId.Replace(StringResolver.GetString(1879), string.Empty));
                feature.FeatureId = StringResolver.GetString(1879);
            }
            else if (feature.FeatureId.StartsWith(StringResolver.GetString(1864)))
            {
                // Create FeatureIdExtension from the feature id extension to increase compatibility with other versions.
                // The feature id extension can be used to identify a feature group (I.e. all scenes to a mode).
                feature.FeatureIdExtension = int.Parse(feature.FeatureId.Replace(StringResolver.GetString(1864), string.Empty));
                // For this prefix and the next, only the id is split into a bare id and a numeric
                // extension; no data table is changed. Because this is an else-if chain, a feature
                // matching several prefixes is handled only by the first.
                feature.FeatureId = StringResolver.GetString(1864);
            }
            else if (feature.FeatureId.StartsWith(StringResolver.GetString(1975)))
            {
                // Create FeatureIdExtension from the feature id extension to increase compatibility with other versions.
                // The feature id extension can be used to identify a feature group (I.e. all scenes to a mode).
                feature.FeatureIdExtension = int.Parse(feature.FeatureId.Replace(StringResolver.GetString(1975), string.Empty));
                feature.FeatureId = StringResolver.GetString(1975);
            }
        }
    }

    /// <summary>
    /// Moves version 6 data to 7. In the two interface selection features, legacy text values in
    /// column 0 of the stored lists are replaced by feature ids.
    /// </summary>
    private static void UpdateSelectableInterface(FeatureGenerics.FileHandler.SaveData data)
    {
        if (data.Version != 6)
            return;

        data.Version = 7;

        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            // Every other feature is skipped. Both item keys are then checked with ContainsKey, so
            // either feature may hold one list, both, or neither.
            if (feature.FeatureId != Utility.FeatureSet.ControlsInterfaceSelection.FeatureId
                && feature.FeatureId != Utility.FeatureSet.InterfaceSelection.FeatureId)
            {
                continue;
            }

            //Controls interface selection
            if (feature.ItemData.ContainsKey(INTERFACE_SELECTION_AVAILABLE_INTERFACES))
            {
                foreach (System.Data.DataRow row in feature.ItemData[INTERFACE_SELECTION_AVAILABLE_INTERFACES].FeatureData.Rows)
                {
                    // Rows holding neither legacy value are kept as they are. ToString on a DBNull
                    // cell gives an empty string, which matches neither value.
                    if (row[0].ToString() == INTERFACE_SELECTION_LINESWITCH)
                    {
                        row[0] = Utility.FeatureSet.LineSwitch.FeatureId;
                    }
                    else if (row[0].ToString() == INTERFACE_SELECTION_ONETOTENV)
                    {
                        row[0] = Utility.FeatureSet.MinDimLevelOneToTenVolt.FeatureId;
                    }
                }
            }

            //Interface selection
            if (feature.ItemData.ContainsKey(INTERFACE_SELECTION_OVERRIDE_INTERFACES))
            {
                // In the override list, only the line switch value is converted. A 1-10V value
                // here is left unchanged.
                foreach (System.Data.DataRow row in feature.ItemData[INTERFACE_SELECTION_OVERRIDE_INTERFACES].FeatureData.Rows)
                {
                    if (row[0].ToString() == INTERFACE_SELECTION_LINESWITCH)
                    {
                        row[0] = Utility.FeatureSet.LineSwitch.FeatureId;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Adds the daylight regulation cutoff column to the ActiLume wired modes.
    /// </summary>
    private static void UpdateActiLumeWiredGroups(FeatureGenerics.FileHandler.SaveData data)
    {
        // Moves version 7 data to 8. It matches the bare wired mode id that
        // UpdateActiLumeWiredModes produced, so that step must have run first.
        if (data.Version != 7)
            return;

        data.Version = 8;

        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            if (feature.FeatureId == Utility.FeatureSet.ActiLumeWiredMode.FeatureId)
            {
                if (!feature.ItemData[Utility.FeatureSet.ActiLumeWiredMode.GeneralValues].FeatureData.Columns.Contains(Utility.FeatureSet.ActiLumeWiredMode.DaylightRegulationCutoff))
                {
                    feature.ItemData[Utility.FeatureSet.ActiLumeWiredMode.GeneralValues].FeatureData.Columns.
                        Add(Utility.FeatureSet.ActiLumeWiredMode.DaylightRegulationCutoff, typeof(byte));
                    // The value is set only on the first row, which must exist, and is cast to
                    // byte to match the column type.
                    feature.ItemData[Utility.FeatureSet.ActiLumeWiredMode.GeneralValues].FeatureData.Rows[0][Utility.FeatureSet.ActiLumeWiredMode.DaylightRegulationCutoff] = (byte)1;
                }
            }
        }
    }

    /// <summary>
    /// Updates Interface Selection features FeatureData (mainly adding possible interfaces)
    /// </summary>
    private static void UpdateInterfaceSelectionFeatures(FeatureGenerics.FileHandler.SaveData data, DeviceLayerInterface.FeatureProperties.IPropertiesInterfaceSelection properties)
    {
        // Moves version 8 data to 9. The stored int index of the selected interface is turned into
        // the interface's name, by rebuilding the list that the index referred to.
        if (data.Version != 8)
            return;

        data.Version = 9;

        // The interface lookup is used only when both device name and version are stored.
        // Otherwise, or when the lookup returns an empty list, the device properties supply the
        // names.
        bool deviceInfoKnown = data.DeviceInfo.DeviceName != null && data.DeviceInfo.DeviceVersion != null;
        
        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            if (feature.FeatureId == Utility.FeatureSet.ControlsInterfaceSelection.FeatureId)
            {
                int selectedIndex = (int)feature.ItemData[Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface].
                    FeatureData.Rows[0][Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface];

                System.Collections.Generic.List<string> valid;
                // Building a separate list means AddRange copies the names, so the list taken from
                // the properties or the lookup is not changed.
                System.Collections.Generic.List<string> availableInterfaces = new System.Collections.Generic.List<string>();

                if (deviceInfoKnown)
                {
                    valid = InterfaceDeviceLookup.GetInterfaceNames(data.DeviceInfo);
                    if (!System.Linq.Enumerable.Any(valid))
                        valid = properties.AvailableInterfaces;
                }
                else
                    valid = properties.AvailableInterfaces;

                // Files whose feature version is 1 had one fixed entry before the names and
                // another after them. For later versions, the leading entry is added only when a
                // particular name is missing from the valid list.
                if (feature.FeatureVersion == 1)
                {
                    availableInterfaces.Add(StringResolver.GetString(14983));
                    availableInterfaces.AddRange(valid);
                    availableInterfaces.Add(StringResolver.GetString(2044));
                }
                else
                {
                    if (!valid.Contains(StringResolver.GetString(15088)))
                        availableInterfaces.Add(StringResolver.GetString(14983));

                    availableInterfaces.AddRange(valid);
                }

                // An index beyond the end falls back to 0. With three valid names in a version 1
                // feature, the list holds five entries, so a stored index of 6 is reset to 0.
                if (availableInterfaces.Count - 1 < selectedIndex)
                    selectedIndex = 0;
                string str = availableInterfaces[selectedIndex];
                // The column's type changes from int to string by removing and re-adding it. The
                // table ends with exactly one row holding the selected name.
                feature.ItemData[Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface].FeatureData.Clear();
                feature.ItemData[Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface].FeatureData.Columns.Remove(Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface);
                feature.ItemData[Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface].FeatureData.Columns.Add(Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface, typeof(string));
                feature.ItemData[Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface].FeatureData.Rows.Add(str);
            }

            // This rename is separate from the block above, so it is checked for every feature.
            if (feature.FeatureId == StringResolver.GetString(2022))
            {
                feature.FeatureId = StringResolver.GetString(2006);
            }
        }
    }

    /// <summary>
    /// Convert power supply values in the enabled features.
    /// </summary>
    private static void UpdateOema(FeatureGenerics.FileHandler.SaveData data)
    {
        // Moves version 9 data to 10. The traceability feature version goes from 3 to 5, and
        // enabled DALI power supply entries in the OWP feature become SR power supply entries.
        if (data.Version != 9)
            return;

        data.Version = 10;

        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            // Only feature version 3 is raised. Other versions of this feature are left as they
            // are.
            if (feature.FeatureId == Utility.FeatureSet.OemTraceability.FeatureId && feature.FeatureVersion == 3)
            {
                feature.FeatureVersion = 5;
            }

            if (feature.FeatureId == Utility.FeatureSet.Owp.FeatureId)
            {
                if (feature.ItemData.ContainsKey(Utility.FeatureSet.Owp.EnabledFeatures))
                {
                    System.Data.DataTable enabledFeatures = feature.ItemData[Utility.FeatureSet.Owp.EnabledFeatures].FeatureData;
                    for (int index = 0; index < enabledFeatures.Rows.Count; index++)
                    {
                        // Equals on the boxed cell compares string values. A DBNull cell or any
                        // other id does not match, so it is kept.
                        if (enabledFeatures.Rows[index][Utility.FeatureSet.Owp.EnabledFeatures].Equals(Utility.FeatureSet.DaliPowerSupply.FeatureId))
                        {
                            enabledFeatures.Rows[index][Utility.FeatureSet.Owp.EnabledFeatures] = Utility.FeatureSet.SrPowerSupply.FeatureId;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Raises the stored level in the first Values row of each indoor temperature protection
    /// feature to the device's minimum dim level, leaving higher levels as they are. With a minimum
    /// of 10, a stored 5 becomes 10 and a stored 12 stays 12.
    /// </summary>
    private static void UpdateMtp(FeatureGenerics.FileHandler.SaveData data, DeviceLayerInterface.FeatureProperties.IPropertiesMtpIndoor properties)
    {
        // properties is the result of an "as" cast and is null for a device without these
        // properties. Such a device, like one that reports no minimum dim level, leaves every
        // stored level unchanged.
        int? startFrom = properties?.MinimumDimLevel;

        if (startFrom == null)
        {
            return;
        }

        foreach (FeatureGenerics.DataHandler.FeatureData feature in data.Features)
        {
            if (!feature.FeatureId.Equals(Utility.FeatureSet.MtpIndoor.FeatureId))
            {
                continue;
            }

            // A feature whose table lacks the level column is skipped. When the column is present,
            // Rows[0] must exist for the read below.
            if (!feature.ItemData[Utility.FeatureSet.MtpIndoor.Values].FeatureData.Columns.Contains(StringResolver.GetString(5224)))
            {
                continue;
            }

            // Comparing int with int? uses the lifted operator. startFrom is known to be non-null
            // here, so this is a plain comparison.
            if ((int)feature.ItemData[Utility.FeatureSet.MtpIndoor.Values].FeatureData.Rows[0][StringResolver.GetString(5224)] >= startFrom)
            {
                continue;
            }

            feature.ItemData[Utility.FeatureSet.MtpIndoor.Values].FeatureData.Rows[0][StringResolver.GetString(5224)] = startFrom.Value;
        }
    }
    #endregion
}
