/*
 * Validates a feature view model by having it check itself and then collecting the outcome of each
 * parameter into a pass flag and a combined error text.
 */
using FeatureGenerics.DataHandler;
using FeatureGenerics.FileHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.ViewModel;
using FeaturesHandler.DataHandler;
using System;
using System.Linq;
using System.Text;
using Utility;

namespace FeaturesHandler
{
    public static class FeatureFileGenerator
    {
        #region Private methods

        private static Tuple<bool, string> ValidateViewModel(FeatureViewModel vm)
        {
            bool isValid = true;
            var errorMessage = new StringBuilder();

            // Validate runs before the loop so that IsValid and StatusMessage are read after
            // validation.
            vm.Validate();
            foreach (var formControl in vm.Parameters)
            {
                if (!formControl.Value.IsValid)
                {
                    isValid = false;
                    // Messages are joined with no separator, so failures "A" and "B" give "AB";
                    // with no parameters the result is (true, "").
                    errorMessage.Append(formControl.Value.StatusMessage);
                }
            }

            return new Tuple<bool, string>(isValid, errorMessage.ToString());
        }
        #endregion
    }
}
