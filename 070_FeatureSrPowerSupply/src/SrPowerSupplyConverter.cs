/*
 * Moves stored power supply feature data between versions 0 and 1. Upgrading adds four boolean
 * items that default to true when they are missing. Downgrading only resets the version number and
 * leaves those items in place. A downgrade to 0 is allowed only when the feature is disabled or
 * none of the four items exist. ConvertData does not check the version range itself, so
 * ConversionPossible is meant to be called first.
 */
using System;
using CommLayer;
using System.Collections.Generic;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System.Data;
using DeviceLayerInterface;
using Utility;
using static Utility.FeatureSet;

internal class SrPowerSupplyConverter : IFeatureConversion
{
    public bool ConversionPossible(FeatureData data, int targetVersion)
    {
        int currentVersion = data.FeatureVersion;
        // Both versions must lie in 0..1. For example, current 1 and target 2 gives false before
        // any item is looked at.
        bool isPossible = (currentVersion >= 0 && currentVersion <= 1)
                && (targetVersion >= 0 && targetVersion <= 1);
        // Only a downgrade to 0 adds the item check. Current 1 with target 0 is allowed only if
        // IsDisabledOrWithoutNewItems returns true.
        if (currentVersion > targetVersion && targetVersion == 0)
        {
            isPossible &= IsDisabledOrWithoutNewItems(data);
        }
        return isPossible;
    }
    public void
    ConvertData(FeatureData data, int targetVersion, List<string> warnings)
    {
        // Equal versions take the else branch. With target 0 nothing happens. With 1 to 1, any
        // missing v1 items are still added.
        if (data.FeatureVersion > targetVersion)
        {
            ConvertDataFromV1ToV0(data, targetVersion);
        }
        else
        {
            ConvertDataFromV0ToV1(data, targetVersion);
        }
    }
    private static bool IsDisabledOrWithoutNewItems(FeatureData data)
    {
        bool isDisabled = false;
        if (data.ItemData.ContainsKey(SrPowerSupply.Enabled))
        {
            // Reads the first row of the Enabled table. A missing Enabled item leaves isDisabled
            // false.
            isDisabled = ((Convert.ToBoolean(data.ItemData[SrPowerSupply.Enabled].FeatureData.Rows[0][SrPowerSupply.Enabled]) == false));
        }
        // True only when none of the four v1-only items is present.
        bool hasNoNewItems = !(data.ItemData.ContainsKey(SrPowerSupply.SrPsuCurrentSelect)
                || data.ItemData.ContainsKey(SrPowerSupply.SrPsuAutoDisable)
                || data.ItemData.ContainsKey(SrPowerSupply.SrPsuHeartBeat)
                || data.ItemData.ContainsKey(SrPowerSupply.SrPsuLastGasp));
        // Either condition is enough. For example, Enabled true with SrPsuLastGasp present gives
        // false and blocks the downgrade.
        return isDisabled | hasNoNewItems;
    }
    private static void
    ConvertDataFromV0ToV1(FeatureData data, int targetVersion)
    {
        if (targetVersion > 0)
        {
            AddDataFromV0ToV1(data);
        }

    }

    private static void
    ConvertDataFromV1ToV0(FeatureData data, int targetVersion)
    {
        // Changes data only for a stored version of 1 going below 1. Other combinations fall
        // through unchanged.
        if (data.FeatureVersion == 1 && targetVersion < 1)
        {
            ConvertToV0FromV1(data);
        }
    }


    private static void AddDataFromV0ToV1(FeatureData data)
    {
        // The version is set before the items are added. Each Add helper skips items that already
        // exist, so a repeated upgrade keeps existing values.
        data.FeatureVersion = 1;
        AddSrPsuCurrentSelect(data);
        AddSrPsuAutoDisable(data);
        AddSrPsuHeartBeat(data);
        AddSrPsuLastGasp(data);
    }

    private static void
    ConvertToV0FromV1(FeatureData data)
    {
        // Only the number changes. The v1 items stay in ItemData.
        data.FeatureVersion = 0;
    }

    private static void
    AddSrPsuCurrentSelect(FeatureData data)
    {
        FeatureItemData itemData;
        // An existing item is kept as is, so its value survives and Add never meets a duplicate
        // key.
        if (!data.ItemData.ContainsKey(SrPowerSupply.SrPsuCurrentSelect))
        {
            // Builds a one-column, one-row bool table named after the item, the same shape that
            // IsDisabledOrWithoutNewItems reads for Enabled through Rows[0][name].
            DataTable table = new DataTable(SrPowerSupply.SrPsuCurrentSelect);
            table.Columns.Add(SrPowerSupply.SrPsuCurrentSelect, typeof(bool));
            table.Rows.Add(true);
            itemData = new FeatureItemData
            {
                ItemName = SrPowerSupply.SrPsuCurrentSelect,
                FeatureData = table
            };
            data.ItemData.Add(itemData.ItemName, itemData);
        }
    }

    private static void
    AddSrPsuHeartBeat(FeatureData data)
    {
        FeatureItemData itemData;
        // Same pattern as AddSrPsuCurrentSelect: the heartbeat item is added with default true
        // only when absent.
        if (!data.ItemData.ContainsKey(SrPowerSupply.SrPsuHeartBeat))
        {
            DataTable table = new DataTable(SrPowerSupply.SrPsuHeartBeat);
            table.Columns.Add(SrPowerSupply.SrPsuHeartBeat, typeof(bool));
            table.Rows.Add(true);
            itemData = new FeatureItemData
            {
                ItemName = SrPowerSupply.SrPsuHeartBeat,
                FeatureData = table
            };
            data.ItemData.Add(itemData.ItemName, itemData);
        }
    }

    private static void
    AddSrPsuAutoDisable(FeatureData data)
    {
        FeatureItemData itemData;
        // The auto-disable item is added with default true only when absent.
        if (!data.ItemData.ContainsKey(SrPowerSupply.SrPsuAutoDisable))
        {
            DataTable table = new DataTable(SrPowerSupply.SrPsuAutoDisable);
            table.Columns.Add(SrPowerSupply.SrPsuAutoDisable, typeof(bool));
            table.Rows.Add(true);
            itemData = new FeatureItemData
            {
                ItemName = SrPowerSupply.SrPsuAutoDisable,
                FeatureData = table
            };
            data.ItemData.Add(itemData.ItemName, itemData);
        }
    }

    private static void
    AddSrPsuLastGasp(FeatureData data)
    {
        FeatureItemData itemData;
        // The last-gasp item is added with default true only when absent.
        if (!data.ItemData.ContainsKey(SrPowerSupply.SrPsuLastGasp))
        {
            DataTable table = new DataTable(SrPowerSupply.SrPsuLastGasp);
            table.Columns.Add(SrPowerSupply.SrPsuLastGasp, typeof(bool));
            table.Rows.Add(true);
            itemData = new FeatureItemData
            {
                ItemName = SrPowerSupply.SrPsuLastGasp,
                FeatureData = table
            };
            data.ItemData.Add(itemData.ItemName, itemData);
        }
    }
}
