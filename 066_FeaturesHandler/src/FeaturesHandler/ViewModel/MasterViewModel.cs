/*
 * Aggregates child feature view models into one feature, running validity, serialization, device
 * comparison and copying child by child, with children paired by index. A parameter change in any
 * child starts a pass that validates and corrects each child and then the master, with handlers
 * detached during the pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;

#nullable disable  

namespace FeaturesHandler.ViewModel;

public abstract class MasterViewModel : FeatureViewModel
{
    public List<FeatureViewModel> ViewModels { get; } = new();

    /// <summary>
    /// AddRange adds the same child references, so a copy shares its children with the source.
    /// </summary>
    internal MasterViewModel(MasterViewModel model)
        : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
    {
        ViewModels.AddRange(model.ViewModels);
    }

    protected MasterViewModel(List<FeatureViewModel> viewModels,
        string featureId,
        string readableName,
        int featureVersion = 1,
        int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
    {
        ViewModels.AddRange(viewModels);
    }

    public override bool IsValid
    {
        get
        {
            // An empty list passes All, which leaves the result to base.IsValid.
            var result = ViewModels.All(viewModel => viewModel.IsValid);
            if (result)
                return base.IsValid;
            else
                return false;
        }
    }

    public override List<SerializedFeatureItemData> Serialize()
    {
        // A master without a readable name serializes to nothing, even if it has children.
        if (string.IsNullOrEmpty(ReadableName))
            return [];

        var serializedFeatures = new List<SerializedFeatureItemData>();

        foreach (var viewModel in ViewModels)
        {
            // With an extension, the child name acts as a format string: "Zone {0}" with extension
            // 3 gives "Zone 3".
            var name = viewModel.FeatureIdExtension.HasValue
                ? string.Format(viewModel.ReadableName, viewModel.FeatureIdExtension.Value)
                : viewModel.ReadableName;

            var serializedItem = new SerializedFeatureItemData(name);

            foreach (var parameter in viewModel.Parameters)
                serializedItem.ItemValues.Add(parameter.Value.Serialize());

            if (viewModel.HasEnabled)
                serializedItem.ItemValues.Add(new SerializedFeatureItemData(
                    StringsViewModel.EnabledKey, viewModel.FeatureEnabled.ToString()));

            serializedFeatures.Add(serializedItem);
        }

        return serializedFeatures;
    }

    public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable,
        bool compareConfiguration)
    {
        // A null argument also fails this pattern and throws.
        if (other is not MasterViewModel otherViewModel)
            throw new ArgumentException(Strings.MasterViewModelInvalidNull);

        if (ViewModels.Count != otherViewModel.ViewModels.Count)
            return false;
        for (var i = 0; i < otherViewModel.ViewModels.Count; i++)
        {
            var otherItemViewModel = otherViewModel.ViewModels[i];
            var itemViewModel = ViewModels[i];
            try
            {
                // Any exception from a child comparison counts as a mismatch instead of
                // propagating.
                if (!itemViewModel.EqualsViewModelFromDevice(otherItemViewModel, compareEnable, compareConfiguration))
                    return false;
            }
            catch
            {
                return false;
            }
        }

        return true;
    }

    public override void Copy(FeatureViewModel model)
    {
        if (model is not MasterViewModel otherViewModel)
            throw new ArgumentException(Strings.MasterViewModelInvalidNull);

        // Handlers are detached while values are copied, so the copies do not trigger the
        // correction pass in ParameterChanged.
        UnsubscribeEvents();
        base.Copy(model);
        // The loop indexes this list using the other master's count, so this master needs at least
        // as many children.
        for (var i = 0; i < otherViewModel.ViewModels.Count; i++)
            ViewModels[i].Copy(otherViewModel.ViewModels[i]);
        SubscribeEvents();

        InvokeViewModelChanged(false);
    }

    public override void InitializeParameterDictionary()
    {
    }

    public override void SubscribeEvents()
    {
        // Detaching first keeps repeated calls from attaching the handler twice.
        UnsubscribeEvents();

        foreach (var viewModel in ViewModels)
            foreach (var kvp in viewModel.Parameters)
                kvp.Value.ParameterChanged += ParameterChanged;
    }

    public override void UnsubscribeEvents()
    {
        foreach (var viewModel in ViewModels)
            foreach (var kvp in viewModel.Parameters)
                kvp.Value.ParameterChanged -= ParameterChanged;
    }

    protected override void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
    {
        // Changes to either of the two properties read from ResourceReader are ignored and start
        // no correction pass.
        if ((int)eventArgs.PropertyThatChanged != ResourceReader.GetInt(62)
            && (int)eventArgs.PropertyThatChanged != ResourceReader.GetInt(21))
        {
            // Detaching here stops the corrections made below from raising ParameterChanged again
            // and recursing. Children are corrected before the master.
            UnsubscribeEvents();
            foreach (var viewModel in ViewModels)
                viewModel.ValidateAndCorrect();
            base.ValidateAndCorrect();
            SubscribeEvents();
        }
    }
}
