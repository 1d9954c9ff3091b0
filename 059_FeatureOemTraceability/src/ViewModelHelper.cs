/*
 * Tidies and validates an OemTraceabilityViewModelData before it is saved. NormalizeModel pads or
 * caps the GTIN and clears an identification number that does not parse, then calls SaveViewModel.
 * SaveViewModel runs the general-fields formatter and then the formatter for the model's own
 * format identifier. Both entry points throw ArgumentException for any other view model type and
 * return early when IsValid is false.
 */
using System;
using FeatureGenerics.ViewModel;
using FeatureOemTraceability;
using Utility;

internal static class ViewModelHelper
    {
        private const string MAX_GTIN_VALUE = "9999999999999";
        /// <summary>
        /// Passed to FormatterFactory as the general-fields selector, and the factory's switch
        /// decides which formatter this value yields.
        /// </summary>
        private const int GENERAL_FIELDS_FORMAT = -1;
      
      /// <summary>
      /// execute validation for General Fields and the selected format
      /// </summary>
      /// <param name="viewModel"></param>
        internal static void SaveViewModel(FeatureViewModel viewModel)
        {
            var model = viewModel as OemTraceabilityViewModelData;
            if (model == null)
                throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, FeatureOemTraceability.Strings.FeatureOemTraceability_ViewModel_OEMTraceabilityViewModelData));

            if (model.IsValid == false)
                return;

            // Runs before the format-specific formatter, and both work on the same model instance.
            FormatterFactory.CreateFormatter(GENERAL_FIELDS_FORMAT).ExecuteValidation(model);

            FormatterFactory.CreateFormatter(model.FormatIdentifier.Value).ExecuteValidation(model);

        }

      
      /// <summary>
      /// execute validation all fields
      /// </summary>
      /// <param name="viewModel"></param>
        internal static void NormalizeModel(FeatureViewModel viewModel)
        {
            var model = viewModel as OemTraceabilityViewModelData;
            if (model == null)
                throw new ArgumentException(string.Format(FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, FeatureOemTraceability.Strings.FeatureOemTraceability_ViewModel_OEMTraceabilityViewModelData));

            if (model.IsValid == false)
                return;

            // Validate GTIN
            int gtinLength = int.Parse(model.Gtin.Max) - 1;
            // For example, if Gtin.Max is "14", gtinLength is 13. "123" pads to "0000000000123",
            // while a 14-character value is replaced by MAX_GTIN_VALUE.
            if (model.Gtin.Value.Length <= gtinLength)
                model.Gtin.Value = model.Gtin.Value.PadLeft(gtinLength, '0');
            else
                model.Gtin.Value = MAX_GTIN_VALUE;
            // The status is reset on every call, whichever branch ran above.
            model.Gtin.Status = ParameterStatus.FAIL;
            model.Gtin.StatusMessage = string.Empty;

            // Validate Identification Number if not sent from device
            if (model.HasUseDeviceUid == false)
            {
                // With no device-UID option the number is always checked, and a non-numeric value
                // is cleared.
                ExecuteValidation(model);
            }
            else if (model.UseDeviceUid.Value)
            {
                // When the device supplies the UID, any identification number that was typed is
                // discarded.
                model.IdentificationNumber.Value = string.Empty;
                model.IdentificationNumber.Status = ParameterStatus.FAIL;
                model.IdentificationNumber.StatusMessage = string.Empty;
            }
            else if (string.IsNullOrEmpty(model.IdentificationNumber.Value) == false)
            {
                ExecuteValidation(model);
            }
            else
            {
                // An empty number with UseDeviceUid off only has its status reset.
                model.IdentificationNumber.Status = ParameterStatus.FAIL;
                model.IdentificationNumber.StatusMessage = string.Empty;
            }

            // Validate OEM Specific Format
            SaveViewModel(model);
        }

      /// <summary>
      /// execute validation identification number
      /// </summary>
      /// <param name="model"></param>
        private static void ExecuteValidation(OemTraceabilityViewModelData model)
        {
            if(string.IsNullOrEmpty(model.IdentificationNumber.Value) == false)
            {
                ulong num;
                // Only values that parse as an unsigned 64-bit integer are kept. For example,
                // "12a" or "-5" is cleared, while an empty value is never reached here.
                if (ulong.TryParse(model.IdentificationNumber.Value,out num) == false)
                {
                    model.IdentificationNumber.Value = string.Empty;
                    model.IdentificationNumber.Status = ParameterStatus.FAIL;
                    model.IdentificationNumber.StatusMessage = string.Empty;
                }
            }
        }
    }
