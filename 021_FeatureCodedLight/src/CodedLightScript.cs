using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System.Data;

namespace FeatureCodedLight
{
    /// <summary>
    /// Base for the versioned device scripts. Subclasses provide the device calls and report read
    /// results through AppendEnabledRow.
    /// </summary>
    internal abstract class CodedLightScript : FeatureScript
    {
        #region Abstrasct functions

        protected abstract void ReadEnableCall(NetworkNode node);

        protected abstract void WriteEnabledToNode(bool enabled, NetworkNode node);

        protected abstract void ProcessMessage(CommunicationMessage message);

        #endregion

        #region Constructor

        /// <summary>
        ///  "Creates and initializes a new instance of the CodedLightScript class.
        /// </summary>
        /// <param name="commManager">The app-ICommunicationManager.</param>
        protected CodedLightScript(ICommunicationManager commManager)
            : base(commManager)
        {
            DataTable dt;

            // A single-column bool table is registered under the enabled key so that GetData can
            // return it before any response arrives.
            dt = new DataTable(Utility.FeatureSet.CodedLight.Enabled);
            dt.Columns.Add(Utility.FeatureSet.CodedLight.Enabled, typeof(bool));
            FeatureData.Add(Utility.FeatureSet.CodedLight.Enabled, dt);
        }

        #endregion

        #region General script-methods

        /// <summary>
        /// Read Coded Light Feature (enabled).
        /// </summary>
        /// <param name="node">The network node number (destination).</param>
        internal void QueueReadAction(NetworkNode node)
        {
            // Clearing first drops rows from an earlier call, so after this read the first row is
            // this read's result.
            FeatureData[Utility.FeatureSet.CodedLight.Enabled].Clear();
            QueueAction(() => ReadEnableCall(node), Utility.FeatureSet.CodedLight.Enabled, ReadWriteStatus.Read, node);
        }

        /// <summary>
        /// Write Coded Light Feature (enabled).
        /// </summary>
        /// <param name="enabled">If set to <c>true</c>, the Coded Light feature is enabled.</param>
        /// <param name="node">The network node number (destination).</param>
        internal void QueueWriteAction(bool enabled, NetworkNode node)
        {
            // Writes clear the table too, so stale read values are never returned after a write.
            FeatureData[Utility.FeatureSet.CodedLight.Enabled].Clear();
            QueueAction(() => WriteEnabledToNode(enabled, node), Utility.FeatureSet.CodedLight.Enabled, ReadWriteStatus.Write, node);
        }


        #endregion

        #region Calls from external layers

        /// <summary>
        /// Handles the response of a enabled-call
        /// </summary>
        /// <param name="enabled">Is the coded light enabled.</param>
        protected void AppendEnabledRow(bool enabled)
        {
            // Each response adds a row, and readers only look at row 0. Without the clear before
            // queuing, an old value would win.
            FeatureData[Utility.FeatureSet.CodedLight.Enabled].Rows.Add(enabled);
        }

        #endregion
    }
}
