using System.Data;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

/// <summary>
/// One slot per ComBox setting, in the order the data handler hands the values over, with one slot
/// that no register fills.
/// </summary>
internal enum ComBoxParameters
{
    DimmingInterface,
    IntelligentLuminaire,
    Unused,
    LampLifeTime,
    LampTechnology,
    LuxLumGain,
    NumberOfDrivers,
    NumberOfLamps,
    PhotocellOffLevel,
    PhotocellOnLevel,
    Switching
}

/// <summary>
/// Base of the ComBox settings scripts: all ten settings travel together as one row of the Values
/// table, one int column per setting, and are read and written as one item.
/// </summary>
internal abstract class ComBoxScriptBase : FeatureScript
{
    /// <summary>
    /// The settings in the order the data handler writes them, with their slot and column.
    /// </summary>
    private static readonly (ComBoxParameters Slot, string Column)[] Settings =
    {
        (ComBoxParameters.DimmingInterface, FeatureSet.ComBox.DimmingInterface),
        (ComBoxParameters.IntelligentLuminaire, FeatureSet.ComBox.IntelligentLuminaire),
        (ComBoxParameters.LampLifeTime, FeatureSet.ComBox.LampLifeTime),
        (ComBoxParameters.LampTechnology, FeatureSet.ComBox.LampTechnology),
        (ComBoxParameters.LuxLumGain, FeatureSet.ComBox.LuxLumGain),
        (ComBoxParameters.NumberOfDrivers, FeatureSet.ComBox.NumberOfDrivers),
        (ComBoxParameters.NumberOfLamps, FeatureSet.ComBox.NumberOfLamps),
        (ComBoxParameters.PhotocellOffLevel, FeatureSet.ComBox.PhotocellOffLevel),
        (ComBoxParameters.PhotocellOnLevel, FeatureSet.ComBox.PhotocellOnLevel),
        (ComBoxParameters.Switching, FeatureSet.ComBox.Switching)
    };

    /// <summary>
    /// The register values by slot, as the last read left them.
    /// </summary>
    protected int[] _values;

    protected ComBoxScriptBase(ICommunicationManager commManager) : base(commManager)
    {
        var values = new DataTable(FeatureSet.ComBox.Values);
        foreach (var setting in Settings)
            values.Columns.Add(setting.Column, typeof(int));
        FeatureData.Add(FeatureSet.ComBox.Values, values);
    }

    /// <summary>
    /// Empties the Values table and queues the read of all registers; the row comes back through
    /// AddValuesRow.
    /// </summary>
    internal void ClearValues(NetworkNode node)
    {
        FeatureData[FeatureSet.ComBox.Values].Clear();
        QueueAction(() => OnValuesCleared(node), FeatureSet.ComBox.Values, ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Queues the write of the settings, given in the data handler's order, placed in their slots.
    /// </summary>
    internal void WriteValues(int[] values, NetworkNode node)
    {
        var slots = new int[_values.Length];
        for (int i = 0; i < Settings.Length; i++)
            slots[(int)Settings[i].Slot] = values[i];
        QueueAction(() => OnValuesWritten(slots, node), FeatureSet.ComBox.Values, ReadWriteStatus.Write, node);
    }

    protected void HandleMessage(CommunicationMessage message)
    {
        ParseMessage(message);
    }

    protected void AddValuesRow(int[] values)
    {
        FeatureData[FeatureSet.ComBox.Values].Rows.Add(Settings.Select(setting => (object)values[(int)setting.Slot]).ToArray());
    }

    protected abstract void OnValuesCleared(NetworkNode node);

    protected abstract void OnValuesWritten(int[] values, NetworkNode node);

    protected abstract void ParseMessage(CommunicationMessage message);
}
