using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;

namespace FeatureFcc
{
    /// <summary>
    /// Provides extension methods for <see cref="FccViewModelData"/> 
    /// </summary>
    internal static class FccViewModelHelper
    {
        /// <summary>
        /// Test Id for Receive Only test
        /// </summary>
        private const int TESTID_RECEIVE_ONLY_TEST = 3;

        /// <summary>
        /// Test Id for Light Output test
        /// </summary>
        private const int TESTID_LIGHT_OUTPUT_TEST = 4;

        /// <summary>
        /// Validates the TX Power and ZigBee Channel
        /// </summary>
        /// <param name="viewModel">The reference to a <see cref="FeatureViewModel"/> object containing the FCC Feature
        /// parameters.</param>
        /// <exception cref="System.ArgumentException">Thrown if the model passed in is not an instance of 
        /// <see cref="FccViewModelData"/></exception>
        internal static void UpdateParameterStatuses(this FeatureViewModel viewModel)
        {
            // The type check comes before any use, so a model of the wrong type fails with an
            // ArgumentException instead of a null dereference after the 'as' cast.
            if ((viewModel is FccViewModelData) == false)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided,
                                                          nameof(FccViewModel)));
            }

            FccViewModelData model = viewModel as FccViewModelData;

            // With the feature disabled, no warning is raised, whatever the test id or values.
            if (model.FeatureEnabled)
            {
                // Warn the user if test id is receive only / light output test and if the Tx Power
                // does not correspond to the default value
                if (model.TestId.Value == TESTID_RECEIVE_ONLY_TEST || model.TestId.Value == TESTID_LIGHT_OUTPUT_TEST)
                {
                    if (model.TxPower.Value != model.TxPowerDefaultValue)
                    {
                        // Only Warning is ever set here; a status that is already set is not
                        // cleared when the value matches, so clearing is left to whatever runs
                        // before this.
                        model.TxPower.Status = ParameterStatus.Warning;
                        // The message names the expected default and the test's display name;
                        // FccTestIds is indexed by the raw test id, so it must hold entries for
                        // ids 3 and 4.
                        model.TxPower.StatusMessage = string.Format(Strings.UnusedTextTwo, model.TxPowerDefaultValue,
                                                                    FccViewModelDefaults.FccTestIds[
                                                                        model.TestId.Value]);
                    }
                }

                // Warn the user if test id is light output test and if zigbee channel 
                // does not correspond to the default ZigBee Channel
                if (model.TestId.Value == TESTID_LIGHT_OUTPUT_TEST)
                {
                    if (model.ZigBeeChannel.Value != model.ZigBeeChannelDefaultValue)
                    {
                        model.ZigBeeChannel.Status = ParameterStatus.Warning;
                        // FccZigbeeChannels is indexed by the default channel value rather than
                        // the current one, so the warning shows the channel the user should pick.
                        model.ZigBeeChannel.StatusMessage = string.Format(Strings.UnusedTextThree,
                                                                          FccViewModelDefaults
                                                                            .FccZigbeeChannels[
                                                                              model.ZigBeeChannelDefaultValue],
                                                                          FccViewModelDefaults.FccTestIds[
                                                                              model.TestId.Value]);
                    }
                }
            }
        }

        /// <summary>
        /// Resets the TX power and ZigBee channels
        /// </summary>
        /// <param name="viewModel">The reference to a <see cref="FeatureViewModel"/> object containing the FCC Feature
        /// parameters.</param>
        /// <exception cref="System.ArgumentException">Thrown if the model passed in is not an instance of 
        /// <see cref="FccViewModelData"/></exception>
        internal static void ResetParametersToDefaults(this FeatureViewModel viewModel)
        {
            // Unlike UpdateParameterStatuses, resetting does not check FeatureEnabled, so defaults
            // are applied even when the feature is off.
            if ((viewModel is FccViewModelData) == false)
            {
                throw new ArgumentException(string.Format(FeatureGenericStrings.Validator_IncorrectModelProvided,
                                                          nameof(FccViewModel)));
            }

            FccViewModelData model = viewModel as FccViewModelData;
            // When the test is Receive only or Light output, enforce the TX power to default value
            if (model.TestId.Value == TESTID_RECEIVE_ONLY_TEST || model.TestId.Value == TESTID_LIGHT_OUTPUT_TEST)
            {
                if (model.TxPower.Value != model.TxPowerDefaultValue)
                {
                    // The setter runs only when the value differs, so a value already at its
                    // default is left untouched.
                    model.SetTxPowerToDefaultValue();
                }
            }

            // When the test is Light output, enforce the default ZigBee channel
            if (model.TestId.Value == TESTID_LIGHT_OUTPUT_TEST)
            {
                // Only the Light Output test constrains the channel; Receive Only resets transmit
                // power alone.
                if (model.ZigBeeChannel.Value != model.ZigBeeChannelDefaultValue)
                {
                    model.SetZigBeeChannelToDefault();
                }
            }

            // Mark the Validation status as needed
            model.Validate();
        }
    }
}
