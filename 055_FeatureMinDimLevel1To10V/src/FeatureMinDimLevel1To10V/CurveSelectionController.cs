namespace FeatureMinDimLevel1To10V
{
    using System.Data;
    using CommLayer;
    using CommLayerInterface;
    using DeviceLayerInterface;
    using NetworkLayout;
    using Utility;
    using static Utility.FeatureSet;

    /// <summary>
    /// Handles the Min dim level 1-10V profile curve selection and enabled flag of a node.
    /// </summary>
    internal class CurveSelectionController : EnabledDimmingFeature
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="T:CurveSelectionController"/> class.
        /// </summary>
        /// <param name="commManager">The communication manager.</param>
        public CurveSelectionController(ICommunicationManager commManager)
            : base(commManager)
        {
            // The table and its only column share the key name, and each reply adds one byte row
            // to it.
            DataTable table = new DataTable(MinDimLevelOneToTenVolt.CurveSelection);
            table.Columns.Add(MinDimLevelOneToTenVolt.CurveSelection, typeof(byte));
            base.FeatureData.Add(MinDimLevelOneToTenVolt.CurveSelection, table);
        }

        /// <summary>
        /// Gets the Min dim level 1-10V profile curve selection.
        /// </summary>
        /// <param name="node">The node.</param>
        internal void RefreshCurveSelection(NetworkNode node)
        {
            // The rows from any earlier read are cleared before queuing so that the table only
            // ever holds the reply to this request, which stays empty until that reply arrives.
            base.FeatureData[MinDimLevelOneToTenVolt.CurveSelection].Clear();
            base.QueueAction(delegate()
            {
                this.RequestCurveSelection(node);
            }, MinDimLevelOneToTenVolt.CurveSelection, ReadWriteStatus.Get, node);
        }

        /// <summary>
        /// Sets the Min dim level 1-10V profile curve selection.
        /// </summary>
        /// <param name="curveSelection">The new curve selection to set.</param>
        /// <param name="node">The Network Node to set the profile curve selection.</param>
        internal void SetCurveSelection(byte curveSelection, NetworkNode node)
        {
            // A set also clears the table, because the write leaves no row behind; a fresh value
            // shows up only after a later refresh.
            base.FeatureData[MinDimLevelOneToTenVolt.CurveSelection].Clear();
            base.QueueAction(delegate()
            {
                this.WriteCurveSelection(curveSelection, node);
            }, MinDimLevelOneToTenVolt.CurveSelection, ReadWriteStatus.Set, node);
        }

        /// <summary>
        /// Reads the Min dim level 1-10V enabled flag.
        /// </summary>
        /// <param name="node">The node.</param>
        protected override void ReadEnabledFlag(NetworkNode node)
        {
            base.ReadMemoryBank(Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVolt, Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVoltMemAddr.Enabled, 1, this.OnEnabledFlagReceived, node);
        }

        /// <summary>
        /// Writes the Min dim level 1-10V enabled flag.
        /// </summary>
        /// <param name="enabled">The new enabled state.</param>
        /// <param name="node">The node.</param>
        protected override void WriteEnabledFlag(bool enabled, NetworkNode node)
        {
            // The bank is unlocked first so the write that follows can land, and it is locked
            // again straight after so it does not stay writable between queued actions.
            base.UnlockMemoryBank(Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVolt, node);
            base.WriteMemoryBank(Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVolt, Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVoltMemAddr.Enabled, new byte[] { Conversion.ToByte(enabled) }, node);
            base.LockMemoryBank(Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVolt, node);
        }

        /// <summary>
        /// Method called when an enabled flag packet response is received.
        /// </summary>
        /// <param name="message">The message.</param>
        protected override void OnEnabledFlagReceived(CommunicationMessage message)
        {
            // Only a stored byte of exactly 1 counts as enabled; 0, 2 or 255 all give false.
            this.AddEnabledRow(message.Data[0] == 1);
        }

        /// <summary>
        /// Reads Min dim level 1-10V profile curve selection (one byte).
        /// </summary>
        /// <param name="node">The node.</param>
        protected void RequestCurveSelection(NetworkNode node)
        {
            // A length of 1 asks for just the curve-selection byte at its address in the bank.
            base.ReadMemoryBank(Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVolt, Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVoltMemAddr.CurveSelection, 1, delegate(CommunicationMessage message)
            {
                this.HandleCurveSelectionResponse(message);
            }, node);
        }

        /// <summary>
        /// Writes Min dim level 1-10V profile curve selection (one byte).
        /// </summary>
        /// <param name="curveSelection">The new curve selection.</param>
        /// <param name="node">The node.</param>
        protected void WriteCurveSelection(byte curveSelection, NetworkNode node)
        {
            // The same unlock, write and lock order as the enabled-flag write applies here; the
            // lock is requested even when the write gets no reply, since nothing between the calls
            // checks the result.
            base.UnlockMemoryBank(Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVolt, node);
            base.WriteMemoryBank(Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVolt, Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVoltMemAddr.CurveSelection, new byte[] { curveSelection }, node);
            base.LockMemoryBank(Feature_MinDimLevelOneToTenVolt.MinDimLevelOneToTenVolt, node);
        }

        /// <summary>
        /// Method called by Protocol Layer when a Profile Curve Selection packet response is received.
        /// </summary>
        /// <param name="message">The message.</param>
        protected void HandleCurveSelectionResponse(CommunicationMessage message)
        {
            // The reply data holds the single byte asked for; that byte is stored as it is, with
            // no check of its range.
            this.AddCurveSelectionRow(message.Data[0]);
        }

        /// <summary>
        /// Generates the data for return to controlling application.
        /// </summary>
        /// <param name="curveSelection">The curve selection read from the node.</param>
        protected void AddCurveSelectionRow(byte curveSelection)
        {
            base.FeatureData[MinDimLevelOneToTenVolt.CurveSelection].Rows.Add(new object[] { curveSelection });
        }
    }
}
