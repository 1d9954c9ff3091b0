/*
 * Exposes a 1-10 V minimum dim level feature as a plugin and converts its stored data between
 * feature versions 1 and 5. The plugin class maps script ids to script objects and hands view
 * model setup to a data handler and a mapper. For conversion, ConversionPossible is checked first;
 * ConvertData then picks upgrade or downgrade. Those chain single-version steps that add or remove
 * named item tables in the data's ItemData. Each step sets FeatureVersion before the next check
 * reads it.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using System.Data;
using Utility;

namespace FeatureMinDimLevel1To10V
{
    public class FeatureMinDimLevel1To10V : IFeaturePlugin
    {
        public string FeatureId { get { return FeatureSet.MinDimLevelOneToTenVolt.FeatureId; } }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
        {
            // The `as` cast gives the handler null when the view model is of any other type.
            return new MinDimLevelDataHandler(viewModel as MinDimLevel1To10VViewModel);
        }

        public FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager)
        {
            // Each known script id maps to exactly one script class; any other id falls through to
            // the null return.
            if (scriptId == FeatureInfo.TurnOn) return new EnabledDimmingFeature(commManager);
            if (scriptId == FeatureInfo.ReadState) return new CurveSelectionController(commManager);
            if (scriptId == FeatureInfo.ReadMax) return new DimToOffValuesFeature(commManager);
            if (scriptId == FeatureInfo.ReadMin) return new MinDimLevelBankFeature(commManager);
            if (scriptId == FeatureInfo.WriteMin) return new MinDimLevelValueSetter(commManager);

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            return new MinDimLevel1To10VViewModel(FeatureSet.MinDimLevelOneToTenVolt.FeatureId, FeatureSet.MinDimLevelOneToTenVolt.ShortName, featureVersion, null);
        }

        public void InitializeViewModel(DeviceLayerInterface.IDeviceProperties properties, FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
            MinDimFeatureMapper.SyncViewModel(properties, viewModel);
        }
    }
}

internal class MinDimLevelConverter : IFeatureConversion
{
    /// <summary>
    /// Curve selection values that stop a conversion from version 5 to a lower version.
    /// </summary>
    private const byte ONE_TO_NINE_REVERSED_LINEAR_INDEX = 4;
    private const byte ZERO_TO_FIVE_REVERSED_LINEAR_INDEX = 5;

    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        // The dim-to-off and curve checks run before the range checks, so both versions must be
        // within 1 to 5 and neither check may object. Example: version 4 data with dim-to-off
        // enabled and target 3 returns false.
        if (!CheckForCorrectDimToOffValues(data, targetVersion)) return false;

        if (data.FeatureVersion < 1) return false;
        if (data.FeatureVersion > 5) return false;
        if (targetVersion < 1) return false;
        return targetVersion <= 5;
    }

    private bool CheckForCorrectDimToOffValues(FeatureData data, int targetVersion)
    {
        // Going below version 4 removes the DimToOffValues table, so an enabled dim-to-off setting
        // would be lost. Only the first row is read, and data without the item passes.
        if (data.FeatureVersion >= 4 && targetVersion < 4)
        {
            if (data.ItemData.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues))
            {
                FeatureItemData item = data.ItemData[FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues];
                if (item.FeatureData.Rows[0].Field<bool>(FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff)) return false;
            }
        }

        if (data.FeatureVersion == 5 && targetVersion < 5)
        {
            // This reads the item without a ContainsKey check, so version 5 data must carry a
            // CurveSelection item.
            FeatureItemData item = data.ItemData[FeatureSet.MinDimLevelOneToTenVolt.CurveSelection];
            byte value = item.FeatureData.Rows[0].Field<byte>(FeatureSet.MinDimLevelOneToTenVolt.CurveSelection);
            if (value == ONE_TO_NINE_REVERSED_LINEAR_INDEX) return false;
            else if (value == ZERO_TO_FIVE_REVERSED_LINEAR_INDEX) return false;
        }

        return true;
    }

    public void ConvertData(FeatureData data, int targetVersion, System.Collections.Generic.List<string> warnings)
    {
        // Equal versions leave the data untouched.
        if (data.FeatureVersion < targetVersion)
        {
            UpgradeData(data, targetVersion);
        }
        else if (data.FeatureVersion > targetVersion)
        {
            DowngradeData(data, targetVersion);
        }
    }

    private static void UpgradeData(FeatureData data, int targetVersion)
    {
        // Each step raises FeatureVersion by one, so the following condition sees the new value,
        // and the target guards stop the chain. Example: 1 to 3 runs 1→2, then 2→3 (3 > 2), then
        // stops because 3 > 3 is false. The first step needs no guard because an upgrade target is
        // always above the current version.
        if (data.FeatureVersion == 1) ConvertFromVersion1To2(data);
        if (data.FeatureVersion == 2 && targetVersion > 2) ConvertFromVersion2To3(data);
        if (data.FeatureVersion == 3 && targetVersion > 3) ConvertFromVersion3To4(data);
        if (data.FeatureVersion == 4 && targetVersion > 4) ConvertFromVersion4To5(data);
    }

    private static void DowngradeData(FeatureData data, int targetVersion)
    {
        // Mirror of the upgrade chain. Example: 5 to 2 runs 5→4, 4→3 and 3→2, then stops because 2
        // < 2 is false.
        if (data.FeatureVersion == 5) ConvertFromVersion5To4(data);
        if (data.FeatureVersion == 4 && targetVersion < 4) ConvertFromVersion4To3(data);
        if (data.FeatureVersion == 3 && targetVersion < 3) ConvertFromVersion3To2(data);
        if (data.FeatureVersion == 2 && targetVersion < 2) ConvertFromVersion2To1(data);
    }

    private static void ConvertFromVersion1To2(FeatureData data)
    {
        data.FeatureVersion = 2;
        // Version 2 adds an Enabled item that defaults to true.
        AddTableForEnabled(data);
    }

    private static void ConvertFromVersion2To3(FeatureData data)
    {
        data.FeatureVersion = 3;
        // Data that came up from version 1 already has the Enabled item from the 1→2 step. Each
        // table is added only when missing, which also avoids a duplicate-key exception from Add.
        if (!data.ItemData.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.Enabled))
        {
            AddTableForEnabled(data);
        }
        if (!data.ItemData.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.CurveSelection))
        {
            AddTableForCurveSelection(data);
        }
    }

    private static void ConvertFromVersion3To4(FeatureData data)
    {
        data.FeatureVersion = 4;
        // Adds dim-to-off settings that default to disabled, with fade texts from the resource
        // strings.
        AddTableForDimToOffValues(data);
    }

    private static void ConvertFromVersion4To5(FeatureData data)
    {
        // No tables change here; only the version number moves.
        data.FeatureVersion = 5;
    }

    private static void ConvertFromVersion5To4(FeatureData data)
    {
        data.FeatureVersion = 4;
        // Version 5 data that came through the 3→4 step already has this table, so it is added
        // only when absent.
        if (!data.ItemData.ContainsKey(FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues))
        {
            AddTableForDimToOffValues(data);
        }
    }

    private static void ConvertFromVersion4To3(FeatureData data)
    {
        data.FeatureVersion = 3;
        // ConversionPossible has already refused this step when dim-to-off was enabled.
        data.ItemData.Remove(FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues);
    }

    private static void ConvertFromVersion3To2(FeatureData data)
    {
        data.FeatureVersion = 2;
        data.ItemData.Remove(FeatureSet.MinDimLevelOneToTenVolt.CurveSelection);
        // Enabled is removed and then rebuilt with its default of true, so a stored false does not
        // survive the drop to version 2.
        data.ItemData.Remove(FeatureSet.MinDimLevelOneToTenVolt.Enabled);
        AddTableForEnabled(data);
    }

    private static void ConvertFromVersion2To1(FeatureData data)
    {
        data.FeatureVersion = 1;
        // Version 1 data carries no Enabled item.
        data.ItemData.Remove(FeatureSet.MinDimLevelOneToTenVolt.Enabled);
    }

    private static void AddTableForCurveSelection(FeatureData data)
    {
        DataTable table = new DataTable(FeatureSet.MinDimLevelOneToTenVolt.CurveSelection);
        table.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.CurveSelection, typeof(byte));
        // One row with curve value 0 is the default selection.
        table.Rows.Add(new object[] { 0 });

        FeatureItemData item = new FeatureItemData();
        item.ItemName = FeatureSet.MinDimLevelOneToTenVolt.CurveSelection;
        item.FeatureData = table;
        data.ItemData.Add(item.ItemName, item);
    }

    private static void AddTableForDimToOffValues(FeatureData data)
    {
        DataTable table = new DataTable(FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues);
        table.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.EnabledDimToOff, typeof(bool));
        table.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.FadeOnTime, typeof(string));
        table.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.FadeOffTime, typeof(string));
        // Row values follow the column order: dim-to-off disabled, fade-on text, fade-off text.
        table.Rows.Add(new object[] { false, FeatureMinDimLevel1To10V.Strings.FeatureText14, FeatureMinDimLevel1To10V.Strings.FeatureText11 });

        FeatureItemData item = new FeatureItemData();
        item.ItemName = FeatureSet.MinDimLevelOneToTenVolt.DimToOffValues;
        item.FeatureData = table;
        data.ItemData.Add(item.ItemName, item);
    }

    private static void AddTableForEnabled(FeatureData data)
    {
        DataTable table = new DataTable(FeatureSet.MinDimLevelOneToTenVolt.Enabled);
        table.Columns.Add(FeatureSet.MinDimLevelOneToTenVolt.Enabled, typeof(bool));
        // A single row holding true, so a converted feature starts out enabled.
        table.Rows.Add(new object[] { true });

        FeatureItemData item = new FeatureItemData();
        item.ItemName = FeatureSet.MinDimLevelOneToTenVolt.Enabled;
        item.FeatureData = table;
        data.ItemData.Add(item.ItemName, item);
    }
}
