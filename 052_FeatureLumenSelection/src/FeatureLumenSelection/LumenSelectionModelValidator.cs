namespace FeatureLumenSelection
{
    using System;
    using FeatureGenerics;
    using FeatureGenerics.Scripts;
    using FeatureGenerics.ViewModel;
    using NetworkLayout;

    /// <summary>
    ///     Model validator class for the Feature Lumen Selection.
    /// </summary>
    public static class LumenSelectionModelValidator
    {
        /// <summary>
        ///     Validate the View Model based on a condition and update the status or valid flag.
        /// </summary>
        /// <param name="viewModel">The concrete View Model instane for configuration.</param>
        internal static void ValidateLumenLevelStep(FeatureViewModel viewModel)
        {
            var m = viewModel as LumenSelectionViewModelData;
            if (m == null)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, ResourceStrings.GetString(30329)));
            }
            
            // The check runs only when the model is already valid, so an earlier error status is
            // not overwritten.
            if (m.IsValid)
            {
                // The level must be Max or lie on a step counted from Min: with Min 100 and step 50, 250
                // passes and 260 is marked invalid. A step size of zero or less skips this check.
                if (m.StepSize > 0 && m.LumenLevel.Value != m.LumenLevel.Max && (m.LumenLevel.Value - m.LumenLevel.Min) % m.StepSize != 0)
                {
                    ((Parameter)m.LumenLevel).Status = ParameterStatus.InvalidConfiguration;
                    ((Parameter)m.LumenLevel).StatusMessage = String.Format(Strings.PrimaryText, m.StepSize);
                }
                
            }
        }

        /// <summary>
        ///     Validate the View Model based on a condition and update the status or valid flag.
        /// </summary>
        /// <param name="viewModel">The concrete View Model instance for configuration.</param>
        internal static void NormalizeLumenLevel(FeatureViewModel viewModel)
        {
            var m = viewModel as LumenSelectionViewModelData;
            if (m == null)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, ResourceStrings.GetString(30329)));
            }

            if (m.IsValid)
            {
               // Max is exempt because it need not lie on a step from Min.
               if (m.StepSize > 0 && m.LumenLevel.Value != m.LumenLevel.Max && (m.LumenLevel.Value - m.LumenLevel.Min) % m.StepSize != 0)
               {
                    var n = (LumenSelectionViewModelData)m.Clone();
                    // The level is rounded to the nearest step: Min 100, step 50 and value 260
                    // give round(3.2) = 3, so 3 * 50 + 100 = 250. Math.Round uses banker's
                    // rounding, so a value exactly halfway goes to the even step.
                    n.LumenLevel.Value = Math.Min((int)Math.Round(((double)m.LumenLevel.Value - m.LumenLevel.Min) / m.StepSize) * m.StepSize + m.LumenLevel.Min, m.LumenLevel.Max);
                    ((Parameter)n.LumenLevel).Validate();

                    // The change is made on a clone and copied back, so the model is updated in
                    // one step after the new level has been validated.
                    m.Copy(n);
                }
           }
        }
    }
}
