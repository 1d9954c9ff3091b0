using System.Data;

using CommLayer;
using CommLayerInterface;

using NetworkLayout;

using Utility;

using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Scripts;

/// <summary>
/// The base class for the reading and writing of data for feature page SelfContainedEmergency. It sets up the
/// feature's DataSet tables and queues the device requests that derived classes carry out.
/// </summary>
internal abstract class SelfContainedEmergencyBase : FeatureScript
{
    /// <summary>
    /// Constructor which sets up the communication manager and the data tables for SelfContainedEmergency feature.
    /// </summary>
    /// <param name="commManager">The communication manager object.</param>
    protected SelfContainedEmergencyBase(ICommunicationManager commManager)
        : base(commManager)
    {
        // Each column holds one setting as a single byte, so a value read from or written to the
        // device has to fit in 0 to 255.
        DataTable containedEmergenceyVariablesTable = new DataTable(FeatureSet.SelfContainedEmergency.Values);

        // The Values table keeps the region, power, test mode and interval settings together, so
        // WriteValues clears them together and sends them as one request.
        containedEmergenceyVariablesTable.Columns.Add(
            FeatureSet.SelfContainedEmergency.EmOutputPowerPct,
            typeof(byte));

        containedEmergenceyVariablesTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmRegion, typeof(byte));

        containedEmergenceyVariablesTable.Columns.Add(
            FeatureSet.SelfContainedEmergency.EmDurationTestAcceptTime,
            typeof(byte));

        containedEmergenceyVariablesTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmSelfTestMode, typeof(byte));

        containedEmergenceyVariablesTable.Columns.Add(
            FeatureSet.SelfContainedEmergency.EmFunctionTestInterval,
            typeof(byte));

        containedEmergenceyVariablesTable.Columns.Add(
            FeatureSet.SelfContainedEmergency.EmDurationTestInterval,
            typeof(byte));

        // The table is registered under the same name it was built with, and the name is also the
        // QueueAction key, so the two must stay equal.
        this.FeatureData.Add(FeatureSet.SelfContainedEmergency.Values, containedEmergenceyVariablesTable);

        // Table is used to store the set battery capacity values
        DataTable containedEmergencyBatteryCapacityTable = new DataTable(FeatureSet.SelfContainedEmergency.EmBatteryCapacity);
        // Battery capacity has its own table, so WriteBatteryCapacity can clear and rewrite it
        // without touching the Values row.
        containedEmergencyBatteryCapacityTable.Columns.Add(FeatureSet.SelfContainedEmergency.EmBatteryCapacity, typeof(byte));
        this.FeatureData.Add(FeatureSet.SelfContainedEmergency.EmBatteryCapacity, containedEmergencyBatteryCapacityTable);

        DataTable containedEmergencyBatteryType =
            new DataTable(FeatureSet.SelfContainedEmergency.EmBatteryType);
        // The battery type table is registered before its column is added; this works because
        // FeatureData holds the same DataTable object, so the column still shows up there.
        this.FeatureData.Add(FeatureSet.SelfContainedEmergency.EmBatteryType, containedEmergencyBatteryType);
        DataColumn dataColumnOfContainedEmergencyBatteryType = containedEmergencyBatteryType.Columns.Add(
            FeatureSet.SelfContainedEmergency.EmBatteryType,
            typeof(byte));
    }

    /// <summary>
    /// Clears all stored tables and queues a read request for the target node.
    /// </summary>
    /// <param name="node">
    /// a NetworkNode object that is the target of the request
    /// </param>
    internal void ClearStoredTables(NetworkNode node)
    {
        // All three tables are emptied before the read is queued, so stale rows from an earlier
        // device can't be shown while the new reply is pending.
        this.FeatureData[FeatureSet.SelfContainedEmergency.Values].Clear();
        this.FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryCapacity].Clear();
        this.FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryType].Clear();
        // Only the Values key is queued here, even though all three tables were cleared;
        // OnClearRequested decides what is actually requested.
        this.QueueAction(
            () => this.OnClearRequested(node),
            FeatureSet.SelfContainedEmergency.Values,
            ReadWriteStatus.READ,
            node);
    }

    /// <summary>
    /// For Write Request target node
    /// </summary>
    /// <param name="values">
    /// the values that will be loaded into the outgoing message.
    /// </param>
    /// <param name="node">
    /// a NetworkNode object that is the target of the request
    /// </param>
    internal void WriteValues(byte[] values, NetworkNode node)
    {
        // Only the Values table is cleared; the battery tables keep their rows until their own
        // write or a full clear.
        this.FeatureData[FeatureSet.SelfContainedEmergency.Values].Clear();
        // The lambda captures the caller's array, so changing it before the queued action runs
        // changes what gets sent.
        this.QueueAction(
            () => this.OnValuesWritten(values, node),
            FeatureSet.SelfContainedEmergency.Values,
            ReadWriteStatus.WRITE,
            node);
    }

    /// <summary>
    /// For Write Request target node
    /// </summary>
    /// <param name="value">
    /// setting value
    /// </param>
    /// <param name="node">
    /// a NetworkNode object that is the target of the request
    /// </param>
    internal void WriteBatteryType(byte value, NetworkNode node)
    {
        // Clearing first leaves the table empty until the device answers, so a stale battery type
        // isn't shown as confirmed.
        this.FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryType].Clear();
        this.QueueAction(
            () => this.OnBatteryTypeWritten(value, node),
            FeatureSet.SelfContainedEmergency.EmBatteryType,
            ReadWriteStatus.WRITE,
            node);
    }

    /// <summary>
    /// For Write Request target node
    /// </summary>
    /// <param name="value">
    /// setting value
    /// </param>
    /// <param name="node">
    /// a NetworkNode object that is the target of the request
    /// </param>
    internal void WriteBatteryCapacity(byte value, NetworkNode node)
    {
        // The same clear-then-queue order as the battery type write, for the same reason.
        this.FeatureData[FeatureSet.SelfContainedEmergency.EmBatteryCapacity].Clear();
        this.QueueAction(
            () => this.OnBatteryCapacityWritten(value, node),
            FeatureSet.SelfContainedEmergency.EmBatteryCapacity,
            ReadWriteStatus.WRITE,
            node);
    }

    /// <summary>
    /// Sends the request queued after the stored tables were cleared.
    /// </summary>
    /// <param name="node">
    /// NetworkNode instance that the request will be sent to.
    /// </param>
    protected abstract void OnClearRequested(NetworkNode node);

    /// <summary>
    /// Sends the values to the device.
    /// </summary>
    /// <param name="values">
    /// each byte in the array represents a byte that will be loaded into the outgoing message.
    /// </param>
    /// <param name="node">
    /// NetworkNode instance that the request will be sent to.
    /// </param>
    protected abstract void OnValuesWritten(byte[] values, NetworkNode node);

    /// <summary>
    /// Sends the battery type to the device.
    /// </summary>
    /// <param name="value">
    /// setting value
    /// </param>
    /// <param name="node">
    /// NetworkNode instance that the request will be sent to.
    /// </param>
    protected abstract void OnBatteryTypeWritten(byte value, NetworkNode node);

    /// <summary>
    /// Sends the battery capacity to the device.
    /// </summary>
    /// <param name="value">
    /// setting value
    /// </param>
    /// <param name="node">
    /// NetworkNode instance that the request will be sent to.
    /// </param>
    protected abstract void OnBatteryCapacityWritten(byte value, NetworkNode node);

    /// <summary>
    /// Handles a message received from the device.
    /// </summary>
    /// <param name="message">
    /// Communication message received from device.
    /// </param>
    protected abstract void HandleMessage(CommunicationMessage message);
}
