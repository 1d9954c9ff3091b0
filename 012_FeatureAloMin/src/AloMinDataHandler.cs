/*
 * Converts the AloMin view model's single integer value to and from a one-column, one-row
 * DataTable inside FeatureData, and has the device read or write that value through AloMinScript.
 * GetFeatureData serializes the model only when it is valid. SetFeatureData loads into a clone and
 * returns it, so the live model is left untouched. Received device values go into TempModel, not
 * Model.
 */
using System;
using System.Data;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureAloMin
{
    #region DataHandler
    internal class AloMinDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        #region Public Methods
        public AloMinDataHandler(AloMinViewModel model) :
            base(model, FeatureSet.AloMin)
        {
        }
        #endregion

        #region Private Properties
        /// <summary>
        /// Both casts throw InvalidCastException if the base models are not AloMinViewModelData
        /// instances.
        /// </summary>
        private AloMinViewModelData AloMinModel { get { return (AloMinViewModelData)base.Model; } }
        private AloMinViewModelData AloMinTempModel { get { return (AloMinViewModelData)base.TempModel; } }
        #endregion

        #region Public Methods
        public bool IsDataValidForSaving()
        {
            return Model.IsValid;
        }

        public FeatureData GetFeatureData(bool allowSaving)
        {
            FeatureItemData featureItemData;

            FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

            // On invalid data the caller still gets a FeatureData object, but its ItemData is
            // empty.
            if (!Model.IsValid)
            {
                string s1 = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
                string s2 = null;
                InvokeErrorMessage(s1, s2);
                return featureData;
            }

            // The table name, the column name and the ItemData key all use AloMinValue, which is
            // the key SetFeatureData looks up.
            DataTable dataTable = new DataTable(FeatureSet.AloMin.AloMinValue);
            dataTable.Columns.Add(FeatureSet.AloMin.AloMinValue, typeof(int));

            featureItemData = new FeatureItemData();
            featureItemData.ItemName = FeatureSet.AloMin.AloMinValue;

            featureItemData.FeatureData = dataTable;

            featureData.ItemData.Add(featureItemData.ItemName, featureItemData);

            // The row can be added after the table is stored, because the item holds a reference
            // to the same table.
            dataTable.Rows.Add(new Object[] {AloMinModel.AloMinValue.Value});

            return featureData;
        }



        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            FeatureItemData item;

            // A missing item is reported and yields null rather than a partially loaded model.
            if (!data.ItemData.ContainsKey(FeatureSet.AloMin.AloMinValue))
            {
                string s1 = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues,
                                    FeatureId);
                string s2 = null;
                InvokeErrorMessage(s1, s2);

                return null;
            }

            // The clone receives the loaded value and is validated, while Model keeps its current
            // state.
            AloMinViewModelData m = (AloMinViewModelData)Model.Clone();

            item = data.ItemData[FeatureSet.AloMin.AloMinValue];
            // Only row 0 is read. An empty table throws, and the stored value must be a boxed int
            // for the cast.
            m.AloMinValue.Value = (int)item.FeatureData.Rows[0][FeatureSet.AloMin.AloMinValue];
            m.Validate();

            return m;
        }
        #endregion

        #region Protected Methods

        public override void ReadConfiguration()
        {
            AloMinScript aloMinScript = (AloMinScript)Script;
            ExecuteReadWriteFunction(() => aloMinScript.QueueReadNode(ReadNode), FeatureSet.AloMin.AloMinValue);
        }

        public override void WriteConfiguration()
        {
            // The value is copied into a local before the lambda, so the queued write uses the
            // value at call time.
            int aloMinValue = AloMinModel.AloMinValue.Value;
            AloMinScript aloMinScript = (AloMinScript)Script;
            // QueueWriteNode throws ArgumentException for values outside 0..AloMinValueMax.
            ExecuteReadWriteFunction(() => aloMinScript.QueueWriteNode(aloMinValue,WriteNode), FeatureSet.AloMin.AloMinValue);
        }

        public override void HandleFeatureDataReceived(string featureName)
        {
            DataTable featureData = Script.GetData(featureName);

            // Data for any other feature name is fetched but ignored.
            if (featureName == FeatureSet.AloMin.AloMinValue)
            {
                AloMinTempModel.AloMinValue.Value = (int)featureData.Rows[0][FeatureSet.AloMin.AloMinValue];
            }
        }
        #endregion
    }
    #endregion
}
