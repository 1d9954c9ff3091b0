using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureQuickLampStart;

/// <summary>
/// API for working with the Fluorescent Quick Lamp Start
/// </summary>
public class QuickLampStartViewModel : QuickLampStartViewModelData
{
    /// <summary>
    ///     Constructor
    /// </summary>
    /// <param name="featureId">The id of the feature</param>
    /// <param name="readableName">The name of the feature to be displayed in UI</param>
    /// <param name="featureVersion">The version of this view model</param>
    public QuickLampStartViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
        : base(featureId, readableName, featureVersion, featureIdExtension) { }

    /// <summary>
    /// Copy parameters from another model
    /// </summary>
    /// <param name="model">The model to copy from</param>
    public override void Copy(FeatureViewModel model)
    {
        base.Copy(model);
        // Raise the change notification once the base copy is finished, so listeners see the
        // copied values.
        InvokeViewModelChanged(false);
    }
}

/// <summary>
/// Data class for fluorescent quick lamp start view model data
/// </summary>
public class QuickLampStartViewModelData : FeatureViewModel
{
    /// <summary>
    ///     Constructor
    /// </summary>
    /// <param name="featureId">The ID of the feature </param>
    /// <param name="readableName">The name of the feature meant to be read by the user </param>
    /// <param name="featureVersion">The version of this view model </param>
    public QuickLampStartViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
        : base(featureId, readableName, featureVersion, featureIdExtension)
    {
        //We initialize this to false
        _enabled = false;
    }

    /// <summary>
    ///     Constructor
    /// </summary>
    /// <param name="model">The model to be used to initialize the current set of parameters </param>
    private QuickLampStartViewModelData(QuickLampStartViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
    {
        // The base constructor only sets identity, so copying through the base carries over the
        // feature values without raising change events.
        base.Copy(model);
    }

    // Allows the viewmodel to be cloned without exposing the actual class
    public override object Clone() => new QuickLampStartViewModelData(this);

    /// <summary>
    ///     Function to determine if the enabled view models are equal
    /// </summary>
    /// <returns>true if they are equal, false if not </returns>
    public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
    {
        // A model of any other type never counts as equal, which keeps EqualsWithParams from
        // comparing unrelated features.
        return other is QuickLampStartViewModelData
                   ? EqualsWithParams(other, compareEnable,
                                      compareConfiguration)
                   : false;
    }

    /// <summary>
    /// Copy parameters from another model
    /// </summary>
    /// <param name="model">The model to copy from</param>
    public override void Copy(FeatureViewModel model)
    {
        base.Copy(model);
        InvokeViewModelChanged(false);
    }

    /// <summary>
    /// Left empty because the only value here is the enabled flag kept by the base class.
    /// </summary>
    public override void InitializeParameterDictionary() { }
}
