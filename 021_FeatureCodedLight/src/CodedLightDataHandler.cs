using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using System.Linq;
using Utility;

namespace FeatureCodedLight
{
    /// <summary>
    /// The data handler that contains the specific Read- and Write-methods for the features parameters.
    /// </summary>
    class CodedLightDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of a data handler for the coded light data.
        /// </summary>
        /// <param name="viewModel">The view model, that is used to and filled during the data handling.</param>
        public CodedLightDataHandler(FeatureViewModel viewModel)
            : base(viewModel, FeatureSet.CodedLight)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the specific view model.
        /// </summary>
        private CodedLightViewModelData DataModel
        {
            get
            {
                return (CodedLightViewModelData)Model;
            }
        }

        /// <summary>
        /// Gets the specific temp-view model.
        /// </summary>
        private CodedLightViewModelData DataModelTmp
        {
            get
            {
                return (CodedLightViewModelData)TempModel;
            }
        }

        #endregion

        #region Public data-transfer-methods

        public FeatureData GetFeatureData(bool allowSaving)
        {
            FeatureItemData featureDataItemEnabled;

            FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

            // An invalid model is reported but still yields an empty FeatureData with only the
            // identifiers, never null.
            if (!Model.IsValid)
            {
                string errorText = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
                InvokeErrorMessage(errorText);
                return featureData;
            }

            // When saving is not allowed, only the identifiers are written and no item data is
            // added.
            if (allowSaving)
            {
                DataTable dt;

                // The table name, column name and item key all use the same constant, which
                // SetFeatureData relies on when it reads the value back.
                dt = new DataTable(FeatureSet.CodedLight.Enabled);
                dt.Columns.Add(FeatureSet.CodedLight.Enabled, typeof(bool));
                dt.Rows.Add(DataModel.FeatureEnabled);
                featureDataItemEnabled = new FeatureItemData { ItemName = FeatureSet.CodedLight.Enabled, FeatureData = dt };
                featureData.ItemData.Add(featureDataItemEnabled.ItemName, featureDataItemEnabled);
            }

            return featureData;
        }

        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            FeatureItemData featureDataItemEnabled;

            // A file without the enabled item cannot be loaded. The error is reported and null is
            // returned, so callers must handle null.
            if (!data.ItemData.ContainsKey(FeatureSet.CodedLight.Enabled))
            {
                string errorText = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
                InvokeErrorMessage(errorText);
                return null;
            }

            // Create a working clone of the data model.
            CodedLightViewModelData model = (CodedLightViewModelData)DataModel.Clone();

            if (allowLoadingEnabled)
            {
                featureDataItemEnabled = data.ItemData[FeatureSet.CodedLight.Enabled];
                // The row is read by column name, so the table saved under this key must hold at
                // least one row with a bool in the column of the same name. Otherwise indexing or
                // the cast throws instead of reporting an error.
                model.FeatureEnabled = (bool)featureDataItemEnabled.FeatureData.Rows[0][FeatureSet.CodedLight.Enabled];
            }

            // Validation runs even when nothing was loaded, so the returned clone always carries a
            // fresh validity state.
            model.Validate();
            return model;
        }

        public bool IsDataValidForSaving()
        {
            // Saving is allowed exactly when the live model is valid, matching the check in
            // GetFeatureData.
            return Model.IsValid;
        }

        #endregion

        #region Read/Write methods

        public override void ReadEnabled()
        {
            // The cast fails unless the script for this feature derives from CodedLightScript.
            ExecuteReadWriteFunction(() => ((CodedLightScript)Script).QueueReadAction(ReadNode), FeatureSet.CodedLight.Enabled);
        }

        #endregion

        #region OverrideMethod

        public override void WriteEnabled()
        {
            // The value is captured when the write is queued, so later edits to the model do not
            // change what is written.
            ExecuteReadWriteFunction(() => ((CodedLightScript)Script).QueueWriteAction(DataModel.FeatureEnabled, WriteNode), FeatureSet.CodedLight.Enabled);
        }

        /// <summary>
        /// Handles the feature data received events (function calls) from the script and updates the corresponding viewmodel.
        /// </summary>
        /// <param name="featureName">Name of the received feature.</param>
        public override void HandleFeatureDataReceived(string featureName)
        {
            DataTable dataTable = Script.GetData(featureName);

            if (featureName == FeatureSet.CodedLight.Enabled)
            {
                // Received values go into the temp model, not the live one. The script's table
                // must already hold a row, because Rows[0] throws on an empty table.
                DataModelTmp.FeatureEnabled = (bool)dataTable.Rows[0][FeatureSet.CodedLight.Enabled];
            }
        }

        #endregion
    }
}
