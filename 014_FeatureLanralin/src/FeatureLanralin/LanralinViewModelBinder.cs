/*
 * Copies device-reported Lanralin current limits, modes, an NTC warning flag and PWM calibration
 * points into a LanralinViewModelData. The entry point checks the model's type first. The Lanralin
 * properties step then sets the limits and flag and passes the same object to the PWM step, which
 * rebuilds the current and pulse-width lists. Last, the global Features.Lanralin.EnableOptions
 * setting decides whether the modes are stored as one enabled flag, as a pair of modes, or not at
 * all. Most null properties leave the matching model value as it was, but a missing default mode
 * falls back to Fixed.
 */
using System;
using System.Linq;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureLanralin
{
    internal static class LanralinViewModelBinder
    {
        /// <summary>
        /// Initializes the viewModel.
        /// </summary>
        /// <param name="properties">The device properties.</param>
        /// <param name="model">View model GUI is bound to.</param>
        internal static void BindViewModel(IDeviceProperties properties, FeatureViewModel model)
        {
            // A null model is reported as ArgumentException. A model of another type is reported
            // as InvalidCastException carrying its feature id.
            if (model == null)
            {
                throw new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull);
            }

            var viewModel = model as LanralinViewModelData;
            if (viewModel == null)
            {
                throw new InvalidCastException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, model.FeatureId));
            }

            // If properties is not IPropertiesLanralin, the cast passes null, and only the mode
            // handling from the current model state runs.
            InitializeViewModel(properties as IPropertiesLanralin, viewModel);
        }

        /// <summary>
        /// Initializes the viewModel.
        /// </summary>
        /// <param name="properties">The device properties.</param>
        /// <param name="model">View model GUI is bound to.</param>
        private static void InitializeViewModel(IPropertiesLanralin properties, LanralinViewModelData model)
        {
            // The starting enabling mode is read back from the model itself, so when the device
            // gives no value the model's own setting is reapplied. For example, LanralinEnabled
            // becomes LanralinOn, which ConvertToEnabled turns back into LanralinEnabled.
            LanralinEnablingMode enablingMode = model.EnablingMode == LanralinViewModelData.LanralinEnablingMode.LanralinEnabled
                ? LanralinEnablingMode.LanralinOn
                : LanralinEnablingMode.LanralinOff;
            // When the device gives no default mode, the default is Fixed, whatever the model
            // currently holds.
            LanralinDefaultMode defaultMode = LanralinDefaultMode.Fixed;

            if (properties != null)
            {
                if (properties.LanralinMaxCurrent != null)
                {
                    // The nullable limits are cast to int. The PWM step below may overwrite both
                    // with the first and last current points.
                    model.LanralinValue.Max = (int)properties.LanralinMaxCurrent;
                }

                if (properties.LanralinMinCurrent != null)
                {
                    model.LanralinValue.Min = (int)properties.LanralinMinCurrent;
                }

                if (properties.LanralinEnablingMode != null)
                {
                    // A device mode other than the three that are handled makes the conversion in
                    // the switch below throw ArgumentException. This only happens when
                    // EnableOptions is Enabled or Split.
                    enablingMode = (LanralinEnablingMode)properties.LanralinEnablingMode;
                }

                if (properties.LanralinDefaultMode != null)
                {
                    defaultMode = (LanralinDefaultMode)properties.LanralinDefaultMode;
                }

                if (properties.ShowNtcOnLedSetWarningOnLanralinTab != null)
                {
                    model.ShowNtcOnLedSetWarning = (bool)properties.ShowNtcOnLedSetWarningOnLanralinTab;
                }

                // This runs only when the same object also implements IPropertiesLanralinPwm; otherwise
                // the cast yields null and the PWM data is left unchanged.
                InitializeViewModel(properties as IPropertiesLanralinPwm, model);
            }

            // EnableOptions is global feature configuration, not device data. Enabled collapses
            // the mode into HasEnabled, and Split sets the enabling and default modes together.
            // NotUsed, like any unlisted value, changes neither mode and runs no conversion, so no
            // ArgumentException can arise from it.
            switch (Features.Lanralin.EnableOptions)
            {
                case Utility.CommonFeatureEnum.EnablingModeSetting.Enabled:
                    model.HasEnabled = ConvertToBool(enablingMode);
                    break;
                case Utility.CommonFeatureEnum.EnablingModeSetting.Split:
                    model.SetModes(ConvertToEnabled(enablingMode), 
                        ConvertToLanralinDefaultMode(defaultMode));
                    break;
                case Utility.CommonFeatureEnum.EnablingModeSetting.NotUsed:
                    break;
            }
        }

        /// <summary>
        /// Initializes the viewModel.
        /// </summary>
        /// <param name="properties">The <see cref="IPropertiesLanralinPwm"/> properties.</param>
        /// <param name="model">View model GUI is bound to.</param>
        private static void InitializeViewModel(IPropertiesLanralinPwm properties, LanralinViewModelData model)
        {
            IPropertiesLanralinPwm aocpwmProperties = properties;

            // Both the object and its point count must be present. Without a count, neither
            // NumberOfPoints nor the point lists are touched, so the lists keep their earlier
            // contents.
            if ((aocpwmProperties != null) && (aocpwmProperties.LanralinPwmNumberOfPoints != null))
            {
                model.NumberOfPoints = (int)properties.LanralinPwmNumberOfPoints;
                InitializeViewModelPwmValues(aocpwmProperties, model);
            }
        }

        /// <summary>
        /// Initializes the PWM values.
        /// </summary>
        /// <param name="aocpwmProperties">The aocpwm properties.</param>
        /// <param name="model">The model.</param>
        private static void InitializeViewModelPwmValues(IPropertiesLanralinPwm aocpwmProperties, LanralinViewModelData model)
        {
            // Index i in this array and in groupValues holds the pulse width and the current of
            // the same point, for up to four points.
            var indexPoints = new[]
                                {
                                    aocpwmProperties.LanralinPwmPulseWidthPoint1,
                                    aocpwmProperties.LanralinPwmPulseWidthPoint2,
                                    aocpwmProperties.LanralinPwmPulseWidthPoint3,
                                    aocpwmProperties.LanralinPwmPulseWidthPoint4
                                };

            var groupValues = new[]
                            {
                                aocpwmProperties.LanralinPwmCurrentPoint1,
                                aocpwmProperties.LanralinPwmCurrentPoint2,
                                aocpwmProperties.LanralinPwmCurrentPoint3,
                                aocpwmProperties.LanralinPwmCurrentPoint4
                            };

            // Both lists are cleared and rebuilt with null points skipped. A null in the middle
            // therefore shifts the later points down: currents 10, null, 30, 40 become 10, 30, 40.
            // The two lists can end up with different lengths, and neither length is compared with
            // NumberOfPoints.
            model.LanralinValues.Clear();

            foreach (int? point in groupValues)
            {
                if (point != null)
                {
                    model.LanralinValues.Add((int)point);
                }
            }

            model.PwmWidthValues.Clear();
            foreach (int? point in indexPoints)
            {
                if (point != null)
                {
                    model.PwmWidthValues.Add((int)point);
                }
            }

            // The range follows the order of the points: currents 5, 20, 40 give Min 5 and Max 40.
            // If every current point is null, the limits from LanralinMinCurrent and
            // LanralinMaxCurrent remain.
            if (model.LanralinValues.Any())
            {
                model.LanralinValue.Min = model.LanralinValues.First();
                model.LanralinValue.Max = model.LanralinValues.Last();
            }
        }

        /// <summary>
        /// Converts to LanralinEnablingMode.
        /// </summary>
        /// <param name="enablingMode">The enabling mode to convert.</param>
        /// <returns>The converted enabling mode.</returns>
        private static LanralinViewModelData.LanralinEnablingMode ConvertToEnabled(LanralinEnablingMode enablingMode)
        {
            // Maps the device mode to the model's two-state mode. LedOnOnly counts as disabled
            // here, whereas ConvertToBool treats it as enabled.
            switch (enablingMode)
            {
                case LanralinEnablingMode.LanralinOn:
                    return LanralinViewModelData.LanralinEnablingMode.LanralinEnabled;
                case LanralinEnablingMode.LanralinOff:
                case LanralinEnablingMode.LedOnOnly:
                    return LanralinViewModelData.LanralinEnablingMode.LanralinDisabled;
                default:
                    throw new ArgumentException(Strings.LocalizedLabel);
            }
        }

        /// <summary>
        /// Converts to bool.
        /// </summary>
        /// <param name="enablingMode">The enabling mode to convert.</param>
        /// <returns>The converted enabling mode as bool.</returns>
        private static bool ConvertToBool(LanralinEnablingMode enablingMode)
        {
            // Only LanralinOff gives false. Any value not listed throws.
            switch (enablingMode)
            {
                case LanralinEnablingMode.LanralinOff:
                    return false;
                case LanralinEnablingMode.LedOnOnly:
                    return true;
                case LanralinEnablingMode.LanralinOn:
                    return true;
                default:
                    throw new ArgumentException(Strings.LocalizedLabel);
            }
        }

        /// <summary>
        /// Converts the lanralin default mode.
        /// </summary>
        /// <param name="defaultMode">The default mode.</param>
        /// <returns>The converted default mode.</returns>
        private static LanralinViewModelData.LanralinDefaultMode ConvertToLanralinDefaultMode(LanralinDefaultMode defaultMode)
        {
            // Only Fixed and NtcPos3 have a model counterpart. Any other device default mode
            // throws, which aborts binding when EnableOptions is Split.
            switch (defaultMode)
            {
                case LanralinDefaultMode.Fixed:
                    return LanralinViewModelData.LanralinDefaultMode.Fixed;
                case LanralinDefaultMode.NtcPos3:
                    return LanralinViewModelData.LanralinDefaultMode.NtcPos3;
                default:
                    throw new ArgumentException(Strings.LocalizedText);
            }
        }
    }
}
