/*
 * Converts the motor control settings for three axes (tilt, pan and zoom) between the view model
 * and two outside forms. One is a three-row DataTable used for saving and loading feature files.
 * The other is a 30-byte block written to the device through the feature script. GetFeatureData,
 * SetFeatureData and HandleFeatureDataReceived all share one table layout: row 0 is tilt, row 1
 * pan and row 2 zoom, each with the same seven columns. Values reported by the device go into the
 * temporary model, while saving and writing read the current model, and loading fills a clone
 * rather than the live model.
 */
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using Utility;

namespace FeatureMotorControl
{
    public class MotorControlDataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        #region Constants

        /// <summary>
        /// Moves the high byte of a 16-bit value into the low eight bits, so each two-byte field is
        /// sent high byte first.
        /// </summary>
        private const int FIRST_BYTE_SHIFT = 8;
        /// <summary>
        /// Added to every min and max range before it is split into bytes; a range of -500 becomes
        /// 31500, sent as bytes 123 and 12 (123 * 256 + 12 = 31500).
        /// </summary>
        private const int RANGE_OFFSET = 32000;

        #endregion

        #region Constructor

        public MotorControlDataHandler(FeatureViewModel viewModel)
            : base(viewModel, FeatureSet.MotorControl)
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Live model cast to the motor control type; the cast throws InvalidCastException if the
        /// base model is of another type.
        /// </summary>
        private MotorControlViewModelData Current
        {
            get { return (MotorControlViewModelData)Model; }
        }

        /// <summary>
        /// Device values from HandleFeatureDataReceived are written here, not into Current, so
        /// WriteConfiguration and GetFeatureData keep using the live values.
        /// </summary>
        private MotorControlViewModelData Temp
        {
            get { return (MotorControlViewModelData)TempModel; }
        }

        #endregion

        #region IFileDataHandler Members

        /// <summary>
        /// gets whether the VIewModel is valid for saving
        /// </summary>
        public bool IsDataValidForSaving()
        {
            return Model.IsValid;
        }

