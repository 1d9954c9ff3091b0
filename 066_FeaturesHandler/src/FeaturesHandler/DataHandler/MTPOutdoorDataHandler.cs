/*
 * Moves the MTP outdoor feature's settings between its view model, DataTable-based FeatureData
 * packages and the device script. GetFeatureData packs the enabled flag, the three schedule values
 * and the selected resistance into three named single-row tables, and SetFeatureData reads those
 * three tables back into a cloned model. Reads and writes go through ExecuteReadWriteFunction with
 * the script cast to MtpOutdoorFeature. Script data that arrives later is applied to TempModel by
 * HandleFeatureDataReceived, keyed by the same FeatureSet.MtpOutdoor names.
 */
using System.Data;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModel;
using Utility;

namespace FeaturesHandler.DataHandler
{
    class MtpOutdoorDataHandler : FeatureDataHandlerBase,IFileDataHandler
    {
        #region Constructor

        public MtpOutdoorDataHandler(MTPOutdoorViewModel model)
            : base(model, FeatureSet.MtpOutdoor)
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed views of the base Model and TempModel. Each access casts, so the base models must
        /// be MTPOutdoorViewModelData.
        /// </summary>
        MTPOutdoorViewModelData  Model
        {
            get { return (MTPOutdoorViewModelData)base.Model; }
        }

        MTPOutdoorViewModelData TempModel
        {
            get { return (MTPOutdoorViewModelData)base.TempModel; }
        }

        #endregion
        
        #region Methods
   
        public bool IsDataValidForSaving()
        {
            return base.Model.IsValid;
        }

        public FeatureData GetFeatureData(bool allowSaving)
        {
            // The package carries the feature id, extension and version even when it ends up with
            // no items.
            FeatureData fd = new FeatureData(FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);

            // An invalid model reports an error and returns the package without any item tables,
            // instead of throwing.
            if (!Model.IsValid)
            {
                string msg = string.Format(DataHandlerStrings.SaveFeatureErrorFormat, FeatureId);
                InvokeErrorMessage(msg, null);
                return fd;
            }
            // With allowSaving false, a valid model also yields an empty package. Otherwise three
            // items are added, keyed by their item names, and SetFeatureData later requires all
            // three.
            if (allowSaving)
            {
  
                var enabled = new FeatureItemData();
                enabled.ItemName = FeatureSet.MtpOutdoor.Enabled;
                enabled.FeatureData = CreateEnabledTable();
                fd.ItemData.Add(enabled.ItemName, enabled);

                var configuration = new FeatureItemData();
                configuration.ItemName = FeatureSet.MtpOutdoor.Values;
                configuration.FeatureData = GetConfigurationData();
                fd.ItemData.Add(configuration.ItemName, configuration);

                var resistanceConfiguration = new FeatureItemData();
                resistanceConfiguration.ItemName = FeatureSet.MtpOutdoor.SelectedResistance;
                resistanceConfiguration.FeatureData = CreateResistanceTable();
                fd.ItemData.Add(resistanceConfiguration.ItemName, resistanceConfiguration);
            }

            return fd;
        }

        public FeatureGenerics.ViewModel.FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // All three items must be present even when a flag below skips loading them. If one is
            // missing, an error is reported and null is returned.
            if (!data.ItemData.ContainsKey(FeatureSet.MtpOutdoor.Values) || !data.ItemData.ContainsKey(FeatureSet.MtpOutdoor.Enabled) || !data.ItemData.ContainsKey(FeatureSet.MtpOutdoor.SelectedResistance))
            {
                string msg = string.Format(DataHandlerStrings.LoadFeatureErrorFormat,  FeatureId);
                InvokeErrorMessage(msg, null);
                return null;
            }

            // Work on a clone so the live model stays unchanged; the caller receives the clone.
            MTPOutdoorViewModelData tdm = (MTPOutdoorViewModelData)base.Model.Clone();
            if (allowLoadingEnabled)
            {
                var enabled = data.ItemData[FeatureSet.MtpOutdoor.Enabled];
                // Each table is read from row 0 only, so it must hold at least one row. The
                // unboxing casts need bool or int columns, as CreateEnabledTable and
                // GetConfigurationData produce.
                bool enableData=(bool)enabled.FeatureData.Rows[0][FeatureSet.MtpOutdoor.Enabled];
                tdm.FeatureEnabled = enableData;
            }
            if (allowLoadingConfiguration)
            {
                var config = data.ItemData[FeatureSet.MtpOutdoor.Values];
                var fd = config.FeatureData;

                tdm.Schedule.DimLevel.Value = (int)fd.Rows[0]["HighTempPercentage"];
                tdm.Schedule.TempStartDim.Value = (int)fd.Rows[0]["TempStartDim"];
                tdm.Schedule.TempStopDim.Value = (int)fd.Rows[0]["TempStopDim"];

                var resistanceConfig = data.ItemData[FeatureSet.MtpOutdoor.SelectedResistance];
                var resFd = resistanceConfig.FeatureData;

                // The resistance is applied after the schedule values and is followed by
                // UpdateResistanceDependentLimits, so the limits reflect the loaded resistance
                // before Validate runs.
                var resistance = (int)resFd.Rows[0][FeatureSet.MtpOutdoor.SelectedResistance];
       
                tdm.SelectedResistance.Value = resistance;
            
                tdm.UpdateResistanceDependentLimits();

            }
            // Validate runs whether or not anything was loaded, so the returned clone carries
            // fresh validation state.
            tdm.Validate();
            return tdm;
        }

