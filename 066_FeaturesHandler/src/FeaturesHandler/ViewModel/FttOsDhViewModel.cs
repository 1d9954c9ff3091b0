/*
 * Builds a master view model that groups child feature view models and wires two
 * OccupancyDaylightSynchronizer methods in as its validate and correct delegates. The public
 * constructor runs Validate and then SubscribeEvents. The copy constructor used by Clone only sets
 * the delegates, and it shares the source's child list entries.
 */
#region Using Directives

using System.Collections.Generic;
using FeatureGenerics.ViewModel;

#endregion

// ReSharper disable once CheckNamespace
namespace FeaturesHandler.ViewModel
{
    public sealed class FttOsDhViewModel : MasterViewModel
    {
        public FttOsDhViewModel(List<FeatureViewModel> viewModels,
            string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null)
            : base(viewModels, featureId, readableName, featureVersion, featureIdExtension)
        {
            ValidateModelDelegate = OccupancyDaylightSynchronizer.SynchronizeOccupancyDaylight;
            CorrectModelDelegate = OccupancyDaylightSynchronizer.SynchronizeFieldTaskTuning;

            // The delegates are assigned above so they are already in place when Validate runs.
            Validate();
            SubscribeEvents();
        }

        private FttOsDhViewModel(FttOsDhViewModel model) : base(model)
        {
            ValidateModelDelegate = OccupancyDaylightSynchronizer.SynchronizeOccupancyDaylight;
            CorrectModelDelegate = OccupancyDaylightSynchronizer.SynchronizeFieldTaskTuning;
        }

        public override object Clone()
        {
            return new FttOsDhViewModel(this);
        }
    }
}
