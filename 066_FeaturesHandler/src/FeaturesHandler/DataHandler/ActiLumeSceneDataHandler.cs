/*
 * Moves ActiLume scene group settings between the view model and two destinations: a saved file
 * and the device via the feature script. For the file, group parameters (dim level, daylight
 * enable, daylight override) are flattened into a DataTable stored under
 * FeatureSet.ActiLumeScene.Values, and loading copies rows back onto a clone of Model. Device
 * reads only queue actions. Their results arrive later through HandleFeatureDataReceived, which
 * writes into TempModel rather than Model. Table building and table applying both produce or
 * consume no rows unless Model.FullFunctionality is set.
 */
using System.Data;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Export.Feature;
using FeaturesHandler.ViewModel;
using Utility;
using FeaturesHandler.Activity;

namespace FeaturesHandler.DataHandler
{
  class ActiLumeSceneDataHandler : FeatureDataHandlerBase, IFileDataHandler
  {
    #region Constructors

    public ActiLumeSceneDataHandler(ActiLumeSceneViewModel viewModel) : base(viewModel, FeatureSet.ActiLumeScene)
    {
    }

    #endregion Constructors

    #region Properties

    /// <summary>
    /// These hide the base properties with a typed cast, so the base model must be an
    /// ActiLumeSceneViewModelData or the cast throws.
    /// </summary>
    new ActiLumeSceneViewModelData Model => (ActiLumeSceneViewModelData)base.Model;
    new ActiLumeSceneViewModelData TempModel => (ActiLumeSceneViewModelData)base.TempModel;

    #endregion Properties

    #region IFileDataHandler Members

    public bool IsDataValidForSaving()
    {
      return Model.IsValid;
    }

    public FeatureData GetFeatureData(bool allowSaving)
    {
      var featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
      // Check if feature can be saved
      if (!IsDataValidForSaving())
      {
        var message = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, FeatureId);
        InvokeErrorMessage(message, null);
        // After reporting the error, the returned FeatureData has no item data, so callers receive
        // an empty feature rather than null.
        return featureData;
      }

      // Values
      var groupData = this.BuildGroupDataTable();
      var data = new FeatureItemData
      {
        ItemName = FeatureSet.ActiLumeScene.Values,
        FeatureData = groupData
      };
      featureData.ItemData.Add(data.ItemName, data);

      return featureData;
    }

    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
      if (!data.ItemData.ContainsKey(FeatureSet.ActiLumeScene.Values))
      {
        var message = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, FeatureId);
        InvokeErrorMessage(message, null);
        return null;
      }
      // Loading works on a clone, so Model stays untouched until the caller takes the returned,
      // validated copy.
      var featureModel = (ActiLumeSceneViewModelData)Model.Clone();

      var groupData = data.ItemData[FeatureSet.ActiLumeScene.Values];
      ApplyGroupData(groupData.FeatureData, featureModel);

      featureModel.Validate();
      return featureModel;
    }

    #endregion IFileDataHandler Members

    #region IDataHandler Members

    public override void ResetConfiguration()
    {
      var sceneScript = (ActiLumeSceneFeature)Script;
      ExecuteReadWriteFunction(() => sceneScript.QueueSceneParameters(Model.Scene, WriteNode), FeatureSet.ActiLumeScene.Values);
    }

    public override void ReadConfiguration()
    {
      var sceneScript = (ActiLumeSceneFeature)Script;
      ExecuteReadWriteFunction(() => sceneScript.QueueSceneActions(Model.Scene, ReadNode), FeatureSet.ActiLumeScene.Values);
    }

    public override void WriteConfiguration()
    {
      var sceneScript = (ActiLumeSceneFeature)Script;
      // GetLightGroups sends every group regardless of FullFunctionality, unlike the file table.
      ExecuteReadWriteFunction(() => sceneScript.QueueSceneDataActions(GetLightGroups(), Model.Scene, WriteNode), FeatureSet.ActiLumeScene.Values);
    }

    public override void HandleFeatureDataReceived(string featureName)
    {
      var groupData = Script.GetData(featureName);

      // Data received under any other feature name is fetched but not applied.
      if (featureName == FeatureSet.ActiLumeScene.Values)
      {
        ApplyGroupData(groupData, TempModel);
      }
    }

    #endregion IDataHandler Members

    #region Private Methods

    private DataTable BuildGroupDataTable()
    {
      var data = new DataTable();
      // Columns
      data.Columns.Add(FeatureSet.ActiLumeScene.GroupDimLevel, typeof(int));
      data.Columns.Add(FeatureSet.ActiLumeScene.GroupEnableDaylight, typeof(bool));
      data.Columns.Add(FeatureSet.ActiLumeScene.GroupOverrideDaylight, typeof(bool));

      // With FullFunctionality off, the table keeps its three columns but gets zero rows.
      var count = Model.FullFunctionality ? Model.GroupData.Parameters.Count : 0;
      for (int i = 0; i < count; i++)
      {
        var parameter = Model.GroupData.Parameters[i];
        data.Rows.Add(parameter.DimLevel.Value, parameter.EnableDaylight.Value, parameter.OverrideDaylight.Value);
      }

      return data;
    }

    /// <summary>
    /// Copies each group's current values in order, so list index i matches Parameters[i].
    /// </summary>
    private System.Collections.Generic.List<SceneData> GetLightGroups()
    {
      var lightGroups = new System.Collections.Generic.List<SceneData>();
      foreach (var parameter in Model.GroupData.Parameters)
      {
        var group = new SceneData
        {
          Level = parameter.DimLevel.Value,
          EnableDaylight = parameter.EnableDaylight.Value,
          OverrideDaylight = parameter.OverrideDaylight.Value
        };
        lightGroups.Add(group);
      }
      return lightGroups;
    }

    private void ApplyGroupData(DataTable groupData, ActiLumeSceneViewModelData model)
    {
      // FullFunctionality is read from Model, not from the model argument. Rows map to parameters
      // by index, so the table must not have more rows than Parameters. For example, 3 rows over 4
      // groups updates groups 0 to 2 and leaves group 3 unchanged.
      var count = Model.FullFunctionality ? groupData.Rows.Count : 0;
      for (int i = 0; i < count; i++)
      {
        // Field<T> casts to the column's stored type, so a null cell in these value-type columns
        // would throw.
        model.GroupData.Parameters[i].DimLevel.Value = groupData.Rows[i].Field<int>(FeatureSet.ActiLumeScene.GroupDimLevel);
        model.GroupData.Parameters[i].EnableDaylight.Value = groupData.Rows[i].Field<bool>(FeatureSet.ActiLumeScene.GroupEnableDaylight);
        model.GroupData.Parameters[i].OverrideDaylight.Value = groupData.Rows[i].Field<bool>(FeatureSet.ActiLumeScene.GroupOverrideDaylight);
      }
    }

    #endregion Private Methods
  }
}