        public override void ReadEnabled()
        {
            ExecuteReadWriteFunction(() => ((MtpOutdoorFeature)Script).ReadEnabled(ReadNode), FeatureSet.MtpOutdoor.Enabled);
        }

        public override void ReadConfiguration()
        {
            // Values is requested before SelectedResistance. The resistance read also depends on
            // Model.HasMTPExtend, which is read when the lambda runs.
            var mtpScript = (MtpOutdoorFeature)Script;
            ExecuteReadWriteFunction(() => mtpScript.ReadValues(ReadNode), FeatureSet.MtpOutdoor.Values);
            ExecuteReadWriteFunction(() => { mtpScript.ReadSelectedResistance(Model.HasMTPExtend, ReadNode); }, FeatureSet.MtpOutdoor.SelectedResistance);
        }

        public override void WriteEnabled()
        {
            var mtpScript = (MtpOutdoorFeature)Script;
            ExecuteReadWriteFunction(() => mtpScript.WriteEnabled(Model.FeatureEnabled, WriteNode), FeatureSet.MtpOutdoor.Enabled);
        }
        public override void WriteConfiguration()
        {
            // The schedule values are copied into locals here, while the resistance lambda below
            // reads Model only when it executes.
            int highTempPerc = Model.Schedule.DimLevel.Value;
            int dimStart = Model.Schedule.TempStartDim.Value;
            int dimStop = Model.Schedule.TempStopDim.Value;
            var mtpScript = (MtpOutdoorFeature)Script;
            ExecuteReadWriteFunction(() => mtpScript.WriteValues(highTempPerc, dimStart, dimStop, WriteNode), FeatureSet.MtpOutdoor.Values);
            ExecuteReadWriteFunction(() => { mtpScript.WriteSelectedResistance(Model.SelectedResistance.Value, Model.HasMTPExtend, WriteNode); }, FeatureSet.MtpOutdoor.SelectedResistance);

        }

        /// <summary>
        /// Results land in TempModel, not Model. Any feature name other than the three known keys
        /// is ignored, and each branch reads only row 0 of the script's table.
        /// </summary>
        public override void HandleFeatureDataReceived(string featureName)
        {
            if (featureName == FeatureSet.MtpOutdoor.Values)
            {
                DataTable fd = Script.GetData(featureName);
              
                TempModel.Schedule.DimLevel.Value = (int)fd.Rows[0]["HighTempPercentage"];
                TempModel.Schedule.TempStartDim.Value = (int)fd.Rows[0]["TempStartDim"];
                TempModel.Schedule.TempStopDim.Value = (int)fd.Rows[0]["TempStopDim"];
  
            }
            else if (featureName == FeatureSet.MtpOutdoor.Enabled)
            {
                DataTable fd = Script.GetData(featureName);
                TempModel.FeatureEnabled = (bool)fd.Rows[0][FeatureSet.MtpOutdoor.Enabled];
            }
            else if (featureName == FeatureSet.MtpOutdoor.SelectedResistance)
            {
                DataTable fd = Script.GetData(featureName);
                TempModel.SelectedResistance.Value = (int)fd.Rows[0][FeatureSet.MtpOutdoor.SelectedResistance];
                // Recompute the limits tied to the resistance right after it changes, as
                // SetFeatureData does.
                TempModel.UpdateResistanceDependentLimits();


            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Builds a one-row table with a single int column named after the SelectedResistance key.
        /// </summary>
        public DataTable CreateResistanceTable()
        {
            var table = new DataTable();
            table.Columns.Add(FeatureSet.MtpOutdoor.SelectedResistance, typeof(int));
            table.Rows.Add(((MTPOutdoorViewModel)base.Model).SelectedResistance.Value);
            return table;
        }

        /// <summary>
        /// Builds a one-row bool table named after the Enabled key, matching what SetFeatureData
        /// and HandleFeatureDataReceived read back.
        /// </summary>
        public DataTable CreateEnabledTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add(FeatureSet.MtpOutdoor.Enabled, typeof(bool));
            table.Rows.Add(this.Model.FeatureEnabled);
            return table;
        }

        /// <summary>
        /// The column names match the literal keys read in SetFeatureData and
        /// HandleFeatureDataReceived. Those readers look up columns by name, so their order here
        /// only matters to the row insert below.
        /// </summary>
        private DataTable GetConfigurationData()
        {
            DataTable table = new DataTable();
            table.Columns.Add("HighTempPercentage", typeof(int));
            table.Columns.Add("TempStopDim", typeof(int));
            table.Columns.Add("TempStartDim", typeof(int));
            GetMultiRowsTable(table);
            return table;
        }

        private void GetMultiRowsTable(DataTable table)
        {
            // Values are passed in column order: DimLevel goes to HighTempPercentage, then
            // TempStopDim, then TempStartDim. Reordering the columns above without changing this
            // line would swap start and stop.
            table.Rows.Add(Model.Schedule.DimLevel.Value, Model.Schedule.TempStopDim.Value, Model.Schedule.TempStartDim.Value);
        }

        #endregion


    }
}