        /// <summary>
        /// gets the feature data
        /// </summary>
        /// <param name="allowSaving">specifies whether saving is allowed to be done</param>
        /// <returns>the feature data</returns>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            // Validity is checked before allowSaving, so invalid data raises an error message even
            // when saving is not allowed; both paths return null.
            if (!Current.IsValid)
            {
                // when feature data is invalid do not allow it to be saved
                InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId), null);
                return null;
            }

            // check if saving is allowed
            // E.g. during preview all features must be return their data
            // to update the preview, but this should not be saved to the camera
            if (!allowSaving)
                return null;// do not allow to be saved

            // The table name and the ItemData key are both FeatureSet.MotorControl.Values, which
            // is the key SetFeatureData looks up when loading.
            DataTable dt = new DataTable(FeatureSet.MotorControl.Values);

            // These column names and types are the contract with SetFeatureData and
            // HandleFeatureDataReceived, which unbox each cell with (bool) or (int); a cell of any
            // other type throws InvalidCastException there.
            dt.Columns.Add(Strings.LocalizedString02, typeof(bool));
            dt.Columns.Add(Strings.LocalizedString25, typeof(int));
            dt.Columns.Add(Strings.LocalizedString23, typeof(int));
            dt.Columns.Add(Strings.LocalizedString03, typeof(int));
            dt.Columns.Add(Strings.LocalizedString26, typeof(int));
            dt.Columns.Add(Strings.LocalizedString24, typeof(int));
            dt.Columns.Add(Strings.LocalizedString01, typeof(int));

            // Row order is fixed (tilt, then pan, then zoom) because readers fetch rows by index
            // 0, 1 and 2; reordering these calls would swap axes on load.
            dt.Rows.Add(
                Current.EnableTilt.Value,
                Current.MinTiltRange.Value,
                Current.MaxTiltRange.Value,
                Current.TiltFullRangeSteps.Value,
                Current.MinTiltSpeed.Value,
                Current.MaxTiltSpeed.Value,
                Current.CurrentTiltSpeed.Value);

            dt.Rows.Add(
                Current.EnablePan.Value,
                Current.MinPanRange.Value,
                Current.MaxPanRange.Value,
                Current.PanFullRangeSteps.Value,
                Current.MinPanSpeed.Value,
                Current.MaxPanSpeed.Value,
                Current.CurrentPanSpeed.Value);

            dt.Rows.Add(
                Current.EnableZoom.Value,
                Current.MinZoomRange.Value,
                Current.MaxZoomRange.Value,
                Current.ZoomFullRangeSteps.Value,
                Current.MinZoomSpeed.Value,
                Current.MaxZoomSpeed.Value,
                Current.CurrentZoomSpeed.Value);

            FeatureItemData item = new FeatureItemData
            {
                ItemName = FeatureSet.MotorControl.Values,
                FeatureData = dt
            };

            // The result carries the model's id extension and version, plus one item keyed by the
            // feature's value name.
            FeatureData fd = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion); ;
            fd.ItemData.Add(item.ItemName, item);

            return fd;
        }

        /// <summary>
        /// Sets the feature data
        /// </summary>
        /// <param name="data">the feature data</param>
        /// <param name="allowLoadingEnabled">if loading of the enabled flag should be allowed</param>
        /// <param name="allowLoadingConfiguration">if loading of all other items except the enabled flag should be allowed</param>
        /// <returns>null if the data could not be loaded; otherwise a model with the loaded values to allow validation</returns>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // Filling a clone leaves Model unchanged whether loading succeeds, returns null or
            // throws; the caller receives the filled clone to check and apply.
            var result = (MotorControlViewModelData)Model.Clone();

            // When configuration loading is off, data is never read, and the clone is returned as
            // a validated copy of the current values.
            if (allowLoadingConfiguration)
            {
                //check if the feature contains our data
                if (!data.ItemData.ContainsKey(FeatureSet.MotorControl.Values))
                {
                    InvokeErrorMessage(string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId), null);
                    return null;
                }

                // Each of rows 0 to 2 must exist and each cell must hold exactly a bool or int; a
                // shorter table or another cell type throws instead of returning null.
                var item = data.ItemData[FeatureSet.MotorControl.Values];

                result.EnableTilt.Value = (bool)item.FeatureData.Rows[0][Strings.LocalizedString02];
                result.MinTiltRange.Value = (int)item.FeatureData.Rows[0][Strings.LocalizedString25];
                result.MaxTiltRange.Value = (int)item.FeatureData.Rows[0][Strings.LocalizedString23];
                result.TiltFullRangeSteps.Value = (int)item.FeatureData.Rows[0][Strings.LocalizedString03];
                result.MinTiltSpeed.Value = (int)item.FeatureData.Rows[0][Strings.LocalizedString26];
                result.MaxTiltSpeed.Value = (int)item.FeatureData.Rows[0][Strings.LocalizedString24];
                result.CurrentTiltSpeed.Value = (int)item.FeatureData.Rows[0][Strings.LocalizedString01];

                result.EnablePan.Value = (bool)item.FeatureData.Rows[1][Strings.LocalizedString02];
                result.MinPanRange.Value = (int)item.FeatureData.Rows[1][Strings.LocalizedString25];
                result.MaxPanRange.Value = (int)item.FeatureData.Rows[1][Strings.LocalizedString23];
                result.PanFullRangeSteps.Value = (int)item.FeatureData.Rows[1][Strings.LocalizedString03];
                result.MinPanSpeed.Value = (int)item.FeatureData.Rows[1][Strings.LocalizedString26];
                result.MaxPanSpeed.Value = (int)item.FeatureData.Rows[1][Strings.LocalizedString24];
                result.CurrentPanSpeed.Value = (int)item.FeatureData.Rows[1][Strings.LocalizedString01];

                result.EnableZoom.Value = (bool)item.FeatureData.Rows[2][Strings.LocalizedString02];
                result.MinZoomRange.Value = (int)item.FeatureData.Rows[2][Strings.LocalizedString25];
                result.MaxZoomRange.Value = (int)item.FeatureData.Rows[2][Strings.LocalizedString23];
                result.ZoomFullRangeSteps.Value = (int)item.FeatureData.Rows[2][Strings.LocalizedString03];
                result.MinZoomSpeed.Value = (int)item.FeatureData.Rows[2][Strings.LocalizedString26];
                result.MaxZoomSpeed.Value = (int)item.FeatureData.Rows[2][Strings.LocalizedString24];
                result.CurrentZoomSpeed.Value = (int)item.FeatureData.Rows[2][Strings.LocalizedString01];
            }

            // Validation runs on the clone in both branches, so callers can inspect its validity
            // before applying it.
            result.Validate();

            return result;
        }
        #endregion

        #region Read/Write logic

        /// <summary>
        /// Reads the configuration from the physical device
        /// </summary>
        public override void ReadConfiguration()
        {
            // Passes Read and the feature name to ExecuteReadWriteFunction; Read calls ReadValues
            // on the script with ReadNode.
            ExecuteReadWriteFunction(Read, FeatureSet.MotorControl.Values);
        }

        /// <summary>
        /// Write the configuration to the physical device
        /// </summary>
        public override void WriteConfiguration()
        {
            // The script must be a MotorControlScriptV1; otherwise the cast throws before any
            // bytes are built.
            var motorScript = (MotorControlScriptV1)Script;

            // Each enable flag is sent as a single byte, 1 for on and 0 for off.
            var tilt = (byte)(Current.EnableTilt.Value ? 1 : 0);
            var tiltMax = (Current.MaxTiltRange.Value + RANGE_OFFSET);
            var tiltMin = (Current.MinTiltRange.Value + RANGE_OFFSET);
            var pan = (byte)(Current.EnablePan.Value ? 1 : 0);
            var panMax = Current.MaxPanRange.Value + RANGE_OFFSET;
            var panMin = Current.MinPanRange.Value + RANGE_OFFSET;
            var zoom = (byte)(Current.EnableZoom.Value ? 1 : 0);
            var zoomMax = Current.MaxZoomRange.Value + RANGE_OFFSET;
            var zoomMin = Current.MinZoomRange.Value + RANGE_OFFSET;

            // Shift binds tighter than &, so this is (tiltMax >> 8) & 255, the high byte, and the
            // next line keeps the low byte. For example, full-range steps of 1000 become bytes 3
            // and 232 (3 * 256 + 232).
            var tiltMaxRangeFirstByte = (byte)(tiltMax >> FIRST_BYTE_SHIFT & 255);
            var tiltMaxRangeSecondByte = (byte)(tiltMax & 255);
            var tiltMinRangeFirstByte = (byte)(tiltMin >> FIRST_BYTE_SHIFT & 255);
            var tiltMinRangeSecondByte = (byte)(tiltMin & 255);
            var panMaxRangeFirstByte = (byte)(panMax >> FIRST_BYTE_SHIFT & 255);
            var panMaxRangeSecondByte = (byte)(panMax & 255);
            var panMinRangeFirstByte = (byte)(panMin >> FIRST_BYTE_SHIFT & 255);
            var panMinRangeSecondByte = (byte)(panMin & 255);
            var zoomMaxRangeFirstByte = (byte)(zoomMax >> FIRST_BYTE_SHIFT & 255);
            var zoomMaxRangeSecondByte = (byte)(zoomMax & 255);
            var zoomMinRangeFirstByte = (byte)(zoomMin >> FIRST_BYTE_SHIFT & 255);
            var zoomMinRangeSecondByte = (byte)(zoomMin & 255);
            var tiltFullSteps1 = (byte)(Current.TiltFullRangeSteps.Value >> FIRST_BYTE_SHIFT & 255);
            var tiltFullSteps2 = (byte)(Current.TiltFullRangeSteps.Value & 255);
            var panFullSteps1 = (byte)(Current.PanFullRangeSteps.Value >> FIRST_BYTE_SHIFT & 255);
            var panFullSteps2 = (byte)(Current.PanFullRangeSteps.Value & 255);
            var zoomFullSteps1 = (byte)(Current.ZoomFullRangeSteps.Value >> FIRST_BYTE_SHIFT & 255);
            var zoomFullSteps2 = (byte)(Current.ZoomFullRangeSteps.Value & 255);

            // Thirty bytes, ten per axis in the order tilt, pan, zoom. Each axis holds the enable
            // flag, the min range (two bytes), the max range (two bytes), the full-range steps
            // (two bytes), then the min, max and current speed as one byte each.
            var data = new[]
            {
                tilt,
                tiltMinRangeFirstByte,
                tiltMinRangeSecondByte,
                tiltMaxRangeFirstByte,
                tiltMaxRangeSecondByte,
                tiltFullSteps1,
                tiltFullSteps2,
                (byte)Current.MinTiltSpeed.Value,
                (byte)Current.MaxTiltSpeed.Value,
                (byte)Current.CurrentTiltSpeed.Value,
                pan,
                panMinRangeFirstByte,
                panMinRangeSecondByte,
                panMaxRangeFirstByte,
                panMaxRangeSecondByte,
                panFullSteps1,
                panFullSteps2,
                (byte)Current.MinPanSpeed.Value,
                (byte)Current.MaxPanSpeed.Value,
                (byte)Current.CurrentPanSpeed.Value,
                zoom,
                zoomMinRangeFirstByte,
                zoomMinRangeSecondByte,
                zoomMaxRangeFirstByte,
                zoomMaxRangeSecondByte,
                zoomFullSteps1,
                zoomFullSteps2,
                (byte)Current.MinZoomSpeed.Value,
                (byte)Current.MaxZoomSpeed.Value,
                (byte)Current.CurrentZoomSpeed.Value,   
            };

            // The lambda captures the finished array, so the write sends exactly these bytes with
            // WriteNode.
            ExecuteReadWriteFunction(() => motorScript.WriteValues(data, WriteNode), FeatureSet.MotorControl.Values);
        }

        /// <summary>
        /// Is called when a notification of new feature data is received
        /// </summary>
        /// <param name="featureName">The name of the feature that has new data</param>
        public override void HandleFeatureDataReceived(string featureName)
        {
            // Notifications for other features are ignored.
            if (featureName == FeatureSet.MotorControl.Values)
            {
                // The script's table is read with the same row order and column names that
                // GetFeatureData writes, so device data and file data share one layout.
                var dt = Script.GetData(featureName);

                Temp.EnableTilt.Value = (bool)dt.Rows[0][Strings.LocalizedString02];
                Temp.MinTiltRange.Value = (int)dt.Rows[0][Strings.LocalizedString25];
                Temp.MaxTiltRange.Value = (int)dt.Rows[0][Strings.LocalizedString23];
                Temp.TiltFullRangeSteps.Value = (int)dt.Rows[0][Strings.LocalizedString03];
                Temp.MinTiltSpeed.Value = (int)dt.Rows[0][Strings.LocalizedString26];
                Temp.MaxTiltSpeed.Value = (int)dt.Rows[0][Strings.LocalizedString24];
                Temp.CurrentTiltSpeed.Value = (int)dt.Rows[0][Strings.LocalizedString01];

                Temp.EnablePan.Value = (bool)dt.Rows[1][Strings.LocalizedString02];
                Temp.MinPanRange.Value = (int)dt.Rows[1][Strings.LocalizedString25];
                Temp.MaxPanRange.Value = (int)dt.Rows[1][Strings.LocalizedString23];
                Temp.PanFullRangeSteps.Value = (int)dt.Rows[1][Strings.LocalizedString03];
                Temp.MinPanSpeed.Value = (int)dt.Rows[1][Strings.LocalizedString26];
                Temp.MaxPanSpeed.Value = (int)dt.Rows[1][Strings.LocalizedString24];
                Temp.CurrentPanSpeed.Value = (int)dt.Rows[1][Strings.LocalizedString01];

                Temp.EnableZoom.Value = (bool)dt.Rows[2][Strings.LocalizedString02];
                Temp.MinZoomRange.Value = (int)dt.Rows[2][Strings.LocalizedString25];
                Temp.MaxZoomRange.Value = (int)dt.Rows[2][Strings.LocalizedString23];
                Temp.ZoomFullRangeSteps.Value = (int)dt.Rows[2][Strings.LocalizedString03];
                Temp.MinZoomSpeed.Value = (int)dt.Rows[2][Strings.LocalizedString26];
                Temp.MaxZoomSpeed.Value = (int)dt.Rows[2][Strings.LocalizedString24];
                Temp.CurrentZoomSpeed.Value = (int)dt.Rows[2][Strings.LocalizedString01];
            }
        }

        /// <summary>
        /// Used only as the delegate passed by ReadConfiguration; the cast throws if Script is not
        /// a MotorControlScriptV1.
        /// </summary>
        private void Read()
        {
            ((MotorControlScriptV1)Script).ReadValues(ReadNode);
        }
        #endregion
    }
}
