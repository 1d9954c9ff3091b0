/*
 * Moves driver addressing settings between the view model, saved FeatureData and the device
 * script. GetFeatureData packs the current model into one-row tables for DMX address, optional
 * personality and grouping. SetFeatureData first runs loaded data through
 * DriverAddressingConverter to the model's version, then copies those tables into a validated
 * clone of the model. ReadConfiguration and WriteConfiguration drive the script item by item and
 * skip personality when the model has none. HandleFeatureDataReceived copies values the script
 * reports into TempModel rather than Model.
 */
using FeatureDriverAddressing;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Data;
using Utility;

internal class DriverAddressingDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public DriverAddressingDataHandler(DriverAddressingViewModel model) : base(model, FeatureSet.DriverAddressing)
    {
    }

    /// <summary>
    /// These properties cast Model and TempModel to this feature's data type. Saving and writing
    /// read Data, while values reported by the script go to TempData.
    /// </summary>
    private DriverAddressingViewModelData Data
    {
        get
        {
            return (DriverAddressingViewModelData) base.Model;
        }
    }

    private DriverAddressingViewModelData TempData
    {
        get
        {
            return (DriverAddressingViewModelData) base.TempModel;
        }
    }

    public bool IsDataValidForSaving()
    {
        return base.Model.IsValid;
    }

    /// <summary>
    /// Every path returns a FeatureData carrying the model's id, extension and version. Only a
    /// valid model with allowSaving set gets item tables, so an invalid model (after an error
    /// message) or a disallowed save yields an item-less object.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData data = new FeatureData(base.FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);
        if (!base.Model.IsValid)
        {
            string errorString = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, base.FeatureId);
            string caption = null;
            base.InvokeErrorMessage(errorString, caption);
            return data;
        }
        if (!allowSaving)
        {
            return data;
        }

        // The column types used here are int for the address and group values and byte for
        // personality. They must match the unboxing casts in SetFeatureData and the converter, or
        // loading throws.
        DataTable table = new DataTable(FeatureSet.DriverAddressing.DmxAddress);
        table.Columns.Add(FeatureSet.DriverAddressing.DmxAddress, typeof(int));
        table.Rows.Add(new object[] { this.Data.DmxAddress.Value });
        FeatureItemData dmxItem = new FeatureItemData {
            ItemName = FeatureSet.DriverAddressing.DmxAddress,
            FeatureData = table
        };
        data.ItemData.Add(dmxItem.ItemName, dmxItem);

        // Personality is written only when the model has one, so saved data may lack that item;
        // loading treats it as optional.
        if (this.Data.HasPersonality)
        {
            DataTable personalityTable = new DataTable(FeatureSet.DriverAddressing.Personality);
            personalityTable.Columns.Add(FeatureSet.DriverAddressing.Personality, typeof(byte));
            personalityTable.Rows.Add(new object[] { this.Data.Personality.Value });
            FeatureItemData personalityItem = new FeatureItemData {
                ItemName = FeatureSet.DriverAddressing.Personality,
                FeatureData = personalityTable
            };
            data.ItemData.Add(personalityItem.ItemName, personalityItem);
        }

        DataTable groupingTable = new DataTable(FeatureSet.DriverAddressing.Grouping);
        groupingTable.Columns.Add(FeatureSet.DriverAddressing.GroupSize, typeof(int));
        groupingTable.Columns.Add(FeatureSet.DriverAddressing.GroupAddress, typeof(int));
        groupingTable.Rows.Add(new object[] { this.Data.GroupSize.Value, this.Data.GroupAddress.Value });
        FeatureItemData groupingItem = new FeatureItemData {
            ItemName = FeatureSet.DriverAddressing.Grouping,
            FeatureData = groupingTable
        };
        data.ItemData.Add(groupingItem.ItemName, groupingItem);
        return data;
    }

    /// <summary>
    /// Returns null after showing an error when the data cannot be converted or lacks the DMX
    /// address or grouping item. Otherwise it returns a validated clone. The conversion changes the
    /// passed data itself.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        int version = base.Model.FeatureVersion;
        IFeatureConversion converter = new DriverAddressingConverter();
        if (!converter.ConversionPossible(data, version))
        {
            base.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion), null);
            return null;
        }
        try
        {
            // Any exception from conversion is reported as invalid loaded data and ends the load
            // with null.
            converter.ConvertData(data, version, new List<string>());
        }
        catch (Exception)
        {
            base.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId), null);
            return null;
        }
        if (!data.ItemData.ContainsKey(FeatureSet.DriverAddressing.DmxAddress) || !data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Grouping))
        {
            base.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, base.FeatureId), null);
            return null;
        }

        // Working on a clone leaves the live model unchanged if a cast below throws. When
        // allowLoadingConfiguration is false, the clone keeps its current values and is only
        // revalidated.
        DriverAddressingViewModelData model = (DriverAddressingViewModelData) base.Model.Clone();
        if (allowLoadingConfiguration)
        {
            FeatureItemData dmxItem = data.ItemData[FeatureSet.DriverAddressing.DmxAddress];
            model.DmxAddress.Value = (int) dmxItem.FeatureData.Rows[0][FeatureSet.DriverAddressing.DmxAddress];

            FeatureItemData groupingItem = data.ItemData[FeatureSet.DriverAddressing.Grouping];
            model.GroupSize.Value = (int) groupingItem.FeatureData.Rows[0][FeatureSet.DriverAddressing.GroupSize];
            model.GroupAddress.Value = (int) groupingItem.FeatureData.Rows[0][FeatureSet.DriverAddressing.GroupAddress];

            // Converting to version 1 removes the personality item, so in that case the clone
            // keeps its previous personality.
            if (data.ItemData.ContainsKey(FeatureSet.DriverAddressing.Personality))
            {
                FeatureItemData personalityItem = data.ItemData[FeatureSet.DriverAddressing.Personality];
                model.Personality.Value = (byte) personalityItem.FeatureData.Rows[0][FeatureSet.DriverAddressing.Personality];
            }
        }
        model.Validate();
        return model;
    }

    /// <summary>
    /// Each step runs through ExecuteReadWriteFunction tagged with its item name, and the
    /// personality step is skipped when the model has no personality.
    /// </summary>
    public override void ReadConfiguration()
    {
        DriverAddressingScript addressingScript = (DriverAddressingScript) base.Script;
        base.ExecuteReadWriteFunction(new Action(() => addressingScript.ResetDmxAddresses(this.ReadNode)), FeatureSet.DriverAddressing.DmxAddress);
        if (this.Data.HasPersonality)
        {
            base.ExecuteReadWriteFunction(new Action(() => addressingScript.ResetPersonalities(this.ReadNode)), FeatureSet.DriverAddressing.Personality);
        }
        base.ExecuteReadWriteFunction(new Action(() => addressingScript.ClearGroupings(this.ReadNode)), FeatureSet.DriverAddressing.Grouping);
    }

    public override void WriteConfiguration()
    {
        DriverAddressingScript addressingScript = (DriverAddressingScript) base.Script;
        // Each lambda reads its values from Data when ExecuteReadWriteFunction invokes it, not
        // when the action is created.
        base.ExecuteReadWriteFunction(new Action(() => addressingScript.ApplyDmxAddress(this.Data.DmxAddress.Value, this.WriteNode)), FeatureSet.DriverAddressing.DmxAddress);
        if (this.Data.HasPersonality)
        {
            base.ExecuteReadWriteFunction(new Action(() => addressingScript.ApplyPersonality(this.Data.Personality.Value, this.WriteNode)), FeatureSet.DriverAddressing.Personality);
        }
        base.ExecuteReadWriteFunction(new Action(() => addressingScript.ApplyGroup(this.Data.GroupSize.Value, this.Data.GroupAddress.Value, this.WriteNode)), FeatureSet.DriverAddressing.Grouping);
    }

    /// <summary>
    /// Only columns present in the reported table are copied, taken from its first row, so one call
    /// may update any subset of the four values. A table with no rows throws, and a column holding
    /// a type other than int, or byte for personality, fails the unboxing cast.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        DataTable data = base.Script.GetData(featureName);
        if (data.Columns.Contains(FeatureSet.DriverAddressing.DmxAddress))
        {
            this.TempData.DmxAddress.Value = (int) data.Rows[0][FeatureSet.DriverAddressing.DmxAddress];
        }
        if (data.Columns.Contains(FeatureSet.DriverAddressing.Personality))
        {
            this.TempData.Personality.Value = (byte) data.Rows[0][FeatureSet.DriverAddressing.Personality];
        }
        if (data.Columns.Contains(FeatureSet.DriverAddressing.GroupSize))
        {
            this.TempData.GroupSize.Value = (int) data.Rows[0][FeatureSet.DriverAddressing.GroupSize];
        }
        if (data.Columns.Contains(FeatureSet.DriverAddressing.GroupAddress))
        {
            this.TempData.GroupAddress.Value = (int) data.Rows[0][FeatureSet.DriverAddressing.GroupAddress];
        }
    }
}
