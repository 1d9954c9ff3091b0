using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using System.Linq;
using Utility;

namespace FeatureDloDls
{
    /// <summary>
    /// Data handler for the override and switching feature. It converts between the view model, the
    /// file format (one single-column boolean table per setting) and the two-byte device write.
    /// </summary>
    class DloDlsDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DloDlsDataHandler"/> class by setting up feature id.
        /// </summary>
        /// <param name="viewModel">The view model that the data handler should work on. </param>
        public DloDlsDataHandler(FeatureViewModel viewModel) : base(viewModel, FeatureSet.DloDls)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the strongly-typed view model of the data handler.
        /// </summary>
        private DloDlsViewModelData ViewModel => (DloDlsViewModelData)Model;

        /// <summary>
        /// Gets the strongly-typed temporary view model of the data handler.
        /// </summary>
        private DloDlsViewModelData TempViewModel => (DloDlsViewModelData)TempModel;

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns if the data is validate for saving. This functions is called before saving the data to make sure that
        /// all parameters fulfills the requirement on how the set of parameters should be written.
        /// </summary>
        /// <returns>True when the data is secure, False otherwise. </returns>
        public bool IsDataValidForSaving()
        {
            return Model.IsValid;
        }

        /// <summary>
        /// Initializes the data set by adding all the needed data to it.
        /// </summary>
        /// <param name="data">The data containing the read FeatureItems.</param>
        /// <param name="allowLoadingEnabled">Indicates if it should be possible to load the enable parameter in addition to configuration.</param>
        /// <param name="allowLoadingConfiguration">Indicates if it should be possible to load the configuration parameters in addition to enable.</param>
        /// <returns>Returns a FeatureViewModel containing the data contained in the FeatureIODataCollection.</returns>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // On missing items the error is reported and null is returned, so callers must handle
            // a null view model.
            if (!IsInputFeatureDataValid(data))
            {
                string formattedMessage = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
                string message = null;
                InvokeErrorMessage(formattedMessage, message);
                return null;
            }

            // Loading fills a clone, so the live view model stays unchanged and the caller decides
            // whether to apply the result. When configuration loading is not allowed, the clone
            // keeps the current values.
            DloDlsViewModelData dataReceived = (DloDlsViewModelData)ViewModel.Clone();

            if (allowLoadingConfiguration)
            {
                // Events are suspended so that setting the two values one after the other does not
                // raise a change for a half-loaded state. Resume must always follow.
                dataReceived.SuspendEvents();
                {
                    FeatureItemData featureItemData = data.ItemData[FeatureSet.DloDls.Switching];
                    // Only row 0 of each table is read. An empty table throws here, because the
                    // earlier check only tests that the key is present, not that a row exists.
                    dataReceived.Switching.Value = (bool)featureItemData.FeatureData.Rows[0][FeatureSet.DloDls.Switching];
                }

                {
                    FeatureItemData featureItemData = data.ItemData[FeatureSet.DloDls.Override];
                    dataReceived.Override.Value = (bool)featureItemData.FeatureData.Rows[0][FeatureSet.DloDls.Override];
                }
                dataReceived.ResumeEvents();
            }

