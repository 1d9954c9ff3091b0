/*
 * Plugs the working-hours feature into the generic feature framework by handing out a script per
 * script id, a view model, and a data handler bound to that view model. The scripts share a base
 * that owns a one-column integer DataTable in FeatureData. A read clears that table and queues
 * HandleWorkingHoursReceived, and the data handler later copies row 0 of it into its TempModel.
 */
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.ViewModel;
using System.Data;
using Utility;

namespace FeatureWorkingHours
{
    public class FeatureWorkingHours : FeatureGenerics.Interfaces.IFeaturePlugin
    {
        #region IFeaturePlugin Members

        public string FeatureId => FeatureSet.WorkingHours.FeatureId;

        public FeatureGenerics.Scripts.FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Only these three script ids are matched, by exact string comparison; any other id
            // gets null.
            if (scriptId == "DeviceFeatureRead.js")
            {
                return new WorkingHoursCache(commManager);
            }
            else if (scriptId == "DeviceFeatureWrite.js")
            {
                return new WorkingMinutesCache(commManager);
            }
            else if (scriptId == "DeviceFeatureReadWrite.js")
            {
                return new WorkingMinutesWriter(commManager);
            }
            return null;
        }

        /// <summary>
        /// The featureId and readableName arguments are not used; the id and name always come from
        /// FeatureSet.WorkingHours.
        /// </summary>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            return new WorkingHoursViewModel(FeatureSet.WorkingHours.FeatureId, FeatureSet.WorkingHours.ShortName, featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkLayout.NetworkNode readNode = null)
        {
            //nothing to do
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // If viewModel is not a WorkingHoursViewModel, the as cast passes null to the handler.
            return new WorkingHoursDataHandler(viewModel as WorkingHoursViewModel);
        }

        #endregion
    }
}

abstract partial class WorkingHoursScriptBase : FeatureGenerics.Scripts.FeatureScript
{
    public abstract void WriteWorkingHours(int workingHours, NetworkLayout.NetworkNode node);

    protected abstract void HandleWorkingHoursReceived(NetworkLayout.NetworkNode node);
    protected abstract void WriteWorkingHoursToDevice(int workingHours, NetworkLayout.NetworkNode node);
    protected abstract void ProcessDeviceMessage(CommunicationMessage message);

    protected WorkingHoursScriptBase(ICommunicationManager commManager)
        : base(commManager)
    {
        // The table and its single int column both use the FeatureSet.WorkingHours.Value key,
        // which is also the name the data handler passes to Script.GetData and uses for its row
        // lookup.
        DataTable workingHoursTable = new DataTable(FeatureSet.WorkingHours.Value);
        workingHoursTable.Columns.Add(FeatureSet.WorkingHours.Value, typeof(int));
        FeatureData.Add(FeatureSet.WorkingHours.Value, workingHoursTable);
    }

    public void ResetWorkingHoursData(NetworkLayout.NetworkNode node)
    {
        // Clearing first matters because AddWorkingHoursRow only appends; without it, row 0 read
        // by the data handler would still hold an earlier value.
        FeatureData[FeatureSet.WorkingHours.Value].Clear();
        QueueAction(() => HandleWorkingHoursReceived(node), FeatureSet.WorkingHours.Value, ReadWriteStatus.OK, node);
    }
    protected void AddWorkingHoursRow(int workingHours)
    {
        FeatureData[FeatureSet.WorkingHours.Value].Rows.Add(workingHours);
    }
}
