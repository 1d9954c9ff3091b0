using System;
using System.Data;
using System.Linq;
using System.Text;
using CommLayer;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

/// <summary>
/// EolScriptBase class.
/// </summary>
internal abstract class EolScriptBase : FeatureGenerics.Scripts.FeatureScript
{
    /// <summary>
    /// Step size of the EOL value, given by MultiplyFactor and used by the range check in SetEolValue.
    /// </summary>
    private const int VALUE_MULTIPLY_FACTOR = 500;

    /// <summary>
    /// Queued by ReadEnabled as a read of the Enabled table; implementations are expected to
    /// fill it through AddEnabledRow.
    /// </summary>
    protected abstract void RequestEnabled(NetworkNode node);

    /// <summary>
    /// Queued by ReadEolValue as a read of the Value table; implementations are expected to fill it
    /// through AddEolValueRow.
    /// </summary>
    protected abstract void RequestEolValue(NetworkNode node);

    protected abstract void ApplyEnabled(bool enabled, NetworkNode node);

    /// <summary>
    /// Only ever receives a value that SetEolValue has already checked: between 0 and 127,500 and a
    /// multiple of 500.
    /// </summary>
    protected abstract void ApplyEolValue(int value, NetworkNode node);

    protected abstract void HandleEnabledReply(CommLayerInterface.CommunicationMessage message);

    protected abstract void HandleEolValueReply(CommLayerInterface.CommunicationMessage message);

    /// <summary>
    /// Initializes a new instance of the EolScriptBase class
    /// </summary>
    /// <param name="commManager">Communication layer <see cref="CommLayer.ICommunicationManager"/> instance</param>
    protected EolScriptBase(ICommunicationManager commManager)
        : base(commManager)
    {
        // For every feature to be implemented generically like this, feature data from that feature
        // should be added to the internal device configuration. The feature data is added as DataTables
        DataTable eolDataTable = new DataTable(FeatureSet.Eol.Enabled);
        
        // Then the columns are created 
        eolDataTable.Columns.Add(FeatureSet.Eol.Enabled, typeof(bool));
        
        // A second DataTable holds the 'Value' property of the feature
        DataTable valueDataTable = new DataTable(FeatureSet.Eol.Value);
        
        // Then add the property column
        valueDataTable.Columns.Add(FeatureSet.Eol.Value, typeof(int));

        // After columns are created, the datatables should be added to the internal device configuration
        this.FeatureData.Add(FeatureSet.Eol.Enabled, eolDataTable);
        
        // Both tables are keyed by their feature-set names, and every later method indexes
        // FeatureData by those same keys, so the names must stay matched.
        this.FeatureData.Add(FeatureSet.Eol.Value, valueDataTable);
    }

    /// <summary>
    /// Gets the EOL step size value
    /// </summary>
    protected int MultiplyFactor { get { return VALUE_MULTIPLY_FACTOR; } }

    /// <summary>
    /// Initiate read action of feature
    /// </summary>
    /// <param name="node">Node of the target device</param>
    internal void ReadEnabled(NetworkNode node)
    {
        // first, clear the DataTable containing the feature data
        this.FeatureData[FeatureSet.Eol.Enabled].Clear();

        // then queue an action containing one of the feature's read methods
        this.QueueAction(() => this.RequestEnabled(node), FeatureSet.Eol.Enabled, CommLayerInterface.ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Initiate write action of feature
    /// </summary>
    /// <param name="enabled">True if eol should be set to true, or false if it should be deactivated</param>
    /// <param name="node">Node of the target device</param>
    internal void SetEnabled(bool enabled, NetworkNode node)
    {
        // first, clear the DataTable containing the feature data
        this.FeatureData[FeatureSet.Eol.Enabled].Clear();

        // then queue an action containing one of the feature's write methods
        this.QueueAction(() => this.ApplyEnabled(enabled, node), FeatureSet.Eol.Enabled, CommLayerInterface.ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Read the EOL value from the target device
    /// </summary>
    /// <param name="node">Node of the device to read from</param>
    internal void ReadEolValue(NetworkNode node)
    {
        // first, clear the DataTable containing the feature's data
        this.FeatureData[FeatureSet.Eol.Value].Clear();

        // then queue an action containing either the feature's read methods
        this.QueueAction(() => this.RequestEolValue(node), FeatureSet.Eol.Value, CommLayerInterface.ReadWriteStatus.Read, node);
    }

    /// <summary>
    /// Write an EOL value to the target device
    /// </summary>
    /// <param name="eolValue">EOL value to be written</param>
    /// <param name="node">Node of the target device</param>
    internal void SetEolValue(int eolValue, NetworkNode node)
    {
        // validate the value prior to writing it
        if (eolValue < 0 || eolValue > VALUE_MULTIPLY_FACTOR * 255)
        {
            // Upper bound is 500 * 255 = 127,500, the same as MAX_EOL_VALUE in the view model.
            // Negative and too-large values throw here, before the table is cleared, so a rejected
            // write leaves earlier data in place.
            throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Script_FeatureValueNotWithinRange, EncodedStringTable.GetString(5996), "Max: " + VALUE_MULTIPLY_FACTOR * 255));
        }

        // Checked after the range test, so 127,400 passes the range test but fails here (127,400 %
        // 500 = 400), while 0 and 127,500 pass both.
        if (eolValue % this.MultiplyFactor != 0)
        {
            throw new ArgumentException(string.Format(FeatureEol.Strings.EolMultipleError, VALUE_MULTIPLY_FACTOR));
        }

        // then clear the DataTables containing the feature data
        this.FeatureData[FeatureSet.Eol.Value].Clear();

        // afterwards, queue an action containing either the feature's write methods
        this.QueueAction(() => this.ApplyEolValue(eolValue, node), FeatureSet.Eol.Value, CommLayerInterface.ReadWriteStatus.Write, node);
    }

    /// <summary>
    /// Add EOL data to the DataTable containing feature information.
    /// </summary>
    /// <param name="eolValue">Value that will be added to the DataTable.</param>
    protected void AddEolValueRow(int eolValue)
    {
        // Adds a row without clearing the table; the read and write entry points clear it before
        // queueing, so a single completed action leaves one row.
        this.FeatureData[FeatureSet.Eol.Value].Rows.Add(new object[] { eolValue });
    }

    /// <summary>
    /// Set enabled value in feature data.
    /// </summary>
    /// <param name="enabled">Enabled value to be set.</param>
    protected void AddEnabledRow(bool enabled)
    {
        // Same rule as AddEolValueRow: rows build up unless ReadEnabled or SetEnabled has
        // cleared the table first.
        this.FeatureData[FeatureSet.Eol.Enabled].Rows.Add(new object[] { enabled });
    }
}
