/*
 * Base for MtpLite feature scripts. Its constructor registers a one-column boolean table in
 * FeatureData under the Enabled name. Subclasses refresh state and switch the enabled flag for
 * each network node.
 */
using System.Data;
using CommLayer;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

internal abstract class MtpLiteScriptBase : FeatureScript
{
    protected MtpLiteScriptBase(ICommunicationManager commManager)
        : base(commManager)
    {
        System.Data.DataTable enabledTable = new System.Data.DataTable(FeatureSet.MtpLite.Enabled);
        enabledTable.Columns.Add(FeatureSet.MtpLite.Enabled, typeof(bool));
        FeatureData.Add(FeatureSet.MtpLite.Enabled, enabledTable);
    }

    internal abstract void RefreshState(NetworkNode node);
    internal abstract void ApplyEnabled(bool enabled, NetworkNode node);
}
