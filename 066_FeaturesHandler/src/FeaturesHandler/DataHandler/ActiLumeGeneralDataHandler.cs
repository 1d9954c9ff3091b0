/*
 * Moves the ActiLume general settings between the view model, a one-row DataTable kept in a
 * feature file, and the device script. Saving runs GetFeatureData into CreateFeatureDataTable,
 * which reads Model; loading runs SetFeatureData, which fills the object returned by Model.Clone()
 * and returns it, so Model itself is not assigned. Device writes build an ActiLumeGeneralData from
 * Model in GetCodeToImplement, and HandleFeatureDataReceived copies a script table into TempModel
 * instead of Model. Every table path reads or writes row 0 by the column names in
 * FeatureSet.ActiLumeGeneral, and the file format ties the FadeTime column to FullFunctionality.
 */
using System;
using System.Data;

using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;
using FeaturesHandler.Scripts.ActiLume;
using FeaturesHandler.ViewModel;
using String = System.String;

namespace FeaturesHandler.DataHandler
{
    /// <summary>
    /// Actilume general data handler class.
    /// </summary>
    internal class ActiLumeGeneralDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        /// <summary>
        /// Actilume general data handler class constructor.
        /// </summary>
        public ActiLumeGeneralDataHandler(ActiLumeGeneralViewModel viewModel)
            : base(viewModel, FeatureSet.ActiLumeGeneral)
        {
        }

        /// <summary>
        /// Actilume general view model data.
        /// </summary>
        private ActiLumeGeneralViewModelData ActiLumeGeneralModel
        {
            // Assumes the base class holds an ActiLumeGeneralViewModelData in Model; the cast
            // throws InvalidCastException for any other type.
            get { return (ActiLumeGeneralViewModelData)Model; }
        }

        /// <summary>
        ///Actilume general view model temp data.
        /// </summary>
        private ActiLumeGeneralViewModelData ActiLumeGeneralTempModel
        {
            get { return (ActiLumeGeneralViewModelData)TempModel; }
        }

        /// <summary>
        /// Is data valid for saving or not.
        /// </summary>
        public bool IsDataValidForSaving()
        {
            // The result is exactly Model.IsValid; nothing else is checked before saving.
            if (Model.IsValid)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get feature information for saving to file.
        /// </summary>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            // Built before the validity check, so an invalid model still yields a FeatureData
            // carrying the id, extension and version but with an empty ItemData.
            FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
            if (!Model.IsValid)
            {
                // Show Error mssg.
                string strErrorMsg = String.Format(DataHandlerStrings.SaveFeatureErrorFormat, FeatureId);
                // No detailed text is passed; only the formatted summary names the feature.
                string strDetailedErrorMsg = null;

                InvokeErrorMessage(strErrorMsg, strDetailedErrorMsg);

                return data;
            }

            // Setting feature item information.
            FeatureItemData itemData = new FeatureItemData();
            // This key is the same one SetFeatureData looks up, so saving and loading must keep
            // using FeatureSet.ActiLumeGeneral.Values for the round trip to work.
            itemData.ItemName = FeatureSet.ActiLumeGeneral.Values;
            itemData.FeatureData = CreateFeatureDataTable();

            data.ItemData.Add(itemData.ItemName, itemData);

            return data;
        }

        /// <summary>
        /// Set/Assigns each feature information on file loading.
        /// </summary>
        /// <param name="data"></param>
        /// <param name="allowLoadingEnabled"></param>
        /// <param name="allowLoadingConfiguration"></param>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // A file without this item reports the error and returns null, so callers must handle
            // a null view model.
            if (!data.ItemData.ContainsKey(FeatureSet.ActiLumeGeneral.Values))
            {
                // Show Error mssg.
                string strErrorMsg = String.Format(DataHandlerStrings.LoadFeatureErrorFormat, FeatureId);
                string strDetailedErrorMsg = null;

                // If no item in list.
                InvokeErrorMessage(strErrorMsg, strDetailedErrorMsg);

                return null;
            }

            // Assign each data to variable.
            ActiLumeGeneralViewModelData clonedData = (ActiLumeGeneralViewModelData)Model.Clone();
            FeatureItemData itemData = data.ItemData[FeatureSet.ActiLumeGeneral.Values];

