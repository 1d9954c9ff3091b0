/*
 * Bridges the SR power supply model to saved feature files and to device communication.
 * GetFeatureData turns Model into one single-row DataTable per item, and SetFeatureData turns such
 * tables back into a new model after running SrPowerSupplyConverter. The Read and Write methods
 * wrap script calls in actions that are handed to ExecuteReadWriteFunction.
 * HandleFeatureDataReceived copies values reported by the script into TempModel, not Model. The
 * four configuration settings go to the device as a byte array in the order CurrentSelect,
 * AutoDisable, HeartBeat, LastGasp.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureSrPowerSupply;
using System;
using System.Collections.Generic;
using System.Data;
using Utility;

internal class SrPowerSupplyDataHandler : FeatureGenerics.DataHandler.FeatureDataHandlerBase, FeatureGenerics.DataHandler.IFileDataHandler
{
    public SrPowerSupplyDataHandler(SrPowerSupplyViewModel model) : base(model, FeatureSet.SrPowerSupply) { }
    
    /// <summary>
    /// Casts Model on every access. The constructor only accepts an SrPowerSupplyViewModel, which
    /// derives from this data type, so the cast matches what was passed in.
    /// </summary>
    private SrPowerSupplyViewModelData ModelData
    {
        get
        {
            return ((SrPowerSupplyViewModelData)(this.Model));
        }
    }
    
    /// <summary>
    /// Values read from the device are stored here by HandleFeatureDataReceived, so they stay apart
    /// from the model that is edited and saved.
    /// </summary>
    private SrPowerSupplyViewModelData TempModelData
    {
        get
        {
            return ((SrPowerSupplyViewModelData)(this.TempModel));
        }
    }
    
    /// <summary>
    /// Whether the data can be saved depends only on the model's own IsValid flag; nothing else is
    /// checked here.
    /// </summary>
    public bool IsDataValidForSaving()
    {
        return this.Model.IsValid;
    }
    
    public FeatureGenerics.DataHandler.FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureGenerics.DataHandler.FeatureItemData enabledItem;
        FeatureGenerics.DataHandler.FeatureItemData currentSelectItem;
        FeatureGenerics.DataHandler.FeatureItemData autoDisableItem;
        FeatureGenerics.DataHandler.FeatureItemData heartBeatItem;
        FeatureGenerics.DataHandler.FeatureItemData lastGaspItem;
        // The result is created before the validity check. An invalid model therefore still
        // returns a FeatureData with id, extension and version but no items, after the error is
        // reported.
        FeatureGenerics.DataHandler.FeatureData result = new FeatureGenerics.DataHandler.FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);
        if (!this.Model.IsValid)
        {
            base.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId), null);
            return result;
        }
        DataTable dataTable;
        dataTable = new DataTable();
        // The Enabled table is created without a table name, unlike the other four. Lookups use
        // ItemName as the dictionary key, not the table name.
        dataTable.Columns.Add(FeatureSet.SrPowerSupply.Enabled, typeof(bool));
        dataTable.Rows.Add(new object[] {
                    this.Model.FeatureEnabled});
        enabledItem = new FeatureGenerics.DataHandler.FeatureItemData()
        {
            ItemName = FeatureSet.SrPowerSupply.Enabled,
            FeatureData = dataTable};
        result.ItemData.Add(enabledItem.ItemName, enabledItem);
        // Version 0 files carry only the Enabled item, so the four settings are left out for those
        // models.
        if (this.Model.FeatureVersion < 1) {
            return result;
        }
        // A setting is saved only when its Has flag is set. For example, with HasHeartBeat false a
        // version 1 result holds Enabled, CurrentSelect, AutoDisable and LastGasp.
        if (ModelData.HasCurrentSelect) {
            dataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuCurrentSelect);
            dataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuCurrentSelect, typeof(bool));
            dataTable.Rows.Add(new object[] {
                        ModelData.CurrentSelect.Value});
            currentSelectItem = new FeatureGenerics.DataHandler.FeatureItemData()
            {
                ItemName = FeatureSet.SrPowerSupply.SrPsuCurrentSelect,
                FeatureData = dataTable};
            result.ItemData.Add(currentSelectItem.ItemName, currentSelectItem);
        }
        if (ModelData.HasAutoDisable) {
            dataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuAutoDisable);
            dataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuAutoDisable, typeof(bool));
            dataTable.Rows.Add(new object[] {
                        ModelData.AutoDisable.Value});
            autoDisableItem = new FeatureGenerics.DataHandler.FeatureItemData()
            {
                ItemName = FeatureSet.SrPowerSupply.SrPsuAutoDisable,
                FeatureData = dataTable};
            result.ItemData.Add(autoDisableItem.ItemName, autoDisableItem);
        }
        if (ModelData.HasHeartBeat) {
            dataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuHeartBeat);
            dataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuHeartBeat, typeof(bool));
            dataTable.Rows.Add(new object[] {
                        ModelData.HeartBeat.Value});
            heartBeatItem = new FeatureGenerics.DataHandler.FeatureItemData()
            {
                ItemName = FeatureSet.SrPowerSupply.SrPsuHeartBeat,
                FeatureData = dataTable};
            result.ItemData.Add(heartBeatItem.ItemName, heartBeatItem);
        }
        if (ModelData.HasLastGasp) {
            dataTable = new DataTable(FeatureSet.SrPowerSupply.SrPsuLastGasp);
            dataTable.Columns.Add(FeatureSet.SrPowerSupply.SrPsuLastGasp, typeof(bool));
            dataTable.Rows.Add(new object[] {
                        ModelData.LastGasp.Value});
            lastGaspItem = new FeatureGenerics.DataHandler.FeatureItemData()
            {
                ItemName = FeatureSet.SrPowerSupply.SrPsuLastGasp,
                FeatureData = dataTable};
            result.ItemData.Add(lastGaspItem.ItemName, lastGaspItem);
        }
        return result;
    }
    
    /// <summary>
    /// Returns a newly filled model, or null after reporting an error. The model is built from
    /// ModelData.Clone(), and the ItemData lookups and row casts below can still throw.
    /// </summary>
    public FeatureGenerics.ViewModel.FeatureViewModel SetFeatureData(FeatureGenerics.DataHandler.FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        FeatureGenerics.DataHandler.FeatureItemData enabledItem;
        FeatureGenerics.DataHandler.FeatureItemData dummyItem;
        // Enabled must be present for every version; without it nothing else is read.
        if (!data.ItemData.ContainsKey(FeatureSet.SrPowerSupply.Enabled))
        {
            base.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
            return null;
        }
        int fromVersion;
        // The converter receives the version of the current model, not data.FeatureVersion.
        fromVersion = this.Model.FeatureVersion;
        FeatureGenerics.Interfaces.IFeatureConversion conversion = new SrPowerSupplyConverter();
        bool conversionRequiered;
        conversionRequiered = conversion.ConversionPossible(data, fromVersion);
        // Loading fails both when the converter reports it cannot handle the data and when
        // ConvertData throws. The message list it fills is not used afterwards.
        if ((conversionRequiered != false)) {
            System.Collections.Generic.List<string> dummy = new System.Collections.Generic.List<string>();
            try {
                conversion.ConvertData(data, fromVersion, dummy);
            }
            catch (System.Exception) {
                base.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_LoadedDataIsNotValid, data.FeatureId), null);
                return null;
            }
        }
        else {
            base.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, data.FeatureId, data.FeatureVersion), null);
            return null;
        }
        // All loaded values are written into the clone, not into ModelData directly.
        SrPowerSupplyViewModelData newModel = ((SrPowerSupplyViewModelData)(ModelData.Clone()));
        enabledItem = data.ItemData[FeatureSet.SrPowerSupply.Enabled];
        // Reads the first row of the table. If the table has no rows, or the cell holds DBNull,
        // this line throws instead of returning null.
        newModel.FeatureEnabled = ((bool)(enabledItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.Enabled]));
        // The dictionary indexer throws if any of the four items is missing, so converted data for
        // version 1 must contain all four, even though saving may omit some.
        if (this.Model.FeatureVersion > 0)
        {
            dummyItem = data.ItemData[FeatureSet.SrPowerSupply.SrPsuCurrentSelect];
            newModel.CurrentSelect.Value = ((bool)(dummyItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.SrPsuCurrentSelect]));
            dummyItem = data.ItemData[FeatureSet.SrPowerSupply.SrPsuAutoDisable];
            newModel.AutoDisable.Value = ((bool)(dummyItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.SrPsuAutoDisable]));
            dummyItem = data.ItemData[FeatureSet.SrPowerSupply.SrPsuHeartBeat];
            newModel.HeartBeat.Value = ((bool)(dummyItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.SrPsuHeartBeat]));
            dummyItem = data.ItemData[FeatureSet.SrPowerSupply.SrPsuLastGasp];
            newModel.LastGasp.Value = ((bool)(dummyItem.FeatureData.Rows[0][FeatureSet.SrPowerSupply.SrPsuLastGasp]));
        }
        // Validate runs last, so the returned model's validity reflects the values it just loaded.
        newModel.Validate();
        return newModel;
    }
    
    public override void ReadEnabled()
    {
        // The item name passed along is the key under which the base class tracks this operation.
        // HandleFeatureDataReceived later receives the same key.
        this.ExecuteReadWriteFunction(new Action(this._EnabledNode_Read_CommunicationMessage), FeatureSet.SrPowerSupply.Enabled);
    }
    
    public override void WriteEnabled()
    {
        this.ExecuteReadWriteFunction(new Action(this._EnabledNode_Write_CommunicationMessage), FeatureSet.SrPowerSupply.Enabled);
    }
    
    public override void ReadConfiguration()
    {
        ReadContext context = new ReadContext();
        context.Owner = this;
        // If Script is not an SrPowerSupplyFeature, nothing is queued and no error is reported.
        // WriteConfiguration behaves the same way.
        context.Feature = this.Script as SrPowerSupplyFeature;
        if (context.Feature != null)
        {
            // Reading the configuration means resetting the feature's status tables for ReadNode,
            // under the Values key.
            this.ExecuteReadWriteFunction(new Action(context.ReadConfigurationAction), FeatureSet.SrPowerSupply.Values);
        }
    }
    
    public override void WriteConfiguration()
    {
        WriteContext context = new WriteContext();
        context.Owner = this;
        context.Feature = this.Script as SrPowerSupplyFeature;
        if (context.Feature != null)
        {
            WriteValuesClosure closure = new WriteValuesClosure();
            closure.Context = context;
            // The byte array is filled when WriteConfiguration is called, not when the action
            // runs. Convert.ToByte maps true to 1 and false to 0, so true, false, true, false
            // becomes {1, 0, 1, 0}.
            closure.Data = new byte[4];
            closure.Data[0] = Convert.ToByte(ModelData.CurrentSelect.Value);
            closure.Data[1] = Convert.ToByte(ModelData.AutoDisable.Value);
            closure.Data[2] = Convert.ToByte(ModelData.HeartBeat.Value);
            closure.Data[3] = Convert.ToByte(ModelData.LastGasp.Value);
            this.ExecuteReadWriteFunction(new Action(closure.WriteConfigurationAction), FeatureSet.SrPowerSupply.Values);
        }
    }
    
    public override void HandleFeatureDataReceived(string featureName)
    {
        // The two checks are independent. Only the Enabled and Values names change TempModel; any
        // other name is ignored.
        if (featureName == FeatureSet.SrPowerSupply.Enabled)
        {
            this.TempModelData.FeatureEnabled = ((bool)(((DataTable)(this.Script.GetData(featureName))).Rows[0][FeatureSet.SrPowerSupply.Enabled]));
        }
        if (featureName == FeatureSet.SrPowerSupply.Values)
        {
            // For Values, the four setting tables are fetched one by one from the script. Each one
            // must hold at least one row with a bool in its column.
            DataTable data = this.Script.GetData(FeatureSet.SrPowerSupply.SrPsuCurrentSelect);
            this.TempModelData.CurrentSelect.Value = ((bool)(data.Rows[0][FeatureSet.SrPowerSupply.SrPsuCurrentSelect]));
            data = this.Script.GetData(FeatureSet.SrPowerSupply.SrPsuAutoDisable);
            this.TempModelData.AutoDisable.Value = ((bool)(data.Rows[0][FeatureSet.SrPowerSupply.SrPsuAutoDisable]));
            data = this.Script.GetData(FeatureSet.SrPowerSupply.SrPsuHeartBeat);
            this.TempModelData.HeartBeat.Value = ((bool)(data.Rows[0][FeatureSet.SrPowerSupply.SrPsuHeartBeat]));
            data = this.Script.GetData(FeatureSet.SrPowerSupply.SrPsuLastGasp);
            this.TempModelData.LastGasp.Value = ((bool)(data.Rows[0][FeatureSet.SrPowerSupply.SrPsuLastGasp]));
        }
    }
    
    /// <summary>
    /// Script is cast to SrPowerSupplyScript when the action runs; a different script type throws
    /// InvalidCastException at that point.
    /// </summary>
    private void _EnabledNode_Read_CommunicationMessage()
    {
        ((SrPowerSupplyScript)(this.Script)).QueueReadEnabled(this.ReadNode);
    }
    
    private void _EnabledNode_Write_CommunicationMessage()
    {
        ((SrPowerSupplyScript)(this.Script)).QueueWriteEnabled(this.Model.FeatureEnabled, this.WriteNode);
    }
    
    /// <summary>
    /// Carries the handler and the feature so that a plain method can serve as the Action for
    /// ExecuteReadWriteFunction.
    /// </summary>
    private sealed class ReadContext
    {
        public SrPowerSupplyDataHandler Owner;
        public SrPowerSupplyFeature Feature;
        
        internal void ReadConfigurationAction()
        {
            this.Feature.ResetStatusTables(this.Owner.ReadNode);
        }
    }
    
    private sealed class WriteContext
    {
        public SrPowerSupplyDataHandler Owner;
        public SrPowerSupplyFeature Feature;
    }
    
    /// <summary>
    /// The action sends the bytes captured earlier, but reads WriteNode from the owner only when
    /// the action runs.
    /// </summary>
    private sealed class WriteValuesClosure
    {
        public byte[] Data;
        public WriteContext Context;
        
        internal void WriteConfigurationAction()
        {
            this.Context.Feature.QueueValuesWrite(this.Data, this.Context.Owner.WriteNode);
        }
    }
}
