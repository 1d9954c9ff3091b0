/*
 * Holds the outcome of converting one feature's configuration into view models: a success flag,
 * the feature id, and either an error message or a list of view models.
 */
using System.Collections.Generic;
using FeatureGenerics.ViewModel;

namespace FeaturesHandler
{
    public class ViewableConfigConverterResult
    {
        public bool Succeeded { get; internal set; }
        public string ErrorMessage { get; internal set; }
        public string FeatureId { get; internal set; }

        public List<FeatureViewModel> FeatureViewModels { get; internal set; }

        /// <summary>
        /// Copies the given items into the result's own list, so later changes to the caller's list
        /// are not seen here; a null argument makes AddRange throw.
        /// </summary>
        public ViewableConfigConverterResult(string featureId, bool succeeded, List<FeatureViewModel> viewModels) : this(featureId, succeeded)
        {
            FeatureViewModels.AddRange(viewModels);
        }

        public ViewableConfigConverterResult(string featureId, bool succeeded, string errorMessage) : this(featureId, succeeded)
        {
            ErrorMessage = errorMessage;
        }

        /// <summary>
        /// Every other constructor chains here, so FeatureViewModels starts as an empty list even
        /// for error results.
        /// </summary>
        internal ViewableConfigConverterResult(string featureId, bool succeeded)
        {
            Succeeded = succeeded;
            FeatureId = featureId;
            FeatureViewModels = new List<FeatureViewModel>();
        }

        internal ViewableConfigConverterResult(string featureId, bool succeeded, FeatureViewModel viewModel) : this(featureId, succeeded)
        {
            FeatureViewModels.Add(viewModel);
        }
    }
}
