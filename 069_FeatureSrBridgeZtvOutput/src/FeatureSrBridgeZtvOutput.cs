/*
 * Provides the plugin entry points for the SR Bridge ZTV output feature: the script, the view
 * model and a data handler that moves the curve selection and the user-specified curve points
 * between the view model, saved feature tables and the device. Loading from file fills a validated
 * clone of the model, while saving builds one table for the selection and one row-per-point table
 * for the curves. A device read runs the script's reset call for the Values item, and
 * HandleFeatureDataReceived then copies the returned selection and point list into the temporary
 * model. A write queues the selection first, and queues the packed curve bytes only when the
 * selection is the user-specified value.
 */
using System;
using System.Collections.Generic;
using System.Data;
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using static Utility.FeatureSet;
using static FeatureGenerics.FeatureGenericStrings;
using ViewModelData = FeatureSrBridgeZtvOutput.SrBridgeZtvOutputViewModelData;
using UserSpecifiedCurve = FeatureSrBridgeZtvOutput.UserSpecifiedCurve;
using SrBridgeZtvOutputViewModel = FeatureSrBridgeZtvOutput.SrBridgeZtvOutputViewModel;

namespace FeatureSrBridgeZtvOutput
{
    /// <summary>
    /// Plugin class for SR Bridge ZTV Output.
    /// </summary>
    public class FeatureSrBridgeZtvOutput : IFeaturePlugin
    {
        // See base class.
        public string FeatureId => Utility.FeatureSet.SrBridgeZtvOutput.FeatureId;

        // See base class.
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only the matching script id produces a script; any other id gets null.
            if (scriptId == SrBridgeZtvOutput.ScriptId)
            {
                return new SrBridgeZtvOutputFeature(commManager);
            }

            return null;
        }

