using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System;
using System.Data;
using Utility;
using String = System.String;
using FeatureGenerics;
using Utility.Types;

/// <summary>
/// Contains code to communicate with device
/// </summary>
internal abstract class StartUpFadeTimeScript : FeatureScript
{
    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="StartUpFadeTimeScript"/> class.
    /// </summary>
    /// <param name="commManager">Communication manager</param>
    protected StartUpFadeTimeScript(ICommunicationManager commManager)
        : base(commManager, null)
    {
        // The table and its single column share one name, which is also the key used by AddRow and
        // the data handler.
        DataTable astDataTable = new DataTable(FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel);
        astDataTable.Columns.Add(FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel, typeof(Int32));
        FeatureData.Add(FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel, astDataTable);
    }

    #endregion Constructors

    #region Methods

    /// <summary>
    /// Asynchronously gets the value of the adjustable startup time of the device
    /// </summary>
    /// <param name="node">station for which the action is carried out on</param>
    internal void QueueRead(NetworkNode node)
    {
        // Stale rows are cleared before queueing so a later read yields only this action's result.
        this.FeatureData[FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel].Clear();

        base.QueueAction(() => this.GetConfigurationInternal(node), FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel, ReadWriteStatus.Action, node);
    }

    /// <summary>
    /// Asynchronously sets the value of the adjustable startup time of the device
    /// </summary>
    /// <param name="astValue">this is the user input value for the device</param>
    /// <param name="node">station for which the action is carried out on</param>
    internal void QueueWrite(int astValue, NetworkNode node)
    {
        // The script allows only 0 to 250 whatever the model's Min and Max are, so a value that
        // passes model limits can still throw here, e.g. 300.
        if (astValue < 0 || astValue > 250)
        {
            throw new ArgumentException(String.Format(FeatureGenericStrings.Script_FeatureValueNotWithinRange, "AST_Value", "0 to 250"));
        }

        this.FeatureData[FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel].Clear();

        // The value is captured in the lambda when queued; later model edits do not change this
        // write.
        base.QueueAction(() => this.WriteValueToNode(astValue, node), FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel, ReadWriteStatus.Write, node);
    }

    protected abstract void GetConfigurationInternal(NetworkNode node);

    protected abstract void WriteValueToNode(int value, NetworkNode node);

    /// <summary>
    /// Adds one row; readers use only Rows[0], so the first row added after a Clear is the one
    /// used.
    /// </summary>
    protected void AddRow(Int32 astValue)
    {
        this.FeatureData[FeatureSet.StartUpFadeTime.StartUpFadeTimeLevel].Rows.Add(astValue);
    }

    protected abstract void HandleMessage(CommunicationMessage message);

    #endregion Methods
}
