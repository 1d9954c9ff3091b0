using System;
using System.Data;

using Utility;
using Utility.Types;

using FeatureGenerics;
using CommLayerInterface;
using NetworkLayout;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;
using FeatureDwellTime;

/// <summary>
/// Handles the dwell-time feature, which has two boolean items, active and enabled, each stored on
/// the device and in files as a one-column, one-row table.
/// </summary>
class DwellTimeDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public DwellTimeDataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.DwellTime) { }
    

    /// <summary>
    /// Typed views of the base models; the casts assume the base was built with dwell-time view
    /// model data.
    /// </summary>
    private DwellTimeViewModelData model { get { return (DwellTimeViewModelData)this.Model; } }
    private DwellTimeViewModelData tempModel { get { return (DwellTimeViewModelData)this.TempModel; } }


            
    public bool IsDataValidForSaving()
    {
        return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
        // This empty container is what both early exits hand back, so callers receive no item
        // tables when the model is invalid or saving is off.
        FeatureData data = new FeatureData(this.FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
        ///Check if the feature data is valid. If invalid, report it and return the empty data.
        if (!model.IsValid)
        {
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId);                
            string details = null;
            this.InvokeErrorMessage(message, details);
            return data;
        }
        
        /// Check if saving is disabled. If yes, return the empty data.
        if (!allowSaving) { return data; }
        
        // Table, column and item all share the item name, and SetFeatureData reads the value back
        // by that same name from row 0.
        DataTable dataTableActive = new DataTable(FeatureSet.DwellTime.Active);            
        FeatureItemData feActive = new FeatureItemData()
        {
            ItemName = FeatureSet.DwellTime.Active,                
            FeatureData = dataTableActive
        };
        dataTableActive.Columns.Add(FeatureSet.DwellTime.Active, typeof(bool));
        data.ItemData.Add(feActive.ItemName, feActive);
        // Exactly one row goes in, so readers can rely on Rows[0].
        dataTableActive.Rows.Add(model.Active.Value);
        

        DataTable dataTableEnabled = new DataTable(FeatureSet.DwellTime.Enabled);
        FeatureItemData feEnabled = new FeatureItemData()
        {
            ItemName = FeatureSet.DwellTime.Enabled,
            FeatureData = dataTableEnabled
        };
        dataTableEnabled.Columns.Add(FeatureSet.DwellTime.Enabled, typeof(bool));
        data.ItemData.Add(feEnabled.ItemName, feEnabled);
        dataTableEnabled.Rows.Add(model.Enabled.Value);

        return data;
    }

    /// <summary>
    /// Returns a validated clone rather than changing the bound model, or null when either item is
    /// missing. When configuration loading is off, the clone keeps the current values.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        /// Check the validity of the input.
        if (!data.ItemData.ContainsKey(FeatureSet.DwellTime.Active) ||
            !data.ItemData.ContainsKey(FeatureSet.DwellTime.Enabled))
        {
            string message = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId);                
            string details = null;
            this.InvokeErrorMessage(message, details);
            return null;
        }
        
        /// Since we are going to be changing the model which some other view may bind to, we don't want to update the properties one at time. Instead, we will modify a new instance of the model.
        /// Step 1: Clone the current instance of the model.
        /// NOTE: If the actual model is used throughout, the UI will show partially updated values, and it will look bad. Any exception while loading the data will also leave the UI in a bad state.
        /// Step 2: Update the values of the clone with the new values.
        DwellTimeViewModelData modelCloned = (DwellTimeViewModelData)this.model.Clone();

        if (allowLoadingConfiguration)
        {
            FeatureItemData feItemActive = data.ItemData[FeatureSet.DwellTime.Active];
            // Throws if the table has no rows or the cell is not a bool; since only the clone has
            // been touched, the live model stays as it was.
            modelCloned.Active.Value = (bool)feItemActive.FeatureData.Rows[0][FeatureSet.DwellTime.Active];

            FeatureItemData feItemEnabled = data.ItemData[FeatureSet.DwellTime.Enabled];
            modelCloned.Enabled.Value = (bool)feItemEnabled.FeatureData.Rows[0][FeatureSet.DwellTime.Enabled];    
        }
        // Validation runs even when nothing was loaded, so the returned model always has a fresh
        // validity state.
        modelCloned.Validate();

        return modelCloned;
    }

    public override void ReadConfiguration()
    {
        var script = (DwellTimeScript)this.Script;
        // The enabled value is tracked under the Values name, which is the name
        // HandleFeatureDataReceived checks to refresh the enabled setting.
        this.ExecuteReadWriteFunction(() => {script.ReadEnabled(ReadNode);}, FeatureSet.DwellTime.Values);
        this.ExecuteReadWriteFunction(() => {script.ReadActive(ReadNode);}, FeatureSet.DwellTime.Active);
    }       

    public override void WriteConfiguration()
    {            
        var script = (DwellTimeScript)this.Script;
        // Convert.ToByte maps true to 1 and false to 0, matching the read side, which treats only
        // 0x01 as true.
        byte dataActive = Convert.ToByte(model.Active.Value);
        byte dataValues = Convert.ToByte(model.Enabled.Value);
        this.ExecuteReadWriteFunction(() => { script.WriteEnabled(new byte[] { dataValues }, WriteNode); }, FeatureSet.DwellTime.Values);
        this.ExecuteReadWriteFunction(() => { script.WriteActive(new byte[] { dataActive }, WriteNode); }, FeatureSet.DwellTime.Active);
    }

    /// <summary>
    /// Results go into the temporary model; a Values notification is read from the Enabled table
    /// because the script fills that table for the Values action.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
        if (featureName == FeatureSet.DwellTime.Active)
        {
            DataTable dataTable = Script.GetData(FeatureSet.DwellTime.Active);
            tempModel.Active.Value = (bool)dataTable.Rows[0][FeatureSet.DwellTime.Active];
        }

        if (featureName == FeatureSet.DwellTime.Values)
        {
            DataTable dataTable = Script.GetData(FeatureSet.DwellTime.Enabled);
            tempModel.Enabled.Value = (bool)dataTable.Rows[0][FeatureSet.DwellTime.Enabled];
        }
    }
    
}