        // See base class.
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The view model is built from this plugin's own FeatureId and short name, with the
            // version passed in.
            return new SrBridgeZtvOutputViewModel(FeatureId, SrBridgeZtvOutput.ShortName, featureVersion);
        }

        // See base class.
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
        }

        // See base class.
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, Utility.IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The as cast passes null to the handler when the view model is of another type.
            return new SrBridgeZtvOutputDataHandler(viewModel as SrBridgeZtvOutputViewModel);
        }
    }

    /// <summary>
    /// Data handler used to save and retrieve feature configuration data to/from disk.
    /// </summary>
    internal class SrBridgeZtvOutputDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        #region Constants

        /// <summary>
        /// Each curve point is packed as two bytes, dim level first and then output voltage.
        /// </summary>
        private const int NUMBER_OF_BYTES_PER_USER_SPECIFIED_CURVE = 2;

        /// <summary>
        /// Selection value that makes WriteConfiguration also send the user-specified curve points.
        /// </summary>
        private const byte USER_SPECIFIED_CURVE = 255;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SrBridgeZtvOutputDataHandler"/> class. 
        /// </summary>
        /// <param name="viewModel">
        /// View models that is associated with this data handler.
        /// </param>
        public SrBridgeZtvOutputDataHandler(FeatureViewModel viewModel)
          : base(viewModel, Utility.FeatureSet.SrBridgeZtvOutput)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Typed view of Model; the cast throws if the base model is of another type.
        /// </summary>
        private ViewModelData _model => (ViewModelData)Model;

        /// <summary>
        /// Typed view of TempModel, which HandleFeatureDataReceived fills from device data.
        /// </summary>
        private ViewModelData _tempModel => (ViewModelData)TempModel;

        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the feature data is valid for saving.
        /// </summary>
        /// <returns>
        /// Flag indicates whether the feature data is valid for saving.
        /// </returns>
        public bool IsDataValidForSaving() => Model.IsValid;

        /// <summary>
        /// Sets the feature data.
        /// </summary>
        /// <param name="data">
        /// Data read.
        /// </param>
        /// <param name="allowLoadingEnabled">
        /// Flag indicates whether loading of the feature enabled should be allowed or not.
        /// </param>
        /// <param name="allowLoadingConfiguration">
        /// Flag indicates whether loading of the feature configuration should be allowed or not.
        /// </param>
        /// <returns>
        /// Temporary clone of target model that is populated from data.
        /// </returns>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // Both items must be present; otherwise an error is raised and null is returned,
            // leaving the model untouched.
            if (!VerifyFeatureHasData(data))
            {
                string error = string.Format(DataHandler_Error_WhileLoadingFeatureValues, FeatureId);

                InvokeErrorMessage(error);

                return null;
            }

            // Changes go to a clone, so the live model is altered only if the caller applies the
            // returned copy.
            var tempModel = (ViewModelData)_model.Clone();

            // With configuration loading disallowed, the unchanged clone is still validated and
            // returned.
            if (allowLoadingConfiguration)
            {
                tempModel.SuspendEvents();

                FeatureItemData item = data.ItemData[SrBridgeZtvOutput.ZtvCurveSelection];

                // Only the first row is read, and the unboxing cast requires the cell to hold a
                // byte exactly.
                tempModel.ZtvCurveSelection.Value = (byte)item.FeatureData.Rows[0][SrBridgeZtvOutput.ZtvCurveSelection];

                item = data.ItemData[SrBridgeZtvOutput.UserSpecifiedCurves];

                var userSpecifiedCurvesTable = item.FeatureData;

                SetUserDefinedCurves(userSpecifiedCurvesTable, tempModel);

                tempModel.ResumeEvents();
            }

            // Validation runs on both paths, so the returned clone carries an up-to-date validity
            // state.
            tempModel.Validate();

            return tempModel;
        }

        /// <summary>
        /// Gets the feature data.
        /// </summary>
        /// <param name="allowSaving">
        /// Flag indicates whether saving should be allowed or not.
        /// </param>
        /// <returns>
        /// Feature data generated.
        /// </returns>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            // The result always carries id, extension and version, so an invalid model or
            // disallowed save still returns an object, just with no items.
            FeatureData featureData = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);

            if (!_model.IsValid)
            {
                var error = string.Format(DataHandler_Error_FeatureDataIsInvalid, FeatureId);
                
                InvokeErrorMessage(error);

                return featureData;
            }

            if (allowSaving)
            {
                // The selection is stored as a one-column, one-row table named after the item.
                DataTable curveSelection = new DataTable(SrBridgeZtvOutput.ZtvCurveSelection);

                curveSelection.Columns.Add(SrBridgeZtvOutput.ZtvCurveSelection, typeof(byte));

                curveSelection.Rows.Add(_model.ZtvCurveSelection.Value);

                FeatureItemData curveSelectionData = new FeatureItemData()
                {
                    ItemName = SrBridgeZtvOutput.ZtvCurveSelection,
                    FeatureData = curveSelection
                };

                // Curve points go into a separate table, one row per point.
                DataTable userSpecifiedCurves = GetUserSpecifiedCurves();

                FeatureItemData userSpecifiedCurvesData = new FeatureItemData()
                {
                    ItemName = SrBridgeZtvOutput.UserSpecifiedCurves,
                    FeatureData = userSpecifiedCurves
                };

                featureData.ItemData.Add(curveSelectionData.ItemName, curveSelectionData);

                featureData.ItemData.Add(userSpecifiedCurvesData.ItemName, userSpecifiedCurvesData);
            }

            return featureData;
        }

        /// <summary>
        /// Handles the feature data received.
        /// </summary>
        /// <param name="featureName">
        /// Name of the feature.
        /// </param>
        public override void HandleFeatureDataReceived(string featureName)
        {
            // Only the Values notification is handled; other feature names are ignored.
            if (featureName == SrBridgeZtvOutput.Values)
            {
                var curveSelection = Script.GetData(SrBridgeZtvOutput.ZtvCurveSelection);

                _tempModel.ZtvCurveSelection.Value = curveSelection.Rows[0].Field<byte>(SrBridgeZtvOutput.ZtvCurveSelection);

                var userSpecifiedCurves = Script.GetData(SrBridgeZtvOutput.UserSpecifiedCurves);

                // From the device, all points arrive in one cell as a list of (dim level, output
                // voltage) tuples, unlike the file format's one row per point.
                var parameters = userSpecifiedCurves.Rows[0].Field<List<Tuple<byte, byte>>>(SrBridgeZtvOutput.UserSpecifiedCurves);

                // The list is cleared first so the temporary model holds exactly the points just
                // received.
                _tempModel.UserSpecifiedCurves.Parameters.Clear();

                foreach (var item in parameters)
                {
                    _tempModel.UserSpecifiedCurves.Parameters.Add(new UserSpecifiedCurve(item.Item1, item.Item2));
                }
            }
        }

        /// <summary>
        /// Reads the configuration.
        /// </summary>
        public override void ReadConfiguration()
        {
            // The cast requires the script created by GetScript for this feature.
            var script = (SrBridgeZtvOutputFeature)Script;

            // The read result comes back through HandleFeatureDataReceived under the Values name.
            ExecuteReadWriteFunction(() => script.ResetCurveTables(ReadNode), SrBridgeZtvOutput.Values);
        }

        /// <summary>
        /// Writes the configuration.
        /// </summary>
        public override void WriteConfiguration()
        {
            var script = (SrBridgeZtvOutputFeature)Script;

            // The selection is captured once here to decide whether curve data has to follow.
            byte dataValue = _model.ZtvCurveSelection.Value;

            ExecuteReadWriteFunction(() => script.QueueCurveSelectionWrite(_model.ZtvCurveSelection.Value, WriteNode), SrBridgeZtvOutput.ZtvCurveSelection);

            // For example, a selection of 255 goes on to write the curves, while any other value
            // writes only the selection.
            if (!dataValue.Equals(USER_SPECIFIED_CURVE))
            {
                return;
            }

            var curves = _model.UserSpecifiedCurves.Parameters;

            // For example, three points give six bytes laid out as d0, v0, d1, v1, d2, v2; an
            // empty list still queues a zero-length array.
            var length = curves.Count * NUMBER_OF_BYTES_PER_USER_SPECIFIED_CURVE;

            var data = new byte[length];

            var i = 0;

            foreach (var item in curves)
            {
                data[i++] = item.DimLevel.Value;

                data[i++] = item.OutputVoltage.Value;
            }

            // Curves are queued after the selection, so the device receives the user-curve
            // selection before the points.
            ExecuteReadWriteFunction(() => script.QueueUserCurvesWrite(data, WriteNode), SrBridgeZtvOutput.UserSpecifiedCurves);
        }

        /// <summary>
        /// File data counts as usable only when both the selection item and the curves item exist.
        /// </summary>
        private static bool VerifyFeatureHasData(FeatureData data)
        {
            return data.ItemData.ContainsKey(SrBridgeZtvOutput.ZtvCurveSelection) && data.ItemData.ContainsKey(SrBridgeZtvOutput.UserSpecifiedCurves);
        }

        private static void SetUserDefinedCurves(DataTable data, ViewModelData model)
        {
            // Existing points are replaced, and rows are added in table order; each cell must hold
            // a byte for the unboxing casts to succeed.
            model.UserSpecifiedCurves.Parameters.Clear();

            foreach (DataRow row in data.Rows)
            {
                var dimLevel = (byte)row[SrBridgeZtvOutput.DimLevel];

                var outputVoltage = (byte)row[SrBridgeZtvOutput.OutputVoltage];

                model.UserSpecifiedCurves.Parameters.Add(
                    new UserSpecifiedCurve(dimLevel, outputVoltage));
            }
        }

        /// <summary>
        /// Columns are read back by name in SetUserDefinedCurves, so their order here does not
        /// affect loading.
        /// </summary>
        private DataTable GetUserSpecifiedCurves()
        {
            DataTable data = new DataTable();

            data.Columns.Add(SrBridgeZtvOutput.OutputVoltage, typeof(byte));

            data.Columns.Add(SrBridgeZtvOutput.DimLevel, typeof(byte));

            var model = (SrBridgeZtvOutputViewModel)Model;

            foreach (var curve in model.UserSpecifiedCurves.Parameters)
            {
                var row = data.NewRow();

                row[SrBridgeZtvOutput.OutputVoltage] = curve.OutputVoltage.Value;

                row[SrBridgeZtvOutput.DimLevel] = curve.DimLevel.Value;

                data.Rows.Add(row);
            }

            return data;
        }

        #endregion
    }
}
