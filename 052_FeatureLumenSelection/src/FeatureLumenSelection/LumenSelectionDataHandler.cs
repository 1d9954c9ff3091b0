namespace FeatureLumenSelection
{
    using System;
    using System.Data;
    using FeatureGenerics;
    using FeatureGenerics.DataHandler;
    using FeatureGenerics.ViewModel;
    using Utility;

    /// <summary>
    ///     Data Handler class for the Feature Lumen Selection.
    /// </summary>
    internal class LumenSelectionDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        /// <summary>
        ///     Initializes a new instance of the <see cref="LumenSelectionDataHandler" /> class.
        /// </summary>
        /// <param name="viewModel">The concrete View Model instane for configuration.</param>
        public LumenSelectionDataHandler(FeatureGenerics.ViewModel.FeatureViewModel viewModel)
            : base(viewModel, FeatureSet.LumenSelection)
        {
        }

        /// <summary>
        ///     Gets the Model of the feature from the Feature View Model.
        /// </summary>
        private LumenSelectionViewModelData LumenModel
        {
            get
            {
                return (LumenSelectionViewModelData)this.Model;
            }
        }

        /// <summary>
        ///     Gets the temporary Model of the feature from the Feature View Model.
        /// </summary>
        private LumenSelectionViewModelData LumenTempModel
        {
            get
            {
                return (LumenSelectionViewModelData)this.TempModel;
            }
        }

        /// <summary>
        ///     Check if the data for saving, loaded into the Feature Data Handler class is valid.
        /// </summary>
        /// <returns>True, if the data is valid for saving.</returns>
        public bool IsDataValidForSaving()
        {
            return this.Model.IsValid;
        }

        /// <summary>
        ///     Gets the Model data which will be validated internally and converted into Feature Data.
        /// </summary>
        /// <param name="allowSaving">Predicate specifies if the data can be saved.</param>
        /// <returns>Returns the generated Feature Data.</returns>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            var featureData = new FeatureData(this.FeatureId, this.Model.FeatureIdExtension, this.Model.FeatureVersion);
            // Invalid model data yields a FeatureData with no items and raises an error message.
            if (this.LumenModel.IsValid)
            {
                // When saving is not allowed, a valid model still returns the feature data, only
                // without any items.
                if (allowSaving)
                {
                    var lumenCorrectionEnabledData = new DataTable(FeatureSet.LumenSelection.LumenCorrectionEnabled);
                    lumenCorrectionEnabledData.Columns.Add(FeatureSet.LumenSelection.LumenCorrectionEnabled, typeof(bool));
                    lumenCorrectionEnabledData.Rows.Add(this.LumenModel.LumenCorrectionEnabled.Value);
                    
                    var lumenLevelData = new DataTable(FeatureSet.LumenSelection.LumenLevel);
                    lumenLevelData.Columns.Add(FeatureSet.LumenSelection.LumenLevel, typeof(int));
                    // The GUI level is saved rather than the model level, so loading divides by
                    // the output ratio to recover the model level.
                    lumenLevelData.Rows.Add(this.LumenModel.GuiLumenLevel);
                    
                    var luminaireOutputRatioData = new DataTable(FeatureSet.LumenSelection.LuminaireOutputRatio);
                    luminaireOutputRatioData.Columns.Add(FeatureSet.LumenSelection.LuminaireOutputRatio, typeof(int));
                    luminaireOutputRatioData.Rows.Add(this.LumenModel.LuminaireOutputRatio.Value);

                    var lumenCorrectionItem = new FeatureItemData
                    {
                        ItemName = FeatureSet.LumenSelection.LumenCorrectionEnabled,
                        FeatureData = lumenCorrectionEnabledData
                    };
                    
                    var lumenLevelItem = new FeatureItemData
                    {
                        ItemName = FeatureSet.LumenSelection.LumenLevel,
                        FeatureData = lumenLevelData
                    };

                    var luminaireOutputRatioItem = new FeatureItemData
                    {
                        ItemName = FeatureSet.LumenSelection.LuminaireOutputRatio,
                        FeatureData = luminaireOutputRatioData
                    };
                    
                    // Each ItemName must be unique in ItemData; Add throws on a duplicate key.
                    featureData.ItemData.Add(lumenCorrectionItem.ItemName, lumenCorrectionItem);
                    featureData.ItemData.Add(lumenLevelItem.ItemName, lumenLevelItem);
                    featureData.ItemData.Add(luminaireOutputRatioItem.ItemName, luminaireOutputRatioItem);
                }

                return featureData;
            }

            this.InvokeErrorMessage(ResourceStrings.GetString(30361), null);
            return featureData;
        }

        /// <summary>
        ///     Gets the Model data which are converted from Feature Data into a View Model data.
        /// </summary>
        /// <param name="data">The Feature data used to set the View Model.</param>
        /// <param name="allowLoadingEnabled">Flag controls if parameter status is enabled.</param>
        /// <param name="allowLoadingConfiguration">Flag controls if configuration is loaded.</param>
        /// <returns>Returns the generated View Model based on data.</returns>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // All three items must be present; otherwise an error is raised and null is returned
            // instead of a partial model.
            if (data.ItemData.ContainsKey(FeatureSet.LumenSelection.LumenCorrectionEnabled) &&
                data.ItemData.ContainsKey(FeatureSet.LumenSelection.LumenLevel) &&
                data.ItemData.ContainsKey(FeatureSet.LumenSelection.LuminaireOutputRatio))
            {
                // A clone is edited so the live model stays unchanged until the caller takes the
                // returned view model.
                var m = (LumenSelectionViewModelData)this.LumenModel.Clone();

                if (allowLoadingConfiguration)
                {
                    var lumenCorrectionItem = data.ItemData[FeatureSet.LumenSelection.LumenCorrectionEnabled];
                    // Each item holds one row; an empty table throws here on Rows[0].
                    m.LumenCorrectionEnabled.Value = (bool)lumenCorrectionItem.FeatureData.Rows[0][FeatureSet.LumenSelection.LumenCorrectionEnabled];

                    var luminaireOutputRatioItem = data.ItemData[FeatureSet.LumenSelection.LuminaireOutputRatio];
                    m.LuminaireOutputRatio.Value = (int)luminaireOutputRatioItem.FeatureData.Rows[0][FeatureSet.LumenSelection.LuminaireOutputRatio];

                    // InitialLoad is set after the flag and ratio but before the level, so the
                    // level is assigned while the flag is on.
                    m.InitialLoad = true;

                    var lumenLevelItem = data.ItemData[FeatureSet.LumenSelection.LumenLevel];
                    // The stored level is scaled back by the output ratio: a stored 4500 with a
                    // ratio of 90 gives 4500 * 100 / 90 = 5000. Integer division truncates, and a
                    // stored ratio of zero throws DivideByZeroException.
                    m.LumenLevel.Value = (int)(((int)lumenLevelItem.FeatureData.Rows[0][FeatureSet.LumenSelection.LumenLevel] * 100) / (int)luminaireOutputRatioItem.FeatureData.Rows[0][FeatureSet.LumenSelection.LuminaireOutputRatio]);
                }

                // Validation runs even when configuration loading is off, so the returned clone
                // always has a fresh status.
                m.Validate();
                return m;
            }

            this.InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, this.FeatureId), null);
            return null;
        }

        /// <summary>
        ///     Read the configuration from the Feature Script and populate the Model.
        /// </summary>
        public override void ReadConfiguration()
        {
            var script = (LumenBankController)this.Script;
            this.ExecuteReadWriteFunction(() => script.RequestCorrectionNodeUpdate(this.ReadNode), FeatureSet.LumenSelection.LumenCorrectionEnabled);
            this.ExecuteReadWriteFunction(() => script.RequestLumenLevelNodeUpdate(this.ReadNode), FeatureSet.LumenSelection.LumenLevel);
            this.ExecuteReadWriteFunction(() => script.RequestOutputRatioNodeUpdate(this.ReadNode), FeatureSet.LumenSelection.LuminaireOutputRatio);

            // InitialLoad is set on the temporary model once all three reads are requested, not
            // when the values arrive.
            this.LumenTempModel.InitialLoad = true;
        }

        /// <summary>
        ///     Write the configuration to the Feature Script from the Model.
        /// </summary>
        public override void WriteConfiguration()
        {
            var script = (LumenBankController)this.Script;
            // The write order is the same as the read order: correction flag, level, then output
            // ratio.
            this.ExecuteReadWriteFunction(() => script.RequestCorrectionEnabledChange(this.LumenModel.LumenCorrectionEnabled.Value, this.WriteNode), FeatureSet.LumenSelection.LumenCorrectionEnabled);
            this.ExecuteReadWriteFunction(() => script.RequestLumenLevelChange(this.LumenModel.LumenLevel.Value, this.WriteNode), FeatureSet.LumenSelection.LumenLevel);
            this.ExecuteReadWriteFunction(() => script.RequestOutputRatioChange(this.LumenModel.LuminaireOutputRatio.Value, this.WriteNode), FeatureSet.LumenSelection.LuminaireOutputRatio);
        }

        /// <summary>
        ///     Start reading the configuration on receive of each value.
        /// </summary>
        /// <param name="featureName">Name of the feature which has completed receiving the value from the device.</param>
        public override void HandleFeatureDataReceived(string featureName)
        {
            var readData = this.Script.GetData(featureName);
            if (featureName == FeatureSet.LumenSelection.LumenCorrectionEnabled)
            {
                // The received table must have at least one row with a column named after the
                // item; otherwise Rows[0] or Field throws.
                this.LumenTempModel.LumenCorrectionEnabled.Value = readData.Rows[0].Field<bool>(FeatureSet.LumenSelection.LumenCorrectionEnabled);
            }
            else if (featureName == FeatureSet.LumenSelection.LumenLevel)
            {
                // InitialRead is set before the level is assigned, so anything reacting to the
                // level change sees the flag already set.
                this.LumenTempModel.InitialRead = true;
                this.LumenTempModel.LumenLevel.Value = readData.Rows[0].Field<int>(FeatureSet.LumenSelection.LumenLevel);
            }
            else if (featureName == FeatureSet.LumenSelection.LuminaireOutputRatio)
            {
                this.LumenTempModel.LuminaireOutputRatio.Value = readData.Rows[0].Field<int>(FeatureSet.LumenSelection.LuminaireOutputRatio);
            }
        }
    }
}
