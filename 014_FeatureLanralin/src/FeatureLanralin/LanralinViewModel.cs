/*
 * Sealed view model that subscribes to events when built. Copy detaches events, copies the base
 * state and three settings from a LanralinViewModelData, then resubscribes and raises a change
 * notification.
 */
using System;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureLanralin
{
    public sealed class LanralinViewModel : LanralinViewModelData
    {
        public LanralinViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);

            // The type check runs after base.Copy; a model of any other type throws
            // ArgumentException.
            var viewModel = model as LanralinViewModelData;

            if (viewModel == null)
                throw new ArgumentException("Couldn't copy from view model!");

            EnablingMode = viewModel.EnablingMode;
            ShowNtcOnLedSetWarning = viewModel.ShowNtcOnLedSetWarning;
            DefaultMode = viewModel.DefaultMode;

            // Events are reattached only after all three properties are set.
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
    }
}
