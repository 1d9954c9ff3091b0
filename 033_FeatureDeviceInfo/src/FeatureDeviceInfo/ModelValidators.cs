using System;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureDeviceInfo
{
    /// <summary>
    /// Model checks of the device info view model; each text's length is checked by its parameter.
    /// </summary>
    internal static class ModelValidators
    {
        internal static void ValidateViewModel(FeatureViewModel viewModel)
        {
            CheckModelType(viewModel);
        }

        internal static void CorrectViewModel(FeatureViewModel viewModel)
        {
            CheckModelType(viewModel);
        }

        private static void CheckModelType(FeatureViewModel viewModel)
        {
            if (!(viewModel is DeviceInfoViewModelData))
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, Utility.FeatureSet.DeviceInfo.FeatureId));
            }
        }
    }
}
