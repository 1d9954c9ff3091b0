using System;
using System.Linq;
using DeviceLayerInterface;
using FeatureCctMultiChannel;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using Utility;

/// <summary>
/// Initializer class for the Cct multi channel view model.
/// </summary>
internal static class CctViewModelInitializer
{
    #region Private Constants

    /// <summary>
    /// The maximum number of curves.
    /// </summary>
    private const int NUMBER_MAX_CURVES = 30;
    #endregion

    /// <summary>
    /// Initializes the view model.
    /// </summary>
    /// <param name="properties">The device properties.</param>
    /// <param name="model">The model.</param>
    /// <exception cref="ArgumentException">If the view model is null.</exception>
    /// <exception cref="InvalidCastException">If the view model type is incorrect.</exception>
    internal static void PrepareViewModel(IDeviceProperties properties, FeatureViewModel model)
    {
        if (model == null)
        {
            throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
        }

        if (model is CctMultiChannelViewModelData wmModel)
        {
            InitializeViewModel(wmModel);
        }
        else
        {
            throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
        }
    }

    /// <summary>
    /// Initializes the view model.
    /// </summary>
    /// <param name="model"> The view model.</param>
    private static void InitializeViewModel(CctMultiChannelViewModelData model)
    {
        if (model.FeatureVersion > 1)
        {
            // Only feature versions above 1 get the 30-curve maximum and the padded list; version
            // 1 models are left unchanged.
            model.NumberOfActiveCurves.Max = NUMBER_MAX_CURVES;
            int count = model.CctCurves.Parameters.Count;
            // First throws InvalidOperationException if the model has no curves, so at least one
            // curve must exist before padding.
            var firstCctCurve = model.CctCurves.Parameters.First();

            // Fill the curve list up to the maximum number of curves, using the first curve as template.
            while (count < NUMBER_MAX_CURVES)
            {
                // Each new curve is a clone of the first curve, and its bounds and value are set
                // again from the first curve. A list of 4 curves gains 26 copies to reach 30, and
                // a list already at 30 or more is left unchanged.
                model.CctCurves.Parameters.Add(
                    new CctCurves(firstCctCurve)
                    {
                        CctCurveValueParameter =
                        {
                            Min = firstCctCurve.CctCurveValueParameter.Min,
                            Max = firstCctCurve.CctCurveValueParameter.Max,
                            Value = firstCctCurve.CctCurveValueParameter.Value,
                        },
                        WarmPercentageParameter =
                        {
                            Min = firstCctCurve.WarmPercentageParameter.Min,
                            Max = firstCctCurve.WarmPercentageParameter.Max,
                            Value = firstCctCurve.WarmPercentageParameter.Value,
                        },
                        ColdPercentageParameter =
                        {
                            Min = firstCctCurve.ColdPercentageParameter.Min,
                            Max = firstCctCurve.ColdPercentageParameter.Max,
                            Value = firstCctCurve.ColdPercentageParameter.Value,
                        },
                    });

                count += 1;
            }
        }
    }
}
