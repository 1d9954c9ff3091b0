using System;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System.Data;
using Utility;
using FeatureGenerics.Scripts;

namespace FeatureLcu2070
{
    /// <summary>
    /// Used to convert the FeatureData and FeatureViewModel objects into each other, and to to the values as well for both.
    /// This is the main function in the chain, used along with Scripts to:
    /// Take the FeatureViewModel and convert it into a FeatureData object
    /// Send ViewModel values to the Device, and get them from the Device too.
    /// </summary>
    internal class Lcu2070DataHandler : FeatureDataHandlerBase, IFileDataHandler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Lcu2070DataHandler"/> class.
        /// </summary>
        /// <param name="viewModel">The ViewModel which manages the data for the UI, logic and updates to the Device.</param>
        public Lcu2070DataHandler(FeatureViewModel viewModel)
            : base(viewModel, FeatureSet.Lcu2070)
        {
        }

        /// <summary>
        /// Gets the current model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        private Lcu2070ViewModelData ModelData
        {
            // The hard cast throws InvalidCastException if the base model is not
            // Lcu2070ViewModelData.
            get { return (Lcu2070ViewModelData)base.Model; }
        }

        /// <summary>
        /// Gets the temporary model.
        /// </summary>
        /// <value>
        /// The temporary model.
        /// </value>
        private Lcu2070ViewModelData TempModelData
        {
            // Same hard cast as ModelData, applied to the temporary model that device reads fill
            // in.
            get { return (Lcu2070ViewModelData)base.TempModel; }
        }

        /// <summary>
        /// Convert contents of FeatureData into the ViewModel.
        /// </summary>
        /// <param name="data">FeatureData coming from Device to me used for the ViewModel.</param>
        /// <param name="allowLoadingEnabled">If true loading enabled property from the data is loaded.</param>
        /// <param name="allowLoadingConfiguration">If true loading the configuration settings of VM.</param>
        /// <returns>Returns a ViewModel of the associated Feature</returns>
        public FeatureViewModel SetFeatureData(FeatureData data, bool allowLoadingEnabled, bool allowLoadingConfiguration)
        {
            // All four group items must be present; if even one is missing, nothing is loaded and
            // the error path runs.
            if (data.ItemData.ContainsKey(FeatureSet.Lcu2070.RedGroupSettings) && data.ItemData.ContainsKey(FeatureSet.Lcu2070.PurpleGroupSettings) && data.ItemData.ContainsKey(FeatureSet.Lcu2070.GreenGroupSettings) && data.ItemData.ContainsKey(FeatureSet.Lcu2070.YellowGroupSettings))
            {
                // Changes are made on a clone, so the live model stays untouched until the caller
                // takes the returned copy.
                Lcu2070ViewModelData tempViewModel = (Lcu2070ViewModelData)ModelData.Clone();

                // If configuration loading is off, the clone keeps the current model's group
                // values, but it is still validated and returned.
                if (allowLoadingConfiguration)
                {
                    ////Stop all notifications so that no notifications are sent
                    tempViewModel.SuspendEvents();

                    ////Set Red Group Setting
                    var subData = data.ItemData[FeatureSet.Lcu2070.RedGroupSettings];
                    // Each value is read from the first row of a column named after the item
                    // itself; an empty table throws here, and a cell that is not a byte fails the
                    // unboxing cast.
                    tempViewModel.RedGroupSettings.Value = (byte)subData.FeatureData.Rows[0][FeatureSet.Lcu2070.RedGroupSettings];

                    ////Set Purple Group Setting
                    subData = data.ItemData[FeatureSet.Lcu2070.PurpleGroupSettings];
                    tempViewModel.PurpleGroupSettings.Value = (byte)subData.FeatureData.Rows[0][FeatureSet.Lcu2070.PurpleGroupSettings];

                    ////Set Green Group Setting
                    subData = data.ItemData[FeatureSet.Lcu2070.GreenGroupSettings];
                    tempViewModel.GreenGroupSettings.Value = (byte)subData.FeatureData.Rows[0][FeatureSet.Lcu2070.GreenGroupSettings];

                    ////Set Yellow Group Setting
                    subData = data.ItemData[FeatureSet.Lcu2070.YellowGroupSettings];
                    tempViewModel.YellowGroupSettings.Value = (byte)subData.FeatureData.Rows[0][FeatureSet.Lcu2070.YellowGroupSettings];

                    ////Resume all the notifications
                    tempViewModel.ResumeEvents();
                }

                // Validation runs after events resume, so any reset of unknown values to all
                // groups is seen by listeners.
                tempViewModel.Validate();
                return tempViewModel;
            }
            else
            {
                // On failure the error is reported and null is returned, so callers must not
                // assume a view model comes back.
                string errMsg = string.Format(FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, FeatureId);
                InvokeErrorMessage(errMsg, null);
                return null;
            }
        }

