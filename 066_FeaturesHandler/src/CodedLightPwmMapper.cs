/*
 * Copies a coded-light PWM configuration into a PWM viewmodel. MapCodedLightToViewModel works on a
 * clone of the viewmodel. It sets the calibration values and one average duty cycle for each dim
 * level from 10 to 100. It then calls ParseAndSetOffsets once per level to fill that level's
 * offset container. Finally it validates the clone and passes it to the caller's viewmodel through
 * Copy, so every assignment is made on the clone before Copy runs.
 */
using System.Linq;
using CodedLightPwmViewModel = FeatureCodedLightPwm.CodedLightPwmViewModel;
using FeatureCodedLightPwmData = FeatureCodedLightPwm.CodedLightPwmViewModelData;
using FeaturesHandlerCodedLightData = FeaturesHandler.FileHandler.CodedLightData;
using ConfigData = FeaturesHandler.FileHandler.ConfigData;

/// <summary>
/// Extensions for viewmodels.
/// </summary>
internal static class CodedLightPwmMapper
{
    /// <summary>
    /// Update the Coded Light Pwm viewmodel with the data from the Coded Light Data object.
    /// </summary>
    /// <param name="codedLightData">The Coded Light Data we want to apply to the viewmodel</param>
    /// <param name="viewModel">The viewmodel instance we want to update</param>
    internal static void MapCodedLightToViewModel(this FeaturesHandlerCodedLightData codedLightData, CodedLightPwmViewModel viewModel)
    {
        // The cast throws InvalidCastException if Clone returns an object that is not a
        // FeatureCodedLightPwmData.
        FeatureCodedLightPwmData tempViewModel = (FeatureCodedLightPwmData)viewModel.Clone();
        tempViewModel.CalibratedLedCurrent.Value = codedLightData.GenericInfo.CalibratedLedCurrent;
        tempViewModel.ReferenceVoltage.Value = codedLightData.GenericInfo.RefVoltage;
        // First throws InvalidOperationException when PwmConfig has no entry for the level, so the
        // file must hold all ten levels 10, 20, …, 100. If a level appears twice, the earlier
        // entry wins. These lookups run before any offsets are parsed, so a missing level aborts
        // the mapping before Copy is reached.
        tempViewModel.DutyCycle10Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 10).DutyCycleAvg;
        tempViewModel.DutyCycle20Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 20).DutyCycleAvg;
        tempViewModel.DutyCycle30Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 30).DutyCycleAvg;
        tempViewModel.DutyCycle40Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 40).DutyCycleAvg;
        tempViewModel.DutyCycle50Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 50).DutyCycleAvg;
        tempViewModel.DutyCycle60Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 60).DutyCycleAvg;
        tempViewModel.DutyCycle70Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 70).DutyCycleAvg;
        tempViewModel.DutyCycle80Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 80).DutyCycleAvg;
        tempViewModel.DutyCycle90Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 90).DutyCycleAvg;
        tempViewModel.DutyCycle100Percent.Value = codedLightData.PwmConfig.First(o => o.DimLevel == 100).DutyCycleAvg;

        // The dim level is passed as a byte literal and matched against DimLevel. Each call writes
        // only into the offset container of the clone named in that line.
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset10Percent, 10);
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset20Percent, 20);
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset30Percent, 30);
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset40Percent, 40);
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset50Percent, 50);
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset60Percent, 60);
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset70Percent, 70);
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset80Percent, 80);
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset90Percent, 90);
        codedLightData.ParseAndSetOffsets(tempViewModel.Offset100Percent, 100);

        // Validation runs on the clone, after all duty cycles and offsets are set.
        tempViewModel.Validate();

        // The caller's viewmodel receives the new values only here, once the mapping and
        // validation steps above have completed without throwing.
        viewModel.Copy(tempViewModel);
    }

    /// <summary>
    /// Parse and set configured DC tuning offsets in the Coded Light Data object to the viewmodel.
    /// </summary>
    /// <param name="codedLightData">The Coded Light Data we want to apply to the viewmodel</param>
    /// <param name="viewModelOffsets">Container parameter of DC tuning offsets of viewmodel</param>
    /// <param name="percent">Dim percentage</param>
    private static void ParseAndSetOffsets(this FeaturesHandlerCodedLightData codedLightData, FeatureGenerics.ViewModel.ContainerParameter<FeatureCodedLightPwm.Offset> viewModelOffsets, byte percent)
    {
        // FirstOrDefault returns null instead of throwing when no entry has this dim level; with
        // duplicates, the first match is used. When called from MapCodedLightToViewModel, every
        // level from 10 to 100 has already been found by First.
        ConfigData configData = codedLightData.PwmConfig.FirstOrDefault(o => o.DimLevel == percent);

        // With no matching entry, the container's offsets are left as they were.
        if (configData != null)
        {
            // Each block copies one From group of the config into one Parameters entry. Its five
            // To values go to MinusH, MinusOne, Zero, PlusOne and PlusH, in that order. The M1
            // group always goes to entry 0.
            viewModelOffsets.Parameters[0].MinusH.Value = configData.PwmOffsetFromM1.PwmOffsetToMh;
            viewModelOffsets.Parameters[0].MinusOne.Value = configData.PwmOffsetFromM1.PwmOffsetToM1;
            viewModelOffsets.Parameters[0].Zero.Value = configData.PwmOffsetFromM1.PwmOffsetToPz;
            viewModelOffsets.Parameters[0].PlusOne.Value = configData.PwmOffsetFromM1.PwmOffsetToP1;
            viewModelOffsets.Parameters[0].PlusH.Value = configData.PwmOffsetFromM1.PwmOffsetToPh;

            // For this and the following groups, the target entry index is read through
            // ResourceReader.GetInt, called again on every assignment. The container needs an
            // entry at each index it returns.
            viewModelOffsets.Parameters[ResourceReader.GetInt(3)].MinusH.Value = configData.PwmOffsetFromPz.PwmOffsetToMh;
            viewModelOffsets.Parameters[ResourceReader.GetInt(3)].MinusOne.Value = configData.PwmOffsetFromPz.PwmOffsetToM1;
            viewModelOffsets.Parameters[ResourceReader.GetInt(3)].Zero.Value = configData.PwmOffsetFromPz.PwmOffsetToPz;
            viewModelOffsets.Parameters[ResourceReader.GetInt(3)].PlusOne.Value = configData.PwmOffsetFromPz.PwmOffsetToP1;
            viewModelOffsets.Parameters[ResourceReader.GetInt(3)].PlusH.Value = configData.PwmOffsetFromPz.PwmOffsetToPh;

            // The Mh group goes to the entry given by ResourceReader.GetInt(4), with the same
            // five-field order.
            viewModelOffsets.Parameters[ResourceReader.GetInt(4)].MinusH.Value = configData.PwmOffsetFromMh.PwmOffsetToMh;
            viewModelOffsets.Parameters[ResourceReader.GetInt(4)].MinusOne.Value = configData.PwmOffsetFromMh.PwmOffsetToM1;
            viewModelOffsets.Parameters[ResourceReader.GetInt(4)].Zero.Value = configData.PwmOffsetFromMh.PwmOffsetToPz;
            viewModelOffsets.Parameters[ResourceReader.GetInt(4)].PlusOne.Value = configData.PwmOffsetFromMh.PwmOffsetToP1;
            viewModelOffsets.Parameters[ResourceReader.GetInt(4)].PlusH.Value = configData.PwmOffsetFromMh.PwmOffsetToPh;

            // The P1 group goes to the entry given by ResourceReader.GetInt(21).
            viewModelOffsets.Parameters[ResourceReader.GetInt(21)].MinusH.Value = configData.PwmOffsetFromP1.PwmOffsetToMh;
            viewModelOffsets.Parameters[ResourceReader.GetInt(21)].MinusOne.Value = configData.PwmOffsetFromP1.PwmOffsetToM1;
            viewModelOffsets.Parameters[ResourceReader.GetInt(21)].Zero.Value = configData.PwmOffsetFromP1.PwmOffsetToPz;
            viewModelOffsets.Parameters[ResourceReader.GetInt(21)].PlusOne.Value = configData.PwmOffsetFromP1.PwmOffsetToP1;
            viewModelOffsets.Parameters[ResourceReader.GetInt(21)].PlusH.Value = configData.PwmOffsetFromP1.PwmOffsetToPh;

            // The Ph group goes to the entry given by ResourceReader.GetInt(62), completing the
            // five From groups for this dim level.
            viewModelOffsets.Parameters[ResourceReader.GetInt(62)].MinusH.Value = configData.PwmOffsetFromPh.PwmOffsetToMh;
            viewModelOffsets.Parameters[ResourceReader.GetInt(62)].MinusOne.Value = configData.PwmOffsetFromPh.PwmOffsetToM1;
            viewModelOffsets.Parameters[ResourceReader.GetInt(62)].Zero.Value = configData.PwmOffsetFromPh.PwmOffsetToPz;
            viewModelOffsets.Parameters[ResourceReader.GetInt(62)].PlusOne.Value = configData.PwmOffsetFromPh.PwmOffsetToP1;
            viewModelOffsets.Parameters[ResourceReader.GetInt(62)].PlusH.Value = configData.PwmOffsetFromPh.PwmOffsetToPh;
        }        
    }
}
