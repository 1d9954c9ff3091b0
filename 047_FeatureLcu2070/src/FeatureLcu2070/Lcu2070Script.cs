using CommLayer;
using FeatureGenerics.Scripts;
using System.Data;
using Utility;
using NetworkLayout;

namespace FeatureLcu2070
{
    /// <summary>
    /// Interacts with the device interface to:
    /// Get and Set the device's file/configuration, and parse them and unparse them
    /// Monitor values on the device and parse them, or create messages to set new values on teh device
    /// This must be implemented in a device specific script.
    /// </summary>
    internal abstract class Lcu2070ScriptBase : FeatureScript
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Lcu2070ScriptBase"/> class.
        /// </summary>
        /// <param name="commManager">Mandatory Parameter to communicate to DAL</param>
        protected Lcu2070ScriptBase(ICommunicationManager commManager) : base(commManager)
        {
            // All four tables are created once here and then reused for every read, so their names
            // and columns must stay the same as the keys the data handler queries.
            DataTable table;

            ////Initializing Lcu2070 data table and add the required column
            table = new DataTable(FeatureSet.Lcu2070.RedGroupSettings);
            table.Columns.Add(FeatureSet.Lcu2070.RedGroupSettings, typeof(byte));
            // FeatureData.Add with a duplicate key would throw, so each group name is registered
            // only once per script.
            FeatureData.Add(FeatureSet.Lcu2070.RedGroupSettings, table);

            ////Initializing Lcu2070 data table and add the required column
            table = new DataTable(FeatureSet.Lcu2070.PurpleGroupSettings);
            table.Columns.Add(FeatureSet.Lcu2070.PurpleGroupSettings, typeof(byte));
            FeatureData.Add(FeatureSet.Lcu2070.PurpleGroupSettings, table);

            ////Initializing Lcu2070 data table and add the required column
            table = new DataTable(FeatureSet.Lcu2070.GreenGroupSettings);
            table.Columns.Add(FeatureSet.Lcu2070.GreenGroupSettings, typeof(byte));
            FeatureData.Add(FeatureSet.Lcu2070.GreenGroupSettings, table);

            ////Initializing Lcu2070 data table and add the required column
            table = new DataTable(FeatureSet.Lcu2070.YellowGroupSettings);
            table.Columns.Add(FeatureSet.Lcu2070.YellowGroupSettings, typeof(byte));
            FeatureData.Add(FeatureSet.Lcu2070.YellowGroupSettings, table);
        }

        /// <summary>
        /// Gets the module group settings values from device.
        /// </summary>
        /// <param name="node">Device network to get new data</param>
        internal void GetGroupSettings(NetworkNode node)
        {
            ////Stored FeatureData empty the data table
            FeatureData[FeatureSet.Lcu2070.RedGroupSettings].Clear();
            // The tables are cleared before the read is queued, so until ReadSettings refills
            // them, readers find no rows.
            FeatureData[FeatureSet.Lcu2070.PurpleGroupSettings].Clear();
            FeatureData[FeatureSet.Lcu2070.GreenGroupSettings].Clear();
            // Clearing removes rows but keeps the column definitions set up in the constructor.
            FeatureData[FeatureSet.Lcu2070.YellowGroupSettings].Clear();

            ////Add the action to the list of actions to be run when device is available and send read request
            QueueAction(() => ReadSettings(node), FeatureSet.Lcu2070.GroupValues, CommLayerInterface.ReadWriteStatus.Get, node);
        }

        /// <summary>
        /// Sets the module group settings values to device.
        /// </summary>
        /// <param name="data">values to set</param>
        /// <param name="node">device network to set new data</param>
        internal void SetGroupSettings(byte[] data, NetworkNode node)
        {
            ////Add the action to the list of actions to be run when device is available and send set request
            QueueAction(() => WriteSettings(data, node), FeatureSet.Lcu2070.GroupValues, CommLayerInterface.ReadWriteStatus.Set, node);
        }

        /// <summary>
        /// Get the group setting values from device
        /// </summary>
        protected abstract void ReadSettings(NetworkNode node);

        /// <summary>
        /// Set the group setting values to the device.
        /// </summary>
        /// <param name="data">set the group values</param>
        protected abstract void WriteSettings(byte[] data, NetworkNode node);
    }
}
