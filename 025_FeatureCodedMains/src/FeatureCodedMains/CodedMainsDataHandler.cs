/*
 * Converts the coded-mains settings between a view model and a keyed set of one-row tables, and
 * drives device reads and writes for them through a script object. Loading (SetFeatureData) checks
 * that every expected item is present, copies the stored values into a clone of the current model
 * and validates the clone. Saving (GetFeatureData) turns the current model back into one table per
 * item. Device traffic works differently: each Read or Write method wraps a script call in a small
 * context object and hands it to ExecuteReadWriteFunction under a feature key, and
 * HandleFeatureDataReceived later copies the returned tables into the temporary model for those
 * same keys. The same eighteen configuration item names appear in loading, saving, receiving and
 * writing, so adding a setting means changing each of those places.
 */
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Collections.Generic;
using System.Data;
using Utility;

namespace FeatureCodedMains
{
  #region DataHandler
  /// <summary>
  /// Handles the coded-mains feature on top of FeatureDataHandlerBase; Model, TempModel, Script,
  /// ReadNode and WriteNode come from the base, and Model and TempModel are expected to be
  /// CodedMainsViewModelData.
  /// </summary>
  class CodedMainsDataHandler : FeatureDataHandlerBase, IFileDataHandler
  {
    #region CodedMains
    /// <summary>
    /// Passes FeatureSet.CodedMains to the base, which ties this handler to that feature; no
    /// further state is set here.
    /// </summary>
    public CodedMainsDataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.CodedMains)
    {
    }
    /// <summary>
    /// Typed view of the base Model; the cast throws InvalidCastException for any other model type,
    /// so every member that uses it relies on the base holding a CodedMainsViewModelData.
    /// </summary>
    private CodedMainsViewModelData CodedMainsModel
    {
      get
      {
        return (CodedMainsViewModelData) Model;
      }
    }

    /// <summary>
    /// Typed view of TempModel, the model that device replies are written into by
    /// HandleFeatureDataReceived, as opposed to Model, which loading, saving and writing read from.
    /// </summary>
    private CodedMainsViewModelData CodedMainsTempModel
    {
      get
      {
        return (CodedMainsViewModelData) TempModel;
      }
    }

    /// <summary>
    /// Reports the validity of the current Model; GetFeatureData checks the same flag and produces
    /// no items when it is false.
    /// </summary>
    public bool IsDataValidForSaving()
    {
      return Model.IsValid;
    }

