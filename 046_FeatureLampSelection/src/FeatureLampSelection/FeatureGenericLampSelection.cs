/*
 * Reuses the base lamp-selection plugin's scripts and data handling, and changes only the feature
 * id and the view model identity to the generic lamp-selection set.
 */
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;

namespace FeatureLampSelection
{
    public class FeatureGenericLampSelection : FeatureLampSelection
    {
        public override string FeatureId => Utility.FeatureSet.GenericLampSelection.FeatureId;
        public override FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            // The view model uses the generic set's id and short name, not the featureId and
            // readableName passed in.
            return new LampSelectionViewModel(Utility.FeatureSet.GenericLampSelection.FeatureId, Utility.FeatureSet.GenericLampSelection.ShortName, featureVersion);
        }
    }
}
