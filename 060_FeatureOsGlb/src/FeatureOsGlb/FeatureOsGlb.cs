/*
 * Connects the OsGlb feature to the generic feature framework. The plugin hands out the memory
 * script, view model and data handler for this feature. The handler moves the two settings between
 * device, model and file. Device reads are queued on the script and return through
 * HandleFeatureDataReceived into TempModel, while device writes pack Model into two bytes.
 * SetFeatureData and GetFeatureData convert between the model and named single-row tables for
 * loading and saving.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;

namespace FeatureOsGlb
{
    public class FeatureOsGlb : FeatureGenerics.Interfaces.IFeaturePlugin
    {
        public string FeatureId
        {
            get { return Utility.FeatureSet.OsGlb.FeatureId; }
        }

        public FeatureGenerics.Scripts.FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager)
        {
            // Only this exact id yields a script; any other id returns null.
            if (scriptId == "FeatureOsGlb.OsGlb")
            {
                return new OsGlbMemoryScript(commManager);
            }

            return null;
        }


        public FeatureGenerics.ViewModel.FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the id and name always come
            // from the OsGlb feature set.
            return new OsGlbViewModel(Utility.FeatureSet.OsGlb.FeatureId, Utility.FeatureSet.OsGlb.ShortName, featureVersion);
        }


        public void InitializeViewModel(DeviceLayerInterface.IDeviceProperties properties, FeatureGenerics.ViewModel.FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
            
        }


        public FeatureGenerics.DataHandler.FeatureDataHandlerBase GetDataHandler(FeatureGenerics.ViewModel.FeatureViewModel viewModel, 
            Utility.IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // The `as` cast passes null to the handler when the view model is not an
            // OsGlbViewModel.
            return new OsGlbDataHandler(viewModel as OsGlbViewModel);
        }
    }
}


internal class OsGlbDataHandler : FeatureDataHandlerBase, IFileDataHandler
{
    public OsGlbDataHandler(FeatureViewModel viewModel)
        : base(viewModel, Utility.FeatureSet.OsGlb)
    {
    }


    /// <summary>
    /// Typed view of the base model; the cast assumes the handler was built with OsGlb view model
    /// data.
    /// </summary>
    private FeatureOsGlb.OsGlbViewModelData Model
    {
        get { return (FeatureOsGlb.OsGlbViewModelData)base.Model; }
    }


    /// <summary>
    /// Typed view of the base temporary model, which HandleFeatureDataReceived fills with device
    /// values.
    /// </summary>
    private FeatureOsGlb.OsGlbViewModelData TempModel
    {
        get { return (FeatureOsGlb.OsGlbViewModelData)base.TempModel; }
    }


    public bool IsDataValidForSaving()
    {
        return base.Model.IsValid;
    }


    public FeatureGenerics.ViewModel.FeatureViewModel SetFeatureData(FeatureGenerics.DataHandler.FeatureData data, 
        bool allowLoadingEnabled, bool allowLoadingConfiguration)
    {
        // Both items are read below, so both must be present.
        if (!IsDataValid(data))
        {
            string message = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_WhileLoadingFeatureValues, base.FeatureId);

            base.InvokeErrorMessage(message, null);
            return null;
        }

        // Changes go to a clone, so the handler's own model stays as it was. The caller receives
        // the clone.
        FeatureOsGlb.OsGlbViewModelData model = (FeatureOsGlb.OsGlbViewModelData)this.Model.Clone();
        
        // When configuration loading is not allowed, the clone is returned validated but with its
        // current values.
        if (allowLoadingConfiguration)
        {
            // Both values are set while events are suspended. ResumeEvents follows once both are
            // in place.
            model.SuspendEvents();

            {
                {
                    {
                        // Only the first row of each table is used. The casts require the cell
                        // types to be bool and byte, which matches the tables GetFeatureData
                        // writes.
                        model.OccupancySharingEnabled.Value =
                        (bool)data.ItemData[Utility.FeatureSet.OsGlb.OccupancySharingEnabled].FeatureData.Rows[0][Utility.FeatureSet.OsGlb.OccupancySharingEnabled];
                    }
                    {
                        model.GroupLightBehavior.Value =
                        (byte)data.ItemData[Utility.FeatureSet.OsGlb.GroupLightBehavior].FeatureData.Rows[0][Utility.FeatureSet.OsGlb.GroupLightBehavior];
                    }
                }
            }

            model.ResumeEvents();
        }

        model.Validate();
        
        return model;
    }


    public FeatureGenerics.DataHandler.FeatureData GetFeatureData(bool allowSaving)
    {
        FeatureData featureData = new FeatureData(base.FeatureId, base.Model.FeatureIdExtension, base.Model.FeatureVersion);

        // An invalid model reports an error and returns feature data with no items.
        if (this.Model.IsValid == false)
        {
            string message = string.Format(FeatureGenerics.FeatureGenericStrings.DataHandler_Error_FeatureDataIsInvalid, base.FeatureId);

            base.InvokeErrorMessage(message, null);
            return featureData;
        }


        // When saving is not allowed, the returned feature data has its ids and version but no
        // items.
        if (allowSaving)
        {
            {
                // Table and column names and types match what SetFeatureData reads back, so saved
                // data round-trips through it.
                DataTable itemData1 = new DataTable(Utility.FeatureSet.OsGlb.OccupancySharingEnabled);


                itemData1.Columns.Add(Utility.FeatureSet.OsGlb.OccupancySharingEnabled, typeof(bool));


                itemData1.Rows.Add(Model.OccupancySharingEnabled.Value);


                FeatureItemData item1 = new FeatureItemData() { ItemName = Utility.FeatureSet.OsGlb.OccupancySharingEnabled, FeatureData = itemData1 };


                featureData.ItemData.Add(item1.ItemName, item1);


            }
            {
                DataTable itemData2 = new DataTable(Utility.FeatureSet.OsGlb.GroupLightBehavior);


                itemData2.Columns.Add(Utility.FeatureSet.OsGlb.GroupLightBehavior, typeof(byte));


                itemData2.Rows.Add(Model.GroupLightBehavior.Value);


                FeatureItemData item2 = new FeatureItemData() { ItemName = Utility.FeatureSet.OsGlb.GroupLightBehavior, FeatureData = itemData2 };


                featureData.ItemData.Add(item2.ItemName, item2);


            }
        }

        return featureData;
    }


    public override void HandleFeatureDataReceived(string featureName)
    {
        // Only the OsGlb.Values name, used by both script queue calls, triggers an update. The
        // values go to TempModel, not Model.
        if (featureName == Utility.FeatureSet.OsGlb.Values)
        {
            {
                var itemData1 = this.Script.GetData(Utility.FeatureSet.OsGlb.OccupancySharingEnabled);
                // Field<bool> and Field<byte> require the cell types that OnReceivedData stores.
                this.TempModel.OccupancySharingEnabled.Value = itemData1.Rows[0].Field<bool>(Utility.FeatureSet.OsGlb.OccupancySharingEnabled);
            }
            {
                var itemData2 = this.Script.GetData(Utility.FeatureSet.OsGlb.GroupLightBehavior);
                this.TempModel.GroupLightBehavior.Value = itemData2.Rows[0].Field<byte>(Utility.FeatureSet.OsGlb.GroupLightBehavior);
            }
        }
    }


    public override void ReadConfiguration()
    {
        {
            // The cast assumes the script was created by GetScript, which is the only place shown
            // that builds an OsGlbMemoryScript.
            OsGlbMemoryScript script = (OsGlbMemoryScript)base.Script;
            base.ExecuteReadWriteFunction(() => script.QueueRead(ReadNode), Utility.FeatureSet.OsGlb.Values);
        }
    }


    public override void WriteConfiguration()
    {
        {
            OsGlbMemoryScript script = (OsGlbMemoryScript)base.Script;
            // Byte 0 is the enable flag and byte 1 the behaviour. This is the order OnReceivedData
            // decodes, where only a byte of 1 reads back as enabled.
            var data = new byte[] { 
			Utility.Conversion.ToByte(this.Model.OccupancySharingEnabled.Value),
			this.Model.GroupLightBehavior.Value
			};
            base.ExecuteReadWriteFunction(() => script.QueueWrite(data, WriteNode), Utility.FeatureSet.OsGlb.Values);
        }
    }


    private static bool IsDataValid(FeatureGenerics.DataHandler.FeatureData data)
    {
        {
            // Only the presence of both item keys is checked, not their row contents.
            return data.ItemData.ContainsKey(Utility.FeatureSet.OsGlb.OccupancySharingEnabled) &&
            data.ItemData.ContainsKey(Utility.FeatureSet.OsGlb.GroupLightBehavior);
        }
    }
}