    #endregion
    #region SetFeatureData
    /// <summary>
    /// Builds a new view model from stored feature data without changing Model: the result is a
    /// clone carrying the loaded values, or null when required items are absent.
    /// allowLoadingEnabled governs only the Enabled flag and allowLoadingConfiguration only the
    /// eighteen settings; with both false, a validated clone of the current model is still
    /// returned. All eighteen items must be present even then, because the presence check runs
    /// before either flag is consulted.
    /// </summary>
    public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
      // The Enabled item is required only for models that have an enabled switch; a model without
      // one accepts data that lacks that key.
      if (Model.HasEnabled)
      {
        if (!data.ItemData.ContainsKey(FeatureSet.CodedMains.Enabled))
        {
          // On any missing item an error is raised through InvokeErrorMessage and null is
          // returned, so callers must treat null as a failed load.
          string message = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);

          InvokeErrorMessage(message, null);

          return null;
        }
      }
      // Checking every configuration key up front means the indexer lookups below cannot fail on a
      // missing key partway through and leave a half-filled clone.
      if (!ContainsAllItems(data))
      {
        string message = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);

        InvokeErrorMessage(message, null);

        return null;
      }
      // Working on a clone keeps the current model unchanged if a cast below throws or if the
      // caller discards the result.
      CodedMainsViewModelData tempModel = (CodedMainsViewModelData) CodedMainsModel.Clone();
      // Both operands are plain bools, so & gives the same result as &&. Enabled is copied only
      // when the model has it and the caller allows it.
      if (Model.HasEnabled & allowLoadingEnabled)
      {
        var itemData = data.ItemData[FeatureSet.CodedMains.Enabled];
        // Each item is read from row 0 of its table, in the column named after the item. The
        // unboxing cast requires the cell to hold exactly a bool (or a byte in the blocks below),
        // so an int or DBNull value throws InvalidCastException.
        tempModel.FeatureEnabled = (bool) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Enabled];
      }
      if (allowLoadingConfiguration)
      {
        // Events are suspended while the eighteen settings are assigned one by one, and resumed
        // afterwards, so that listeners react to the finished batch rather than to each single
        // assignment.
        tempModel.SuspendEvents();
        #region Override
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Override];
          // Override is the only bool setting; every other setting in this method is stored and
          // cast as a byte.
          tempModel.Override.Value = (bool) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Override];
        }
        #endregion
        #region FadeTime
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.FadeTime];
          // FadeTime, FastFadeTime, FallbackDetectionTime and PowerOnLevel each need a byte-typed
          // cell, which is the column type GetFeatureData creates for them.
          tempModel.FadeTime.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.FadeTime];
        }
        #endregion
        #region FastFadeTime
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.FastFadeTime];
          tempModel.FastFadeTime.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.FastFadeTime];
        }
        #endregion
        #region FallbackDetectionTime
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.FallbackDetectionTime];
          tempModel.FallbackDetectionTime.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.FallbackDetectionTime];
        }
        #endregion
        #region PowerOnLevel
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.PowerOnLevel];
          tempModel.PowerOnLevel.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.PowerOnLevel];
        }
        #endregion
        #region Scene0
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene0];
          // Scene0 through Scene12 repeat the same pattern, one block per scene; every key used
          // here was already confirmed by ContainsAllItems.
          tempModel.Scene0.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene0];
        }
        #endregion
        #region Scene1
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene1];
          tempModel.Scene1.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene1];
        }
        #endregion
        #region Scene2
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene2];
          tempModel.Scene2.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene2];
        }
        #endregion
        #region Scene3
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene3];
          tempModel.Scene3.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene3];
        }
        #endregion
        #region Scene4
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene4];
          tempModel.Scene4.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene4];
        }
        #endregion
        #region Scene5
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene5];
          tempModel.Scene5.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene5];
        }
        #endregion
        #region Scene6
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene6];
          tempModel.Scene6.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene6];
        }
        #endregion
        #region Scene7
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene7];
          tempModel.Scene7.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene7];
        }
        #endregion
        #region Scene8
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene8];
          tempModel.Scene8.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene8];
        }
        #endregion
        #region Scene9
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene9];
          tempModel.Scene9.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene9];
        }
        #endregion
        #region Scene10
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene10];
          tempModel.Scene10.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene10];
        }
        #endregion
        #region Scene11
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene11];
          tempModel.Scene11.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene11];
        }
        #endregion
        #region Scene12
        {
          var itemData = data.ItemData[FeatureSet.CodedMains.Scene12];
          tempModel.Scene12.Value = (byte) itemData.FeatureData.Rows[0][FeatureSet.CodedMains.Scene12];
        }
        #endregion
        // ResumeEvents runs only inside the configuration branch, matching the SuspendEvents
        // above; when allowLoadingConfiguration is false, events are never suspended.
        tempModel.ResumeEvents();
      }
      // Validation runs on every successful path, so the IsValid of the returned model reflects
      // the loaded values before the caller decides whether to use it.
      tempModel.Validate();
      return tempModel;
    }
    #endregion
    #region GetFeatureData
    /// <summary>
    /// Serializes the current Model into FeatureData tagged with the feature id, id extension and
    /// version. There are three outcomes: with invalid data an error is raised and an empty
    /// container is returned, not null; with allowSaving false the container is also empty and no
    /// error is raised; otherwise it holds one item per setting, plus Enabled when the model has
    /// it.
    /// </summary>
    public FeatureData GetFeatureData(bool allowSaving)
    {
      // The container is created before the validity check so that the failure path also returns
      // an object carrying the identifying fields.
      FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
      if (!CodedMainsModel.IsValid)
      {
        string message = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);

        InvokeErrorMessage(message, null);

        return data;
      }
      // allowSaving false is not treated as an error: no message is shown and the empty container
      // is returned.
      if (allowSaving)
      {
        if (Model.HasEnabled)
        {
          #region Enabled
          {
            // Each item is a DataTable named after the item, with one column of that same name and
            // one row. This is the shape SetFeatureData reads back through Rows[0][name], so a
            // saved container can be loaded again.
            var enabledData = new DataTable(FeatureSet.CodedMains.Enabled);
            enabledData.Columns.Add(FeatureSet.CodedMains.Enabled, typeof (bool));
            enabledData.Rows.Add(CodedMainsModel.FeatureEnabled);
            var enabledItemData = new FeatureItemData
            {
              ItemName = FeatureSet.CodedMains.Enabled,
              FeatureData = enabledData
            };
            data.ItemData.Add(enabledItemData.ItemName, enabledItemData);
          }
          #endregion
        }
        #region Override
        {
          var overrideData = new DataTable(FeatureSet.CodedMains.Override);
          // The bool column type here and the byte columns below match the unboxing casts in
          // SetFeatureData; changing a column type would make loading throw.
          overrideData.Columns.Add(FeatureSet.CodedMains.Override, typeof (bool));
          overrideData.Rows.Add(CodedMainsModel.Override.Value);
          var overrideItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Override,
            FeatureData = overrideData
          };
          data.ItemData.Add(overrideItemData.ItemName, overrideItemData);
        }
        #endregion
        #region FadeTime
        {
          var fadeTimeData = new DataTable(FeatureSet.CodedMains.FadeTime);
          fadeTimeData.Columns.Add(FeatureSet.CodedMains.FadeTime, typeof (byte));
          fadeTimeData.Rows.Add(CodedMainsModel.FadeTime.Value);
          var fadeTimeItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.FadeTime,
            FeatureData = fadeTimeData
          };
          data.ItemData.Add(fadeTimeItemData.ItemName, fadeTimeItemData);
        }
        #endregion
        #region FastFadeTime
        {
          var fastFadeTimeData = new DataTable(FeatureSet.CodedMains.FastFadeTime);
          fastFadeTimeData.Columns.Add(FeatureSet.CodedMains.FastFadeTime, typeof (byte));
          fastFadeTimeData.Rows.Add(CodedMainsModel.FastFadeTime.Value);
          var fastFadeTimeItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.FastFadeTime,
            FeatureData = fastFadeTimeData
          };
          data.ItemData.Add(fastFadeTimeItemData.ItemName, fastFadeTimeItemData);
        }
        #endregion
        #region FallbackDetectionTime
        {
          var fallbackDetectionTimeData = new DataTable(FeatureSet.CodedMains.FallbackDetectionTime);
          fallbackDetectionTimeData.Columns.Add(FeatureSet.CodedMains.FallbackDetectionTime, typeof (byte));
          fallbackDetectionTimeData.Rows.Add(CodedMainsModel.FallbackDetectionTime.Value);
          var fallbackDetectionTimeItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.FallbackDetectionTime,
            FeatureData = fallbackDetectionTimeData
          };
          data.ItemData.Add(fallbackDetectionTimeItemData.ItemName, fallbackDetectionTimeItemData);
        }
        #endregion
        #region PowerOnLevel
        {
          var powerOnLevelData = new DataTable(FeatureSet.CodedMains.PowerOnLevel);
          powerOnLevelData.Columns.Add(FeatureSet.CodedMains.PowerOnLevel, typeof (byte));
          powerOnLevelData.Rows.Add(CodedMainsModel.PowerOnLevel.Value);
          var powerOnLevelItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.PowerOnLevel,
            FeatureData = powerOnLevelData
          };
          data.ItemData.Add(powerOnLevelItemData.ItemName, powerOnLevelItemData);
        }
        #endregion
        #region Scene0
        {
          // Scene0 through Scene12 each repeat this table-per-item pattern with a byte column.
          var scene0Data = new DataTable(FeatureSet.CodedMains.Scene0);
          scene0Data.Columns.Add(FeatureSet.CodedMains.Scene0, typeof (byte));
          scene0Data.Rows.Add(CodedMainsModel.Scene0.Value);
          var scene0ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene0,
            FeatureData = scene0Data
          };
          data.ItemData.Add(scene0ItemData.ItemName, scene0ItemData);
        }
        #endregion
        #region Scene1
        {
          var scene1Data = new DataTable(FeatureSet.CodedMains.Scene1);
          scene1Data.Columns.Add(FeatureSet.CodedMains.Scene1, typeof (byte));
          scene1Data.Rows.Add(CodedMainsModel.Scene1.Value);
          var scene1ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene1,
            FeatureData = scene1Data
          };
          data.ItemData.Add(scene1ItemData.ItemName, scene1ItemData);
        }
        #endregion
        #region Scene2
        {
          var scene2Data = new DataTable(FeatureSet.CodedMains.Scene2);
          scene2Data.Columns.Add(FeatureSet.CodedMains.Scene2, typeof (byte));
          scene2Data.Rows.Add(CodedMainsModel.Scene2.Value);
          var scene2ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene2,
            FeatureData = scene2Data
          };
          data.ItemData.Add(scene2ItemData.ItemName, scene2ItemData);
        }
        #endregion
        #region Scene3
        {
          var scene3Data = new DataTable(FeatureSet.CodedMains.Scene3);
          scene3Data.Columns.Add(FeatureSet.CodedMains.Scene3, typeof (byte));
          scene3Data.Rows.Add(CodedMainsModel.Scene3.Value);
          var scene3ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene3,
            FeatureData = scene3Data
          };
          data.ItemData.Add(scene3ItemData.ItemName, scene3ItemData);
        }
        #endregion
        #region Scene4
        {
          var scene4Data = new DataTable(FeatureSet.CodedMains.Scene4);
          scene4Data.Columns.Add(FeatureSet.CodedMains.Scene4, typeof (byte));
          scene4Data.Rows.Add(CodedMainsModel.Scene4.Value);
          var scene4ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene4,
            FeatureData = scene4Data
          };
          data.ItemData.Add(scene4ItemData.ItemName, scene4ItemData);
        }
        #endregion
        #region Scene5
        {
          var scene5Data = new DataTable(FeatureSet.CodedMains.Scene5);
          scene5Data.Columns.Add(FeatureSet.CodedMains.Scene5, typeof (byte));
          scene5Data.Rows.Add(CodedMainsModel.Scene5.Value);
          var scene5ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene5,
            FeatureData = scene5Data
          };
          data.ItemData.Add(scene5ItemData.ItemName, scene5ItemData);
        }
        #endregion
        #region Scene6
        {
          var scene6Data = new DataTable(FeatureSet.CodedMains.Scene6);
          scene6Data.Columns.Add(FeatureSet.CodedMains.Scene6, typeof (byte));
          scene6Data.Rows.Add(CodedMainsModel.Scene6.Value);
          var scene6ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene6,
            FeatureData = scene6Data
          };
          data.ItemData.Add(scene6ItemData.ItemName, scene6ItemData);
        }
        #endregion
        #region Scene7
        {
          var scene7Data = new DataTable(FeatureSet.CodedMains.Scene7);
          scene7Data.Columns.Add(FeatureSet.CodedMains.Scene7, typeof (byte));
          scene7Data.Rows.Add(CodedMainsModel.Scene7.Value);
          var scene7ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene7,
            FeatureData = scene7Data
          };
          data.ItemData.Add(scene7ItemData.ItemName, scene7ItemData);
        }
        #endregion
        #region Scene8
        {
          var scene8Data = new DataTable(FeatureSet.CodedMains.Scene8);
          scene8Data.Columns.Add(FeatureSet.CodedMains.Scene8, typeof (byte));
          scene8Data.Rows.Add(CodedMainsModel.Scene8.Value);
          var scene8ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene8,
            FeatureData = scene8Data
          };
          data.ItemData.Add(scene8ItemData.ItemName, scene8ItemData);
        }
        #endregion
        #region Scene9
        {
          var scene9Data = new DataTable(FeatureSet.CodedMains.Scene9);
          scene9Data.Columns.Add(FeatureSet.CodedMains.Scene9, typeof (byte));
          scene9Data.Rows.Add(CodedMainsModel.Scene9.Value);
          var scene9ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene9,
            FeatureData = scene9Data
          };
          data.ItemData.Add(scene9ItemData.ItemName, scene9ItemData);
        }
        #endregion
        #region Scene10
        {
          var scene10Data = new DataTable(FeatureSet.CodedMains.Scene10);
          scene10Data.Columns.Add(FeatureSet.CodedMains.Scene10, typeof (byte));
          scene10Data.Rows.Add(CodedMainsModel.Scene10.Value);
          var scene10ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene10,
            FeatureData = scene10Data
          };
          data.ItemData.Add(scene10ItemData.ItemName, scene10ItemData);
        }
        #endregion
        #region Scene11
        {
          var scene11Data = new DataTable(FeatureSet.CodedMains.Scene11);
          scene11Data.Columns.Add(FeatureSet.CodedMains.Scene11, typeof (byte));
          scene11Data.Rows.Add(CodedMainsModel.Scene11.Value);
          var scene11ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene11,
            FeatureData = scene11Data
          };
          data.ItemData.Add(scene11ItemData.ItemName, scene11ItemData);
        }
        #endregion
        #region Scene12
        {
          var scene12Data = new DataTable(FeatureSet.CodedMains.Scene12);
          scene12Data.Columns.Add(FeatureSet.CodedMains.Scene12, typeof (byte));
          scene12Data.Rows.Add(CodedMainsModel.Scene12.Value);
          var scene12ItemData = new FeatureItemData
          {
            ItemName = FeatureSet.CodedMains.Scene12,
            FeatureData = scene12Data
          };
          data.ItemData.Add(scene12ItemData.ItemName, scene12ItemData);
        }
        #endregion
      }
      // When allowSaving is true this holds eighteen items, or nineteen when the model has an
      // enabled switch.
      return data;
    }
    #endregion
    #region HandleFeatureDataReceived
    /// <summary>
    /// Called with the key a read completed under, and fills TempModel rather than Model from the
    /// script's tables. The key Enabled updates only FeatureEnabled, the key Values updates all
    /// eighteen settings, and any other key is ignored.
    /// </summary>
    public override void HandleFeatureDataReceived(string featureName)
    {
      if (featureName == FeatureSet.CodedMains.Enabled)
      {
        var data = Script.GetData(FeatureSet.CodedMains.Enabled);
        // DataRowExtensions.Field with a non-nullable bool throws if the cell is DBNull; only the
        // first row is read.
        CodedMainsTempModel.FeatureEnabled = data.Rows[0].Field<bool>(FeatureSet.CodedMains.Enabled);
        return;
      }
      // Values is the key that ReadConfiguration and WriteConfiguration pass to
      // ExecuteReadWriteFunction, just as ReadEnabled and WriteEnabled use Enabled for the branch
      // above.
      if (featureName == FeatureSet.CodedMains.Values)
      {
        // Each setting has its own table in the script, fetched by item name and read from its
        // first row. Unlike SetFeatureData, this path runs no presence check first and does not
        // suspend events around the assignments.
        var data = Script.GetData(FeatureSet.CodedMains.Override);
        CodedMainsTempModel.Override.Value = data.Rows[0].Field<bool>(FeatureSet.CodedMains.Override);
        data = Script.GetData(FeatureSet.CodedMains.FadeTime);
        CodedMainsTempModel.FadeTime.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.FadeTime);
        data = Script.GetData(FeatureSet.CodedMains.FastFadeTime);
        CodedMainsTempModel.FastFadeTime.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.FastFadeTime);
        data = Script.GetData(FeatureSet.CodedMains.FallbackDetectionTime);
        CodedMainsTempModel.FallbackDetectionTime.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.FallbackDetectionTime);
        data = Script.GetData(FeatureSet.CodedMains.PowerOnLevel);
        CodedMainsTempModel.PowerOnLevel.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.PowerOnLevel);
        data = Script.GetData(FeatureSet.CodedMains.Scene0);
        CodedMainsTempModel.Scene0.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene0);
        data = Script.GetData(FeatureSet.CodedMains.Scene1);
        CodedMainsTempModel.Scene1.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene1);
        data = Script.GetData(FeatureSet.CodedMains.Scene2);
        CodedMainsTempModel.Scene2.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene2);
        data = Script.GetData(FeatureSet.CodedMains.Scene3);
        CodedMainsTempModel.Scene3.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene3);
        data = Script.GetData(FeatureSet.CodedMains.Scene4);
        CodedMainsTempModel.Scene4.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene4);
        data = Script.GetData(FeatureSet.CodedMains.Scene5);
        CodedMainsTempModel.Scene5.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene5);
        data = Script.GetData(FeatureSet.CodedMains.Scene6);
        CodedMainsTempModel.Scene6.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene6);
        data = Script.GetData(FeatureSet.CodedMains.Scene7);
        CodedMainsTempModel.Scene7.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene7);
        data = Script.GetData(FeatureSet.CodedMains.Scene8);
        CodedMainsTempModel.Scene8.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene8);
        data = Script.GetData(FeatureSet.CodedMains.Scene9);
        CodedMainsTempModel.Scene9.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene9);
        data = Script.GetData(FeatureSet.CodedMains.Scene10);
        CodedMainsTempModel.Scene10.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene10);
        data = Script.GetData(FeatureSet.CodedMains.Scene11);
        CodedMainsTempModel.Scene11.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene11);
        data = Script.GetData(FeatureSet.CodedMains.Scene12);
        CodedMainsTempModel.Scene12.Value = data.Rows[0].Field<byte>(FeatureSet.CodedMains.Scene12);
      }
    }
    #endregion
    #region ReadEnabled
    /// <summary>
    /// Starts a read of the Enabled flag only for models that have one; otherwise nothing is
    /// queued.
    /// </summary>
    public override void ReadEnabled()
    {
      if (Model.HasEnabled)
      {
        // The context keeps the script and this handler so that the delegate given to
        // ExecuteReadWriteFunction can make the script call later. Script is cast at request time,
        // so a script of another type throws here before anything is handed on.
        ReadEnabledContext tmp = new ReadEnabledContext();
        {
          var codedMainsScript = (CodedMainsHandler) Script;
          tmp.codedMainsScript = codedMainsScript;
          tmp.Owner = this;
        }
        // The key Enabled names the operation for the base and is the key
        // HandleFeatureDataReceived matches when the reply comes back.
        ExecuteReadWriteFunction(tmp.InvokeReadNode, FeatureSet.CodedMains.Enabled);
      }
    }
    #endregion
    #region WriteEnabled
    /// <summary>
    /// Queues a write of the Enabled flag, again only for models that have one.
    /// </summary>
    public override void WriteEnabled()
    {
      if (Model.HasEnabled)
      {
        WriteEnabledContext tmp = new WriteEnabledContext();
        {
          var codedMainsScript = (CodedMainsHandler) Script;
          tmp.codedMainsScript = codedMainsScript;
          tmp.Owner = this;
        }
        // The value sent is not captured here; WriteEnabledContext reads Model.FeatureEnabled only
        // when its delegate runs.
        ExecuteReadWriteFunction(tmp.InvokeWriteNode, FeatureSet.CodedMains.Enabled);
      }
    }
    #endregion
    #region ReadConfiguration
    /// <summary>
    /// Requests all configuration values; unlike ReadEnabled, this runs whether or not the model
    /// has an enabled switch.
    /// </summary>
    public override void ReadConfiguration()
    {
      ReadConfigurationContext tmp = new ReadConfigurationContext();
      {
        var codedMainsScript = (CodedMainsHandler) Script;
        tmp.codedMainsScript = codedMainsScript;
        tmp.Owner = this;
      }
      // Replies for this key arrive through the Values branch of HandleFeatureDataReceived and
      // land in TempModel.
      ExecuteReadWriteFunction(tmp.InvokeReadConfiguration, FeatureSet.CodedMains.Values);
    }
    #endregion
    #region WriteConfiguration
    /// <summary>
    /// Sends the eighteen settings of the current Model to the device under the Values key, with no
    /// validity check beforehand.
    /// </summary>
    public override void WriteConfiguration()
    {
      WriteConfigurationContext tmp = new WriteConfigurationContext();
      {
        var codedMainsScript = (CodedMainsHandler) Script;
        tmp.codedMainsScript = codedMainsScript;
        tmp.Owner = this;
      }
      // The dictionary is filled now, so the values sent are those in Model when
      // WriteConfiguration is called, even if the delegate runs later; WriteEnabled, by contrast,
      // reads FeatureEnabled when its delegate runs. Each entry is keyed by item name and holds
      // one byte, and Override, the only bool, is converted to a byte here.
      tmp.values = new Dictionary<string, byte>
      {
        {
          FeatureSet.CodedMains.Override, (byte ) (CodedMainsModel.Override.Value ? 0 : 1)
        },
        {
          FeatureSet.CodedMains.FadeTime, CodedMainsModel.FadeTime.Value
        },
        {
          FeatureSet.CodedMains.FastFadeTime, CodedMainsModel.FastFadeTime.Value
        },
        {
          FeatureSet.CodedMains.FallbackDetectionTime, CodedMainsModel.FallbackDetectionTime.Value
        },
        {
          FeatureSet.CodedMains.PowerOnLevel, CodedMainsModel.PowerOnLevel.Value
        },
        {
          FeatureSet.CodedMains.Scene0, CodedMainsModel.Scene0.Value
        },
        {
          FeatureSet.CodedMains.Scene1, CodedMainsModel.Scene1.Value
        },
        {
          FeatureSet.CodedMains.Scene2, CodedMainsModel.Scene2.Value
        },
        {
          FeatureSet.CodedMains.Scene3, CodedMainsModel.Scene3.Value
        },
        {
          FeatureSet.CodedMains.Scene4, CodedMainsModel.Scene4.Value
        },
        {
          FeatureSet.CodedMains.Scene5, CodedMainsModel.Scene5.Value
        },
        {
          FeatureSet.CodedMains.Scene6, CodedMainsModel.Scene6.Value
        },
        {
          FeatureSet.CodedMains.Scene7, CodedMainsModel.Scene7.Value
        },
        {
          FeatureSet.CodedMains.Scene8, CodedMainsModel.Scene8.Value
        },
        {
          FeatureSet.CodedMains.Scene9, CodedMainsModel.Scene9.Value
        },
        {
          FeatureSet.CodedMains.Scene10, CodedMainsModel.Scene10.Value
        },
        {
          FeatureSet.CodedMains.Scene11, CodedMainsModel.Scene11.Value
        },
        {
          FeatureSet.CodedMains.Scene12, CodedMainsModel.Scene12.Value
        }
      };
      // Uses the same Values key as ReadConfiguration, so the base treats reads and writes of the
      // configuration under one name.
      ExecuteReadWriteFunction(tmp.InvokeWriteConfiguration, FeatureSet.CodedMains.Values);
    }
    #endregion
    /// <summary>
    /// True only when each of the eighteen configuration names is a key of data.ItemData; Enabled
    /// is left out because SetFeatureData checks it separately and only when the model has it. All
    /// stops at the first missing key.
    /// </summary>
    private static bool ContainsAllItems(FeatureData data)
    {
      return new[]
      {
        FeatureSet.CodedMains.Override,
        FeatureSet.CodedMains.FadeTime,
        FeatureSet.CodedMains.FastFadeTime,
        FeatureSet.CodedMains.FallbackDetectionTime,
        FeatureSet.CodedMains.PowerOnLevel,
        FeatureSet.CodedMains.Scene0,
        FeatureSet.CodedMains.Scene1,
        FeatureSet.CodedMains.Scene2,
        FeatureSet.CodedMains.Scene3,
        FeatureSet.CodedMains.Scene4,
        FeatureSet.CodedMains.Scene5,
        FeatureSet.CodedMains.Scene6,
        FeatureSet.CodedMains.Scene7,
        FeatureSet.CodedMains.Scene8,
        FeatureSet.CodedMains.Scene9,
        FeatureSet.CodedMains.Scene10,
        FeatureSet.CodedMains.Scene11,
        FeatureSet.CodedMains.Scene12
      }.All(data.ItemData.ContainsKey);
    }
    /// <summary>
    /// Each of the four context classes below carries state for one deferred script call; their
    /// fields are public and set right after construction, and must be set before the delegate runs
    /// or it throws NullReferenceException.
    /// </summary>
    private sealed class ReadEnabledContext
    {
      public CodedMainsHandler codedMainsScript;
      public CodedMainsDataHandler Owner;
      public ReadEnabledContext()
      {
      }

      internal void InvokeReadNode()
      {
        // Passes this handler's ReadNode to the script's ResetNode; Owner supplies the node at
        // invocation time.
        codedMainsScript.ResetNode(Owner.ReadNode);
      }
    }

    private sealed class WriteEnabledContext
    {
      public CodedMainsHandler codedMainsScript;
      public CodedMainsDataHandler Owner;
      public WriteEnabledContext()
      {
      }

      internal void InvokeWriteNode()
      {
        // Model.FeatureEnabled is read here, when the delegate runs, so a change made after
        // WriteEnabled but before invocation is the value that gets sent.
        codedMainsScript.QueueEnabledUpdate(Owner.Model.FeatureEnabled, Owner.WriteNode);
      }
    }

    private sealed class ReadConfigurationContext
    {
      public CodedMainsHandler codedMainsScript;
      public CodedMainsDataHandler Owner;
      public ReadConfigurationContext()
      {
      }

      internal void InvokeReadConfiguration()
      {
        // Passes this handler's ReadNode to the script's ClearAllData; the values themselves come
        // back later through HandleFeatureDataReceived.
        codedMainsScript.ClearAllData(Owner.ReadNode);
      }
    }

    private sealed class WriteConfigurationContext
    {
      public CodedMainsHandler codedMainsScript;
      /// <summary>
      /// Filled by WriteConfiguration with one byte per configuration item, keyed by item name.
      /// </summary>
      public Dictionary<string, byte> values;
      public CodedMainsDataHandler Owner;
      public WriteConfigurationContext()
      {
      }

      internal void InvokeWriteConfiguration()
      {
        // Hands the prepared dictionary and this handler's WriteNode to the script in one call, so
        // all eighteen settings are queued together.
        codedMainsScript.QueueValuesUpdate(values, Owner.WriteNode);
      }
    }
  }
  #endregion
}