            // Each read uses Rows[0], so a table with no rows throws; Field<Int32> or
            // Field<Boolean> on a DBNull cell throws InvalidCastException, and a missing column
            // throws ArgumentException.
            clonedData.IrChannel.Value = itemData.FeatureData.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.IrChannel);
            clonedData.Configuration.Value = itemData.FeatureData.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.DaliConfig);
            clonedData.SendHvacMessages.Value = itemData.FeatureData.Rows[0].Field<Boolean>(FeatureSet.ActiLumeGeneral.SendHvacMessages);
            clonedData.BurnIn.Value = itemData.FeatureData.Rows[0].Field<Boolean>(FeatureSet.ActiLumeGeneral.BurnIn);
            clonedData.CalibratedSetpoint.Value = itemData.FeatureData.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.CalibratedSetpoint);
            clonedData.WalkTest.Value = itemData.FeatureData.Rows[0].Field<Boolean>(FeatureSet.ActiLumeGeneral.WalkTest);
            clonedData.OccupancySharing.Value = itemData.FeatureData.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.OccupancySharing);
            
            // Region and Mode are read only when the clone reports FullFunctionality, even though
            // CreateFeatureDataTable always writes both columns; otherwise the clone keeps the
            // values it got from Model.
            if (clonedData.FullFunctionality)
            {
                clonedData.Region.Value = itemData.FeatureData.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.Region);
                clonedData.Mode.Value = itemData.FeatureData.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.Mode);
            }

            //Added for VersionChange
            if (clonedData.FullFunctionality && itemData.FeatureData.Columns.Contains(FeatureSet.ActiLumeGeneral.FadeTime))
            {
                // Needs both FullFunctionality and the column, because a file saved while
                // FullFunctionality was false has nine columns and no FadeTime; in that case the
                // clone keeps its existing FadeTime instead of throwing.
                clonedData.FadeTime.Value= itemData.FeatureData.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.FadeTime);
            }
            
            // Validate all variables value.
            clonedData.Validate();
            // Returned only after Validate has run over the newly loaded values.
            return clonedData;
        }

        /// <summary>
        ///  Read general configuration from device.
        /// </summary>
        public override void ReadConfiguration()
        {
            // The same item name used as the file key is passed along with the action, which runs
            // the script read.
            ExecuteReadWriteFunction(() =>
            {
                ActiLumeGeneralScript actilumeScript = (ActiLumeGeneralScript)Script;

                // Script is cast to ActiLumeGeneralScript, so this handler works only with that
                // script type.
                actilumeScript.RefreshGeneralData(ReadNode);
            }, FeatureSet.ActiLumeGeneral.Values);
        }

        /// <summary>
        /// Write general configurations data to device.
        /// </summary>
        public override void WriteConfiguration()
        {
            ExecuteReadWriteFunction(() =>
            {
                ActiLumeGeneralScript actilumeScript = (ActiLumeGeneralScript)Script;
                // GetCodeToImplement runs inside the action, so the values sent are those in Model
                // at the moment the action executes.
                actilumeScript.ApplyGeneralData(GetCodeToImplement(), WriteNode);
            }, FeatureSet.ActiLumeGeneral.Values);
        }

        /// <summary>
        /// Handle feature data received from device when loading configuration.
        /// </summary>
        /// <param name="featureName"></param>
        public override void HandleFeatureDataReceived(string featureName)
        {
            // The table is fetched before the name check, so it is requested for every
            // featureName, including ones this handler ignores.
            DataTable dataTable = Script.GetData(featureName);

            if (featureName == FeatureSet.ActiLumeGeneral.Values)
            {
                // Unlike file loading, every field is read without any FullFunctionality or column
                // check, so the table from Script must contain all ten columns, FadeTime included,
                // or Field throws.
                ActiLumeGeneralTempModel.Region.Value = dataTable.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.Region);
                ActiLumeGeneralTempModel.Mode.Value = dataTable.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.Mode);
                ActiLumeGeneralTempModel.CalibratedSetpoint.Value = dataTable.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.CalibratedSetpoint);
                ActiLumeGeneralTempModel.Configuration.Value = dataTable.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.DaliConfig);
                ActiLumeGeneralTempModel.OccupancySharing.Value = dataTable.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.OccupancySharing);
                ActiLumeGeneralTempModel.WalkTest.Value = dataTable.Rows[0].Field<Boolean>(FeatureSet.ActiLumeGeneral.WalkTest);
                ActiLumeGeneralTempModel.SendHvacMessages.Value = dataTable.Rows[0].Field<Boolean>(FeatureSet.ActiLumeGeneral.SendHvacMessages);
                ActiLumeGeneralTempModel.BurnIn.Value = dataTable.Rows[0].Field<Boolean>(FeatureSet.ActiLumeGeneral.BurnIn);
                ActiLumeGeneralTempModel.IrChannel.Value = dataTable.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.IrChannel);
                ActiLumeGeneralTempModel.FadeTime.Value= dataTable.Rows[0].Field<Int32>(FeatureSet.ActiLumeGeneral.FadeTime);
            }
        }
        
        /// <summary>
        /// Create feature data table.
        /// </summary>
        private DataTable CreateFeatureDataTable()
        {
            // The table name matches the item key, so a saved table can be identified by its name
            // alone.
            DataTable dataTable = new DataTable(FeatureSet.ActiLumeGeneral.Values);

            // Column order matters, because Rows.Add below fills values by position: Region, Mode,
            // CalibratedSetpoint, DaliConfig, OccupancySharing, IrChannel, BurnIn, WalkTest,
            // SendHvacMessages, then FadeTime.
            dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.Region, typeof(int));

            dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.Mode, typeof(int));

            dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.CalibratedSetpoint, typeof(int));

            dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.DaliConfig, typeof(int));

            dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.OccupancySharing, typeof(int));

            dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.IrChannel, typeof(int));

            dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.BurnIn, typeof(bool));

            dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.WalkTest, typeof(bool));

            dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.SendHvacMessages, typeof(bool));

            DataRowCollection dataRowCollection;
            // With FullFunctionality true the table gets ten columns and ten values; with it false
            // it gets nine and no FadeTime column, which SetFeatureData tolerates through its
            // Columns.Contains check.
            if (ActiLumeGeneralModel.FullFunctionality)
            {
                dataTable.Columns.Add(FeatureSet.ActiLumeGeneral.FadeTime, typeof(int));

                dataRowCollection = dataTable.Rows;
                // The value count must match the column count; DataRowCollection.Add throws
                // ArgumentException when given more values than there are columns.
                dataRowCollection.Add(ActiLumeGeneralModel.Region.Value, ActiLumeGeneralModel.Mode.Value, ActiLumeGeneralModel.CalibratedSetpoint.Value, ActiLumeGeneralModel.Configuration.Value,
                                      ActiLumeGeneralModel.OccupancySharing.Value, ActiLumeGeneralModel.IrChannel.Value, ActiLumeGeneralModel.BurnIn.Value, ActiLumeGeneralModel.WalkTest.Value,
                                      ActiLumeGeneralModel.SendHvacMessages.Value, ActiLumeGeneralModel.FadeTime.Value);
            }
            else
            {
                dataRowCollection = dataTable.Rows;
                dataRowCollection.Add(ActiLumeGeneralModel.Region.Value, ActiLumeGeneralModel.Mode.Value, ActiLumeGeneralModel.CalibratedSetpoint.Value, ActiLumeGeneralModel.Configuration.Value,
                                      ActiLumeGeneralModel.OccupancySharing.Value, ActiLumeGeneralModel.IrChannel.Value, ActiLumeGeneralModel.BurnIn.Value, ActiLumeGeneralModel.WalkTest.Value,
                                      ActiLumeGeneralModel.SendHvacMessages.Value);
            }
           
            return dataTable;
        }
        
        /// <summary>
        /// Create script parameters from model.
        /// </summary>
        private ActiLumeGeneralData GetCodeToImplement()
        {
            // Unlike the file table, all ten values go to the device, including Region, Mode and
            // FadeTime, whatever FullFunctionality is.
            ActiLumeGeneralData actilumeGeneralData = new ActiLumeGeneralData
            {
                OccupancySharing = ActiLumeGeneralModel.OccupancySharing.Value,
                Region = ActiLumeGeneralModel.Region.Value,
                IrChannel = ActiLumeGeneralModel.IrChannel.Value,
                Mode = ActiLumeGeneralModel.Mode.Value,
                FadeTime = ActiLumeGeneralModel.FadeTime.Value,
                CalibratedSetpoint = ActiLumeGeneralModel.CalibratedSetpoint.Value,
                BurnIn = ActiLumeGeneralModel.BurnIn.Value,
                SendHvacMessages = ActiLumeGeneralModel.SendHvacMessages.Value,
                WalkTest = ActiLumeGeneralModel.WalkTest.Value,
                DaliConfig = ActiLumeGeneralModel.Configuration.Value
            };

            return actilumeGeneralData;
        }
    }
}
