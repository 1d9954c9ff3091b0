using System.Data;
using System.Linq;
using FeatureCodedMainsReceiver;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;
using CommLayer;
using NetworkLayout;

namespace FeatureCodedMainsReceiver
{
  /// <summary>
  /// Data handler for the control output byte, moving it between the model, the memory bank script
  /// and configuration files.
  /// </summary>
  class CodedMainsReceiverDataHandler : FeatureDataHandlerBase, IFileDataHandler
  {
    #region Constructor
    public CodedMainsReceiverDataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.CodedMainsReceiver)
    {
    }
    #endregion

    #region Model - More specific pointers
    /// <summary>
    /// Get specific model (instead of base)
    /// </summary>
    private CodedMainsReceiverViewModelData CrntMdl
    {
      get
      {
        // The cast throws if the base model is not CodedMainsReceiverViewModelData, so the handler
        // must be built with that view model type.
        return (CodedMainsReceiverViewModelData)this.Model;
      }
    }

    /// <summary>
    /// Get specific tempModel (instead of base)
    /// </summary>
    private CodedMainsReceiverViewModelData TmpMdl
    {
      get
      {
        return (CodedMainsReceiverViewModelData)this.TempModel;
      }
    }
    #endregion

    #region Public functions

    #region SetFeatureData
    /// <summary>
    /// Sets model data per specifications in the data parameter
    /// </summary>
    /// <param name="data">Feature data</param>
    /// <param name="allowLoadingEnabled">Enables loading configuration of enabled parameters</param> 
    /// <param name="allowLoadingConfiguration">Enables loading configuration of configuration parameters</param> 
    /// <returns>New feature viewmodel containing specified values</returns>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
      // Check if databased contains required information
      if (data.ItemData.ContainsKey(FeatureSet.CodedMainsReceiver.ControlOutput) == false)
      {
        // Without the control output item there is nothing to load, so an error is raised and null
        // is returned instead of a model.
        string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
        this.InvokeErrorMessage(errorMessage);
        return null;
      }

      // Clone model, save in temp and update that
      CodedMainsReceiverViewModelData temp = (CodedMainsReceiverViewModelData)this.CrntMdl.Clone();

      // When configuration loading is not allowed the clone keeps the current values, but it is
      // still validated and returned.
      if (allowLoadingConfiguration == true)
      {
        // Suppress events from viewmodel
        temp.SuspendEvents();

        // Update the rest
        temp.ControlOutput.Value = (byte)data.ItemData[FeatureSet.CodedMainsReceiver.ControlOutput].FeatureData.Rows[0][FeatureSet.CodedMainsReceiver.ControlOutput];

        // Enable events
        temp.ResumeEvents();
      }


      // Validate feature
      temp.Validate();

      // Return cloned model with new values
      return temp;
    }
    #endregion SetFeatureData

    #region GetFeatureData
    /// <summary>
    /// Gets feature data object from specified model values
    /// </summary>
    /// <param name="allowSaving"></param>
    /// <returns>Feature data object</returns>
    public FeatureData GetFeatureData(bool allowSaving)
    {
      // An empty item is created up front so the method can return feature data without items on
      // invalid or non-saving paths.
      FeatureItemData item = new FeatureItemData();
      FeatureData featureData = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);

      // Check model validity
      if (CrntMdl.IsValid == false)
      {
        string errorMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
        this.InvokeErrorMessage(errorMessage);
        // An invalid model still returns the feature header with no items, so callers get an
        // object rather than null.
        return featureData;
      }

      // Save to database
      if (allowSaving == true)
      {
        DataTable itemtable = new DataTable(FeatureSet.CodedMainsReceiver.ControlOutput);
        itemtable.Columns.Add(FeatureSet.CodedMainsReceiver.ControlOutput, typeof(byte));
        // Exactly one row is written, which matches the reader in SetFeatureData that takes row 0
        // only.
        itemtable.Rows.Add(CrntMdl.ControlOutput.Value);
        item = new FeatureItemData()
        {
          ItemName = FeatureSet.CodedMainsReceiver.ControlOutput,
          FeatureData = itemtable
        };
        featureData.ItemData.Add(item.ItemName, item);

      }

      return featureData;
    }
    #endregion

    #region IsDataValidForSaving
    public bool IsDataValidForSaving()
    {
      // This checks the base Model, the same validity that GetFeatureData tests before saving.
      return this.Model.IsValid;
    }
    #endregion IsDataValidforSaving

    #endregion Public functions


    #region HandleDataReceived
    public override void HandleFeatureDataReceived(string featureName)
    {
      if (featureName == FeatureSet.CodedMainsReceiver.ControlOutput)
      {
        System.Data.DataTable table = this.Script.GetData(FeatureSet.CodedMainsReceiver.ControlOutput);
        // Received values go into the temp model, not the current one; row 0 is expected to hold
        // the byte added by the script read.
        this.TmpMdl.ControlOutput.Value = table.Rows[0].Field<byte>(FeatureSet.CodedMainsReceiver.ControlOutput);
      }
    }
    #endregion

    #region ReadConfiguration
    public override void ReadConfiguration()
    {
      // The cast throws if the script is not a MemoryBankScript.
      var script = (MemoryBankScript)this.Script;
      ExecuteReadWriteFunction(() => script.QueueRead(this.ReadNode), FeatureSet.CodedMainsReceiver.ControlOutput);
    }
    #endregion ReadConfiguration


    #region WriteCondifguration
    public override void WriteConfiguration()
    {
      // The value is captured now, so later edits to the model do not change what the queued write
      // sends.
      var data = this.CrntMdl.ControlOutput.Value;
      var script = (MemoryBankScript)this.Script;
      ExecuteReadWriteFunction(() => script.QueueWrite(data, this.WriteNode), FeatureSet.CodedMainsReceiver.ControlOutput);
    }
    #endregion WriteCondifguration
  }
}