        /// <summary>
        /// Convert the ViewModel into FeatureData to that it can be sent to the device.
        /// </summary>
        /// <param name="allowSaving">If true editable properties are saved. </param>
        /// <returns>Returns the FeatureData representation of the current ViewModel</returns>
        public FeatureData GetFeatureData(bool allowSaving)
        {
            // The outer data object is always built, even when nothing is saved or the model is
            // invalid.
            FeatureData data = new FeatureData(FeatureId, Model.FeatureIdExtension, Model.FeatureVersion);
            // When the model is invalid, no group items are added; callers get an empty shell plus
            // an error message, not null.
            if (ModelData.IsValid)
            {
                // Without save permission the result carries only id, extension and version, with
                // no group items.
                if (!allowSaving)
                {
                    return data;
                }

                ////Saving RedGroup Settings
                FeatureItemData subData;
                // Each item gets a one-column, one-row byte table, the same shape that
                // SetFeatureData reads back.
                DataTable table = new DataTable(FeatureSet.Lcu2070.RedGroupSettings);
                table.Columns.Add(FeatureSet.Lcu2070.RedGroupSettings, typeof(byte));
                table.Rows.Add(ModelData.RedGroupSettings.Value);
                subData = new FeatureItemData { ItemName = FeatureSet.Lcu2070.RedGroupSettings, FeatureData = table };
                // ItemData.Add would throw on a duplicate key, so each group name may appear only
                // once.
                data.ItemData.Add(subData.ItemName, subData);

                ////Saving PurpleGroup Settings
                table = new DataTable(FeatureSet.Lcu2070.PurpleGroupSettings);
                table.Columns.Add(FeatureSet.Lcu2070.PurpleGroupSettings, typeof(byte));
                table.Rows.Add(ModelData.PurpleGroupSettings.Value);
                FeatureItemData PurpleItemData = new FeatureItemData { ItemName = FeatureSet.Lcu2070.PurpleGroupSettings, FeatureData = table };
                data.ItemData.Add(PurpleItemData.ItemName, PurpleItemData);

                ////Saving GreenGroup Settings
                table = new DataTable(FeatureSet.Lcu2070.GreenGroupSettings);
                table.Columns.Add(FeatureSet.Lcu2070.GreenGroupSettings, typeof(byte));
                table.Rows.Add(ModelData.GreenGroupSettings.Value);
                FeatureItemData GreenItemData = new FeatureItemData { ItemName = FeatureSet.Lcu2070.GreenGroupSettings, FeatureData = table };
                data.ItemData.Add(GreenItemData.ItemName, GreenItemData);

                ////Saving YellowGroup Settings
                table = new DataTable(FeatureSet.Lcu2070.YellowGroupSettings);
                table.Columns.Add(FeatureSet.Lcu2070.YellowGroupSettings, typeof(byte));
                table.Rows.Add(ModelData.YellowGroupSettings.Value);
                FeatureItemData YellowItemData = new FeatureItemData { ItemName = FeatureSet.Lcu2070.YellowGroupSettings, FeatureData = table };
                data.ItemData.Add(YellowItemData.ItemName, YellowItemData);
            }
            else
            {
                string errMsg = string.Format(FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, FeatureId);
                InvokeErrorMessage(errMsg, null);
            }

            return data;
        }

        /// <summary>
        /// Any programmatic checks to make sure the data input is valid. The specific data is already know to be valid for its type
        /// for example is a number in the correct range, but there might need to be inter dependecies.
        /// </summary>
        /// <returns>True if it is valid</returns>
        public bool IsDataValidForSaving()
        {
            // This checks the base Model, not the cast ModelData; both refer to the same object.
            return Model.IsValid;
        }

        /// <summary>
        /// Load data when it is sent from the Device
        /// </summary>
        /// <param name="featureName">The name of the specific feature that was loaded</param>
        public override void HandleFeatureDataReceived(string featureName)
        {
            // The four groups arrive together under the single GroupValues notification, so all
            // four are loaded on that one name.
            if (featureName == FeatureSet.Lcu2070.GroupValues)
            {
                ////Initialize DataTable and Load RedGroup Settings
                DataTable configuration = Script.GetData(FeatureSet.Lcu2070.RedGroupSettings);
                // The script fills these tables; an empty table makes Rows[0] throw, and a DBNull
                // cell makes Field<byte> throw.
                TempModelData.RedGroupSettings.Value = configuration.Rows[0].Field<byte>(FeatureSet.Lcu2070.RedGroupSettings);

                ////Initialize DataTable and Load PurpleGroup Settings
                configuration = Script.GetData(FeatureSet.Lcu2070.PurpleGroupSettings);
                TempModelData.PurpleGroupSettings.Value = configuration.Rows[0].Field<byte>(FeatureSet.Lcu2070.PurpleGroupSettings);

                ////Initialize DataTable and Load GreenGroup Settings
                configuration = Script.GetData(FeatureSet.Lcu2070.GreenGroupSettings);
                TempModelData.GreenGroupSettings.Value = configuration.Rows[0].Field<byte>(FeatureSet.Lcu2070.GreenGroupSettings);

                ////Initialize DataTable and Load YellowGroup Settings
                configuration = Script.GetData(FeatureSet.Lcu2070.YellowGroupSettings);
                TempModelData.YellowGroupSettings.Value = configuration.Rows[0].Field<byte>(FeatureSet.Lcu2070.YellowGroupSettings);
            }
        }

        /// <summary>
        /// Causes the DataHandler to read the Configuration values from the Device - which are already being monitored - and load those values into the VM
        /// </summary>
        public override void ReadConfiguration()
        {
            ////Read From Module Group Settings
            ExecuteReadWriteFunction(() => ((Lcu2070ScriptBase)Script).GetGroupSettings(ReadNode), FeatureSet.Lcu2070.GroupValues);
        }

        /// <summary>
        /// Causes the DataHandler to write the Configuration values from the VM to the values in the Device
        /// </summary>
        public override void WriteConfiguration()
        {
            ////Write To Module Group Settings
            byte[] data = new byte[] { ModelData.RedGroupSettings.Value, ModelData.PurpleGroupSettings.Value, ModelData.GreenGroupSettings.Value, ModelData.YellowGroupSettings.Value };
            // The byte order is red, purple, green, yellow, and the script's WriteSettings must
            // use this same order.
            ExecuteReadWriteFunction(() => ((Lcu2070ScriptBase)Script).SetGroupSettings(data, WriteNode), FeatureSet.Lcu2070.GroupValues);
        }
    }
}
