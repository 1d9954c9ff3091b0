using System;
using System.Data;

using CommLayer;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;
using Utility.Types;

/// <summary>
/// A <see cref="OccupancyDaylightScript"/> object providing functionality independent of specific communication media.
/// </summary>
internal abstract class OccupancyDaylightScript : FeatureScript
{
    /// <summary>
    /// Creates a new instance of the <see cref="OccupancyDaylightScript"/> class.
    /// </summary>
    /// <param name="commManager">
    /// The <see cref="ICommunicationManager"/> object which provides base communication services.
    /// </param>
    protected OccupancyDaylightScript(ICommunicationManager commManager)
        : base(commManager, (CancellationToken)null)
    {
        // One table holds all seven settings; column order here must match the argument order used
        // by AddValueRow, since rows are added positionally.
        DataTable feature = new DataTable(Utility.FeatureSet.OccupancyDaylight.Values);
        feature.Columns.Add(Utility.FeatureSet.OccupancyDaylight.HoldTime, typeof(int));
        feature.Columns.Add(Utility.FeatureSet.OccupancyDaylight.ProlongTime, typeof(int));
        feature.Columns.Add(Utility.FeatureSet.OccupancyDaylight.GraceFading, typeof(int));
        feature.Columns.Add(Utility.FeatureSet.OccupancyDaylight.BackgroundLightLevel, typeof(int));
        feature.Columns.Add(Utility.FeatureSet.OccupancyDaylight.LedIndicator, typeof(bool));
        feature.Columns.Add(Utility.FeatureSet.OccupancyDaylight.Occupancy, typeof(bool));
        feature.Columns.Add(Utility.FeatureSet.OccupancyDaylight.DaylightBasedControl, typeof(bool));
        // The table is registered under the same key used as its name, which is also the key every
        // other member uses to look it up.
        this.FeatureData.Add(Utility.FeatureSet.OccupancyDaylight.Values, feature);
    }

    /// <summary>
    /// Reads the feature's data from the given node.
    /// </summary>
    protected abstract void ReadOccupancySettings(NetworkNode node);

    /// <summary>
    /// Writes the given feature data values to the given node.
    /// </summary>
    protected abstract void ApplyOccupancySettings(
        int holdTime,
        int prolongTime,
        int graceFading,
        int backgroundLightLevel,
        bool ledIndicator,
        bool occupancy,
        bool daylightBasedControl,
        NetworkNode node);

    /// <summary>
    /// Handles a message received for the feature.
    /// </summary>
    protected abstract void HandleMessage(CommunicationMessage message);

    /// <summary>
    /// A wrapper method for reading the complete feature's data.
    /// </summary>
    /// <remarks>
    /// Exposed for use through <see cref="Utility.Types.DelegateCommand"/> instances.
    /// </remarks>
    internal void ResetValues(NetworkNode node)
    {
        // Clearing before queuing the read means the table stays empty until the read fills it, so
        // readers never see stale values mixed with new ones.
        this.FeatureData[Utility.FeatureSet.OccupancyDaylight.Values].Clear();
        // Queue a call to the method that reads data from the node.
        this.QueueAction(() => ReadOccupancySettings(node), Utility.FeatureSet.OccupancyDaylight.Values, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// A wrapper method for writing the complete feature's data.
    /// </summary>
    /// <remarks>
    /// Exposed for use through <see cref="Utility.Types.DelegateCommand"/> instances.
    /// </remarks>
    /// <exception cref="ArgumentException">
    /// Thrown when the specified feature data value is not valid for the feature.
    /// </exception>
    internal void SetOccupancySettings(
        int holdTime, 
        int prolongTime,
        int graceFading, 
        int backgroundLightLevel, 
        bool ledIndicator, 
        bool occupancy, 
        bool daylightBasedControl, 
        NetworkNode node)
    {
        // The table is cleared even when validation below throws, so a rejected write still
        // discards the previously read values.
        this.FeatureData[Utility.FeatureSet.OccupancyDaylight.Values].Clear();
        // Validate input before calling the node queue
        if ((holdTime < 1) || (holdTime > ValueProvider.dx(10)))
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, rs.return292, rs.return293));
        // Values above dx(4) are rejected unless they equal dx(3) exactly, so dx(3) is allowed as
        // a single value outside the ordinary range.
        if ((prolongTime < 0) || ((prolongTime > ValueProvider.dx(4)) && (prolongTime != ValueProvider.dx(3))))
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, rs.return294, rs.return295));
        // Grace fading may be zero; hold time, by contrast, must be at least 1.
        if ((graceFading < 0) || (graceFading > ValueProvider.dx(11)))
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, rs.return296, rs.return297));
        // All four range checks run before anything is queued, so a write reaches the node only
        // when every numeric value passed.
        if ((backgroundLightLevel < 0) || (backgroundLightLevel > ValueProvider.dx(12)))
            throw new ArgumentException(string.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, rs.return298, rs.return299));
        // Queue a call to the method that writes the data to the node.
        this.QueueAction(
            () => ApplyOccupancySettings(
                holdTime, prolongTime, graceFading, backgroundLightLevel, ledIndicator, occupancy, daylightBasedControl, node),
            Utility.FeatureSet.OccupancyDaylight.Values, 
            ReadWriteStatus.Write, 
            node);
    }

    /// <summary>
    /// A helper method to add a new <see cref="DataRow"/> to the <c>OccupancyDaylight</c> data table.
    /// </summary>
    /// <param name="holdTime">
    /// The hold time value.
    /// </param>
    /// <param name="prolongTime">
    /// The prolong time value.
    /// </param>
    /// <param name="graceFading">
    /// The grace fading value.
    /// </param>
    /// <param name="backgroundLightLevel">
    /// The background light level value.
    /// </param>
    /// <param name="ledIndicator">
    /// The <c>ledIndicator</c> value.
    /// </param>
    /// <param name="occupancy">
    /// The <c>occupancy</c> value.
    /// </param>
    /// <param name="daylightBasedControl">
    /// The <c>daylightBasedControl</c> value.
    /// </param>
    protected void AddValueRow(
        int holdTime,
        int prolongTime,
        int graceFading,
        int backgroundLightLevel,
        bool ledIndicator,
        bool occupancy,
        bool daylightBasedControl)
    {
        // Rows accumulate; callers clear the table first, so one read is expected to leave a
        // single row.
        var rows = FeatureData[Utility.FeatureSet.OccupancyDaylight.Values].Rows;
        rows.Add(holdTime, prolongTime, graceFading, backgroundLightLevel, ledIndicator, occupancy, daylightBasedControl);
    }
}
