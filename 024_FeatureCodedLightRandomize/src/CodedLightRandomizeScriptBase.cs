/*
 * Base for coded light randomize scripts: QueueEnabledWrite hands QueueAction a lambda that calls
 * the subclass's Configure with the given flag and node.
 */
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using System.Diagnostics.CodeAnalysis;

abstract class CodedLightRandomizeScriptBase : FeatureScript
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="commManager"></param>
    protected CodedLightRandomizeScriptBase(ICommunicationManager commManager) : base(commManager)
    {

    }

    protected abstract void Configure(bool newValue, NetworkNode node);

    internal void QueueEnabledWrite(bool enabled, NetworkNode node)
    {
        // The lambda captures enabled and node, so Configure gets these values whenever
        // QueueAction runs it, tagged as an Enabled write.
        this.QueueAction(() => this.Configure(enabled, node), Utility.FeatureSet.CodedLightRandomize.Enabled, ReadWriteStatus.Write, node);
    }
}
