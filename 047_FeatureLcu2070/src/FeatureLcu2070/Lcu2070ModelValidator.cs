using System;
using Utility;
using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureLcu2070
{
    /// <summary>
    /// Provides static functionality to validate the ViewModel of the feature.
    /// </summary>
    public static class Lcu2070ModelValidator
    {
        /// <summary>
        /// Zero means all groups; any group value that is not in the defaults table falls back to
        /// it.
        /// </summary>
        private const byte AllGroups = 0;

        /// <summary>
        /// Resets every group setting that holds an unknown value to all groups.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        internal static void EnsureDefaultGroups(FeatureViewModel viewModel)
        {
            // The "as" cast turns a wrong model type into null, which is reported just below as an
            // argument error.
            Lcu2070ViewModelData model = viewModel as Lcu2070ViewModelData;

            if (model == null)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided, FeatureSet.Lcu2070.FeatureId));
            }

            // The keys of this dictionary are the only accepted group values; the strings are not
            // used here.
            Dictionary<byte, string> groupSettingId = Lcu2070ViewModelDefaults.GroupSettings;

            ////Check that the RedGroupSettings is in the correct range.
            if (!groupSettingId.ContainsKey(model.RedGroupSettings.Value))
            {
                model.RedGroupSettings.Value = AllGroups;
            }

            // Purple uses the same range check and the same all-groups fallback as the other
            // groups.
            if (!groupSettingId.ContainsKey(model.PurpleGroupSettings.Value))
            {
                model.PurpleGroupSettings.Value = AllGroups;
            }

            ////Check that the GreenGroupSettings is in the correct range.
            if (!groupSettingId.ContainsKey(model.GreenGroupSettings.Value))
            {
                model.GreenGroupSettings.Value = AllGroups;
            }

            ////Check that the YellowGroupSettings is in the correct range.
            if (!groupSettingId.ContainsKey(model.YellowGroupSettings.Value))
            {
                model.YellowGroupSettings.Value = AllGroups;
            }
        }

        /// <summary>
        /// Validates the model.
        /// </summary>
        /// <param name="viewModel">The view model.</param>
        internal static void Validate(FeatureViewModel viewModel)
        {
            // Validation never rejects anything; it only changes out-of-range values, so after it
            // runs the model holds only known group ids.
            EnsureDefaultGroups(viewModel);
        }
    }
}
