using System;
using System.Data;
using System.Linq;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureLpt
{
    /// <summary>
    /// DataHandler class for Lpt feature which takes the changes input by the user from the UI, updates the model 
    /// and communicates with the device to save the changes. It also gets the configuration from the device and updates the ViewModel
    /// </summary>
    public class LptDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        private LptViewModelData mModel { get { return (LptViewModelData)Model; } }
        private LptViewModelData mTempModel { get { return (LptViewModelData)TempModel; } }

        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="viewModel"></param>
        public LptDataHandler(FeatureViewModel viewModel)
            : base(viewModel, FeatureSet.Lpt)
        {
        }

        /// <summary>
        /// Gets a value indicating if the data can be saved in the device
        /// </summary>
        /// <returns></returns>
        public bool IsDataValidForSaving()
        {
            return Model.IsValid;
        }

        /// <summary>
        /// Sets the data which has been loaded from a file
        /// </summary>
        /// <param name="data"></param>
        /// <param name="allowLoadingEnabled"></param>
        /// <param name="allowLoadingConfiguration"></param>
        /// <returns></returns>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // Works on a clone so a failed load leaves the live model untouched; the caller gets
            // the clone, or null on failure.
            LptViewModelData model = (LptViewModelData)Model.Clone();

            if (allowLoadingConfiguration)
            {
                if (data.ItemData.ContainsKey(FeatureSet.Lpt.Values))
                {
                    var featureData = data.ItemData[FeatureSet.Lpt.Values];
                    // The casts throw when the table has no rows, a column is missing or a cell is
                    // not a byte; each case is reported as a load error.
                    try
                    {
                        model.ExecutionState.Value = (byte)featureData.FeatureData.Rows[0][FeatureSet.Lpt.ExecutionState];

                        model.TestId.Value = (byte)featureData.FeatureData.Rows[0][FeatureSet.Lpt.TestId];

                        model.TestResult.Value = (byte)featureData.FeatureData.Rows[0][FeatureSet.Lpt.TestResult];

                    }
                    catch (Exception)
                    {
                        InvokeErrorMessage(string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
                        return null;
                    }
                }
                else
                {
                    // Loading configuration without a Values table counts as a failure rather than
                    // keeping the current values.
                    InvokeErrorMessage(string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
                    return null;
                }
            }
            
            // When configuration loading is not allowed, the clone is returned unchanged apart
            // from this validation.
            model.Validate();

            return model;
        }

        /// <summary>
        /// Gets the feature data to be saved in a file
        /// </summary>
        /// <param name="allowSaving"></param>
        /// <returns></returns>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            FeatureItemData itemData;

            FeatureData data = new FeatureData(FeatureId, mModel.FeatureIdExtension, mModel.FeatureVersion);

            // An invalid model still returns a FeatureData with the id and version but no item
            // data, after the error is reported.
            if (!mModel.IsValid)
            {
                InvokeErrorMessage(string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId), null);
                return data;
            }

            if (allowSaving)
            {
                // The column names and byte types must match what SetFeatureData reads back, or
                // loading a saved file fails.
                DataTable dt = new DataTable(FeatureSet.Lpt.Values);
                dt.Columns.Add(FeatureSet.Lpt.ExecutionState, typeof(byte));
                dt.Columns.Add(FeatureSet.Lpt.TestId, typeof(byte));
                dt.Columns.Add(FeatureSet.Lpt.TestResult, typeof(byte));

                // Argument order must follow the column order ExecutionState, TestId, TestResult.
                dt.Rows.Add(mModel.ExecutionState.Value, mModel.TestId.Value, mModel.TestResult.Value);

                itemData = new FeatureItemData() { ItemName = FeatureSet.Lpt.Values, FeatureData = dt };
                data.ItemData.Add(itemData.ItemName, itemData);

            }

            return data;
        }
        
        /// <summary>
        /// Performs the header of read configuration function for lpt
        /// </summary>
        public override void ReadConfiguration()
        {
            LptScript scriptV1;

            if ((scriptV1 = Script as LptScript) != null)
            {
                // Skipped silently when the script is not an LptScript.
                ExecuteReadWriteFunction(() => { scriptV1.QueueReadRequest(ReadNode); }, FeatureSet.Lpt.Values);
            }
        }

        /// <summary>
        /// Performs the header of write configuration function for lpt
        /// </summary>
        public override void WriteConfiguration()
        {
            LptScript scriptV1;

            if ((scriptV1 = Script as LptScript) != null)
            {
                // TestResult is not written; only the execution state and test id go to the
                // device.
                ExecuteReadWriteFunction(() => { scriptV1.QueueWriteRequest(mModel.ExecutionState.Value, mModel.TestId.Value, WriteNode); },
                    FeatureSet.Lpt.Values);
            }
        }

        /// <summary>
        /// HandleReceivedData method for Lpt. 
        /// Read values will be stored in the temporary model
        /// </summary>
        /// <param name="featureName"></param>
        public override void HandleFeatureDataReceived(string featureName)
        {
            if (featureName == FeatureSet.Lpt.Values)
            {
                // Values are stored in the temporary model, not the live one, and the row is
                // expected to be present.
                var dataTable = Script.GetData(FeatureSet.Lpt.Values);
                mTempModel.ExecutionState.Value = (byte)dataTable.Rows[0][FeatureSet.Lpt.ExecutionState];
                mTempModel.TestId.Value = (byte)dataTable.Rows[0][FeatureSet.Lpt.TestId];
                mTempModel.TestResult.Value = (byte)dataTable.Rows[0][FeatureSet.Lpt.TestResult];
            }
        }
    }
}
