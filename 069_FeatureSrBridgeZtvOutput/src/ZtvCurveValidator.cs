/*
 * Checks a feature view-model and marks problems as warnings on its parameters. It throws
 * ArgumentException only for a null or wrong-type model. The selected curve is checked against the
 * keys of the default curve table, and the number of user points against zero and a maximum. Only
 * when the selection is 255, the user-specified value, does it also check the order of the user
 * points.
 */
using System;
using System.Text;
using FeatureGenerics.ViewModel;
using static Utility.FeatureSet;

namespace FeatureSrBridgeZtvOutput
{
  internal static class ZtvCurveValidator
  {
    #region Constants
    
    private const Byte USER_SPECIFIED_CURVE = 255;

    #endregion

    #region Methods

    /// <summary>
    /// Check Dimming constraint
    /// </summary>
    /// <param name="viewModel">Feature model</param>
    internal static void ValidateViewModel( FeatureViewModel viewModel )
    {
      if (viewModel == null)
      {
        throw new ArgumentException( FeatureGenerics.FeatureGenericStrings.Validator_ViewModelIsNull );
      }
      else if (viewModel is SrBridgeZtvOutputViewModelData ==false)
      {
        throw new ArgumentException( string.Format( FeatureGenerics.FeatureGenericStrings.Validator_IncorrectModelProvided, typeof( SrBridgeZtvOutputViewModelData ) ) );
      }

      SrBridgeZtvOutputViewModelData concreteViewModel = viewModel as SrBridgeZtvOutputViewModelData;

      //Check emit curve

      if (SrBridgeZtvOutputViewModelDefaults.ZtvCurves.ContainsKey( concreteViewModel.ZtvCurveSelection.Value ) == false)
      {
        // A selection that is not a key of the default curves is flagged but left unchanged, and
        // the remaining checks still run.
        concreteViewModel.ZtvCurveSelection.Status = ParameterStatus.Warning;
        concreteViewModel.ZtvCurveSelection.StatusMessage = Strings.ValidationErrorText;
      }

      //Check emit curve table

      if (concreteViewModel.UserSpecifiedCurves.Parameters.Count == 0)
      {
        concreteViewModel.UserSpecifiedCurves.Status = ParameterStatus.Warning;
        concreteViewModel.UserSpecifiedCurves.StatusMessage = Strings.ValueOutOfRangeText;
      }

      // A list longer than MaxNumberOfUserSpecifiedCurves gets its own warning, separate from the
      // empty-list case above.
      if (concreteViewModel.UserSpecifiedCurves.Parameters.Count > concreteViewModel.MaxNumberOfUserSpecifiedCurves)
      {
        concreteViewModel.UserSpecifiedCurves.Status = ParameterStatus.Warning;
        concreteViewModel.UserSpecifiedCurves.StatusMessage = Strings.DefaultCurveName;
      }

      //Ensure the curve table is correctly populated

      if (concreteViewModel.ZtvCurveSelection.Value == USER_SPECIFIED_CURVE)
      {
        // The ordering check runs only for the user-specified selection, so an unordered point
        // list passes while a default curve is selected.
        CheckUserSpecifiedEmitCurveConstraints( concreteViewModel );
      }
    }

    internal static void ValidateViewModelEntry( FeatureViewModel viewModel )
    {
      ValidateViewModel( viewModel );
    }

    /// <summary>
    /// Check the user specified emit curve for dimming constraints, monotonic increasing constraints
    /// </summary>
    /// <param name="concreteViewModel"></param>
    private static void CheckUserSpecifiedEmitCurveConstraints( SrBridgeZtvOutputViewModelData concreteViewModel )
    {
      // Both trackers start at zero, so the first point can never be lower. The equality checks
      // skip index 0, so a first point of (0, 0) passes.
      Byte dimLevel = 0, voltage = 0;
      StringBuilder validationErrors = new StringBuilder();

      // Example with points (10,20), (10,30), (5,25). Point 2 adds a DimLevelText message because
      // its dim level is equal. Point 3 adds a CurveDescription message for the lower dim level
      // and an OutputVoltageText message for the lower voltage. Point numbers start at 1.
      for (Int32 index = 0; index < concreteViewModel.UserSpecifiedCurves.Parameters.Count; index++)
      {
        if (concreteViewModel.UserSpecifiedCurves.Parameters[ index ].DimLevel.Value < dimLevel)
        {
          validationErrors.Append( string.Format( Strings.CurveDescription, index + 1 ) );
        }
        else if (concreteViewModel.UserSpecifiedCurves.Parameters[ index ].DimLevel.Value == dimLevel && index > 0)
        {
          validationErrors.Append( string.Format( Strings.DimLevelText, index + 1 ) );
        }

        if (concreteViewModel.UserSpecifiedCurves.Parameters[ index ].OutputVoltage.Value < voltage)
        {
          validationErrors.Append( string.Format( Strings.OutputVoltageText, index + 1 ) );
        }
        else if (concreteViewModel.UserSpecifiedCurves.Parameters[ index ].OutputVoltage.Value == voltage)
        {
          if (index > 0)
          {
            validationErrors.Append( string.Format( Strings.CurveSetText, index + 1 ) );
          }
        }

        // The trackers take the current point's values even when that point failed, so each point
        // is compared only with the one directly before it.
        dimLevel = concreteViewModel.UserSpecifiedCurves.Parameters[ index ].DimLevel.Value;
        voltage = concreteViewModel.UserSpecifiedCurves.Parameters[ index ].OutputVoltage.Value;
      }

      // The collected messages replace any status message set by the count checks earlier.
      if (validationErrors.Length > 0)
      {
        //Add monotonic constraint message to tooltip
        concreteViewModel.UserSpecifiedCurves.StatusMessage = validationErrors.ToString();
        concreteViewModel.UserSpecifiedCurves.Status = ParameterStatus.Warning;
      }
    }
    #endregion
  }
}