            // Validation runs even when nothing was loaded, so the returned clone always carries a
            // fresh IsValid state.
            dataReceived.Validate();
            return dataReceived;
        }

        /// <summary>
        /// Gets the data that should be saved i.e. the data contained in the parameter, this is done for every feature data handler.
        /// </summary>
        /// <param name="allowSaving">Indicates whether the saving of this data should be allowed to the file. Can be used to store temporary data.</param>
        /// <returns>Returns an instance of the FeatureData that contains all the data that should be saved.</returns>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            FeatureData data = new FeatureData(this.FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
            // Invalid data is reported, but an empty FeatureData is still returned rather than
            // null, so saving gets the header without items.
            if (!ViewModel.IsValid)
            {
                string formattedMessage = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, this.FeatureId);
                string message = null;
                InvokeErrorMessage(formattedMessage, message);
                return data;
            }

            // With allowSaving false, only the feature id, extension and version are written, and
            // no setting tables.
            if (allowSaving)
            {
                // Each table is named after its setting and has one bool column of the same name.
                // SetFeatureData reads exactly this layout back, so the names must stay in step.
                DataTable dataTableOverride = new DataTable(FeatureSet.DloDls.Override);
                dataTableOverride.Columns.Add(FeatureSet.DloDls.Override, typeof(bool));
                dataTableOverride.Rows.Add(ViewModel.Override.Value);
                FeatureItemData featureItemDataOverride = new FeatureItemData
                {
                    ItemName = FeatureSet.DloDls.Override,
                    FeatureData = dataTableOverride,
                };
                data.ItemData.Add(featureItemDataOverride.ItemName, featureItemDataOverride);

                DataTable dataTableSwitching = new DataTable(FeatureSet.DloDls.Switching);
                dataTableSwitching.Columns.Add(FeatureSet.DloDls.Switching, typeof(bool));
                dataTableSwitching.Rows.Add(ViewModel.Switching.Value);
                FeatureItemData featureItemDataSwitching = new FeatureItemData
                {
                    ItemName = FeatureSet.DloDls.Switching,
                    FeatureData = dataTableSwitching,
                };
                data.ItemData.Add(featureItemDataSwitching.ItemName, featureItemDataSwitching);
            }

            return data;
        }

        /// <summary>
        /// Receives the data after a feature data has been received.
        /// </summary>
        /// <param name="featureName">The name of the received feature data.</param>
        public override void HandleFeatureDataReceived(string featureName)
        {
            // Configuration
            if (featureName == FeatureSet.DloDls.Values)
            {
                // Device values land in the temporary view model, not the live one, so a read can
                // be compared before it is applied. Rows[0] exists only if the read response
                // handler added a row after the tables were cleared.
                DataTable dataTableSwitching = Script.GetData(FeatureSet.DloDls.Switching);
                TempViewModel.Switching.Value = dataTableSwitching.Rows[0].Field<bool>(FeatureSet.DloDls.Switching);

                DataTable dataTableOverride = Script.GetData(FeatureSet.DloDls.Override);
                TempViewModel.Override.Value = dataTableOverride.Rows[0].Field<bool>(FeatureSet.DloDls.Override);
            }
        }

        /// <summary>
        /// Reads the features settings from the connected device to the feature stored in viewModel.
        /// </summary>
        public override void ReadConfiguration()
        {
            DloDlsScriptBase script = (DloDlsScript)Script;
            ExecuteReadWriteFunction(() => script.QueueRead(ReadNode), FeatureSet.DloDls.Values);
        }

        /// <summary>
        /// Writes the features settings stored in viewModel to the connected device.
        /// </summary>
        public override void WriteConfiguration()
        {
            DloDlsScriptBase script = (DloDlsScript)Script;
            // The byte order is override first, then switching. It must match the read parsing in
            // DloDlsScript, where Data[0] is override and Data[1] is switching.
            byte[] data = new byte[2] {
                Conversion.ToByte(ViewModel.Override.Value),
                Conversion.ToByte(ViewModel.Switching.Value),
            };

            // The write is queued under the same Values name as the read, so
            // HandleFeatureDataReceived reacts to both.
            ExecuteReadWriteFunction(() => script.QueueWrite(data, WriteNode), FeatureSet.DloDls.Values);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Checks that the FeatureDataCollection is valid and contains all tables that is needed for this FeatureIOHandler.
        /// </summary>
        /// <param name="data">The FeatureDataCollection to validate.</param>
        /// <returns>True if the FeatureDataCollection can be set to this FeatureIOHandler, otherwise false.</returns>
        private static bool IsInputFeatureDataValid(FeatureData data)
        {
            // Only the presence of both keys is checked, not the table contents or the row count.
            if (!data.ItemData.ContainsKey(FeatureSet.DloDls.Override))
            {
                return false;
            }

            if (!data.ItemData.ContainsKey(FeatureSet.DloDls.Switching))
            {
                return false;
            }

            return true;
        }

        #endregion
    }
}
