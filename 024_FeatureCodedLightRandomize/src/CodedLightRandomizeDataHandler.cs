using FeatureCodedLightRandomize;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System.Diagnostics.CodeAnalysis;

/// <summary>
/// Represent the data handler for the coded light randomize feature, communicating with the selected network node.
/// </summary>
class CodedLightRandomizeDataHandler : FeatureDataHandlerBase
{
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="viewModel">InformationViewModel for holding the information, mandatory</param>
    public CodedLightRandomizeDataHandler(FeatureViewModel viewModel) :
        base(viewModel, Utility.FeatureSet.CodedLightRandomize)
    {

    }

    private CodedLightRandomizeViewModelData Model
    {
        // The cast throws InvalidCastException if the handler was built with a view model of
        // another type; the plug-in always passes a CodedLightRandomizeViewModel.
        get { return (CodedLightRandomizeViewModelData)base.Model; }
    }

    /// <summary>
    /// Write the parameters according the current values of the information configuration
    /// </summary>
    public override void WriteEnabled()
    {
        this.ExecuteReadWriteFunction(() =>
        {
            // The cast assumes the assigned script derives from CodedLightRandomizeScriptBase, as
            // the V1 script from the plug-in does.
            CodedLightRandomizeScriptBase CodedLightRandomizeScript = (CodedLightRandomizeScriptBase)Script;

            // Only queues the write; the memory bank is written later, when the queued action runs
            // against WriteNode.
            CodedLightRandomizeScript.QueueEnabledWrite(Model.FeatureEnabled, WriteNode);
        }, Utility.FeatureSet.CodedLightRandomize.Enabled);
    }

    /// <inheritdoc/>
    public override void HandleFeatureDataReceived(string featureName)
    {
    }
}
