using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;
using System.Runtime.CompilerServices;
using System;

namespace FeatureMotorControl
{
    /// <summary>
    /// The view model holds one typed Parameter per motor setting, kept in the base Parameters
    /// dictionary under the names in ParameterKeys. Validation and range correction are delegated
    /// to MotorControlValidator.
    /// </summary>
    public class MotorControlViewModelData : FeatureViewModel
    {
        #region public MotorControlViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = default(int?)) : base(featureId, readableName, featureVersion, featureIdExtension) => constructors
        /// <CodeSummary>Constructor</CodeSummary>
        /// <param name="featureId">Used to initialize Object parameter FeatureId defined in the codeabse </param>
        /// <param name="readableName"> Used to initialize Object parameter readableName defined in the codeabse </param>
        /// <param name="featureVersion"> Used to initialize Object parameter featureVersion defined in the codeabse </param>
        /// <param name="featureIdExtension">Used to initialize Object parameter featureIdExtension defined in the codeabse</param>
        public MotorControlViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary has to exist before the defaults are applied, since
            // SetDefaultViewModelForMotorControlAttribute looks up each key and would throw
            // KeyNotFoundException on a missing one.
            InitializeParameterDictionary();

            // The validator checks the model as a whole, while the correction delegate brings
            // values back within their ranges.
            ValidateModelDelegate = MotorControlValidator.ValidateViewModel;
            CorrectModelDelegate = MotorControlValidator.ValidateViewModelRanges;
            // Defaults are applied last, so a new model starts with the min value at each lower
            // bound and the max value at each upper bound. For tilt and pan that gives -180 and
            // 185, for zoom 0 and 9, and for speeds 0 up to 160 (tilt) or 150 (pan and zoom).
            SetDefaultViewModelForMotorControlAttribute();
        }
        #endregion

        #region  private MotorControlViewModelData(MotorControlViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension) =>  Parameter Constructor
        /// <CodeSummary>MotorControlViewModelData constructor </CodeSummary>
        /// <param name="model">MotorControlViewModelData is a specified type</param>
        private MotorControlViewModelData(MotorControlViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // The copy constructor rebuilds a fresh dictionary and then copies values from the
            // source through base.Copy. It does not run the default setup, so nothing here
            // overwrites the copied values.
            InitializeParameterDictionary();

            ValidateModelDelegate = MotorControlValidator.ValidateViewModel;
            CorrectModelDelegate = MotorControlValidator.ValidateViewModelRanges;
            // Using base.Copy rather than the override skips the type check and the change
            // notification, which a clone still under construction does not need.
            base.Copy(model);
        }
        #endregion
         
        #region public bool EnableTilt { }  - Parameter <  Array > => object <bool type parameter >
        #region <CodeSummary>Property of enable tilt parameter </CodeSummary>
        /// <returns>Returns <bool> value of EnableTilt parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be found </exception>
        /// <exception cref="InvalidCastException"> if value is not correct</exception> 
        public Parameter<bool> EnableTilt
        {
            get
            {
                // The cast must match the Parameter<bool> created for this key in
                // InitializeParameterDictionary.
                return (Parameter<bool>)Parameters[ParameterKeys.EnableTiltKey];
            }
        }

        #endregion
        #endregion

        #region public int MinTiltRange {}  - Parameter <  Array >=> Object < int type paramater>
        #region <CodeSummary>Property of Min Tilt parameter </CodeSummary>
        /// <returns>Returns<int> value of the MinTiltRange parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if value is not correct</exception> 
        public Parameter<int> MinTiltRange
        {
            get
            {
                // Defaults to -180 within -180 to 185 degrees.
                return (Parameter<int>)Parameters[ParameterKeys.MinTiltRangeKey];
            }
        }

        #endregion
        #endregion

        #region public int MaxTiltRange   ====>Array  =>  object <int type parameter>
        #region <CodeSummary>Property of Max tilt Range parameter </CodeSummary>
        /// <returns>Returns <int> value of MaxTiltRange parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are not correct </exception>
        public Parameter<int> MaxTiltRange
        {
            get
            {
                // Defaults to 185 within -180 to 185 degrees.
                return (Parameter<int>)Parameters[ParameterKeys.MaxTiltRangeKey];
            }
        }
        #endregion
        #endregion

        #region public int TiltFullRangeSteps  ====> Array =>object <int type parameter>
        #region <CodeSummary>Property of Tilt full Range Steps parameter </CodeSummary>
        /// <returns>Returns <int> values of TiltFullRangeSteps parameter </returns>
        /// <exception cref="KeyNotFoundException"> Key cannot be find </exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> TiltFullRangeSteps
        {
            get
            {
                // Step count over the full tilt range; it must stay within 500 to 100000 and
                // defaults to 4001.
                return (Parameter<int>)Parameters[ParameterKeys.TiltFullRangeStepsKey];
            }
        }

        #endregion
        #endregion

        #region public int MinTiltSpeed  ---- Array <  >  => Object <int type parameter>
        #region <CodeSummary>Property of Min Tilt speed parameter </CodeSummary>
        /// <returns>Returns <int> value of the MinTiltSpeed parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 

        public Parameter<int> MinTiltSpeed
        {
            get
            {
                // Within 0 to 160 degrees per second, default 0.
                return (Parameter<int>)Parameters[ParameterKeys.MinTiltSpeedKey];
            }
        }

        #endregion
        #endregion

        #region public int MaxTiltSpeed --- Array    =>   Object <int type parameter>
        #region <CodeSummary>Property of Max Tilt speed Parameter</CodeSummary>
        /// <returns>Returns <int> value for MaxTiltSpeed parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> MaxTiltSpeed
        {
            get
            {
                // Within 0 to 160 degrees per second, default 160.
                return (Parameter<int>)Parameters[ParameterKeys.MaxTiltSpeedKey];
            }
        }

        #endregion
        #endregion

        #region public int CurrentTiltSpeed  --- Array   =>   Object < int type parameter>
        #region <CodeSummary>Property of Current Tilt speed parameter </CodeSummary>
        /// <returns>Returns <int> values of CurrentTiltSpeed Parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 

        public Parameter<int> CurrentTiltSpeed
        {
            get
            {
                // Within 0 to 160 degrees per second, default 0.
                return (Parameter<int>)Parameters[ParameterKeys.CurrentTiltSpeedKey];
            }
        }

        #endregion
        #endregion

        #region public bool EnablePan  --- Array   =>   Object <bool type parameter>
        #region <CodeSummary>Property of Enable Pan Variable</CodeSummary>
        /// <returns>Returns <bool> value of the EnablePan Parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 

        public Parameter<bool> EnablePan
        {
            get
            {
                return (Parameter<bool>)Parameters[ParameterKeys.EnablePanKey];
            }
        }
        #endregion
        #endregion
        #region public int MinPanRange --- Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Min Pan Range parameter </CodeSummary>
        /// <returns>Returns <int> value of the MinPanRange parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> MinPanRange
        {
            get
            {
                // Defaults to -180 within -180 to 185 degrees.
                return (Parameter<int>)Parameters[ParameterKeys.MinPanRangeKey];
            }
        }
        #endregion
        #endregion
        #region public int MaxPanRange --- Array ==>Object <int type parameter>
        #region <CodeSummary>Property of Max pan range parameter </CodeSummary>
        /// <returns>Returns <int> value of the MaxPanRange parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> MaxPanRange
        {
            get
            {
                // Defaults to 185 within -180 to 185 degrees.
                return (Parameter<int>)Parameters[ParameterKeys.MaxPanRangeKey];
            }
        }


        #endregion
        #endregion

        #region public int PanFullRangeSteps --- Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Pan Full range steps parameter variable</CodeSummary>
        /// <returns>Returns <int> value of PanFullRangeSteps parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> PanFullRangeSteps
        {
            get
            {
                // Step count over the full pan range; it must stay within 500 to 100000 and
                // defaults to 4001.
                return (Parameter<int>)Parameters[ParameterKeys.PanFullRangeStepsKey];
            }
        }
        #endregion
        #endregion

        #region public int MinPanSpeed --- Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Min Pan Speed Parameter</CodeSummary>
        /// <returns>Returns <int> value of the MinPanSpeed parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> MinPanSpeed
        {
            get
            {
                // Within 0 to 150 degrees per second, default 0.
                return (Parameter<int>)Parameters[ParameterKeys.MinPanSpeedKey];
            }
        }
        #endregion
        #endregion
        #region public int MaxPanSpeed --- Array ==> Object <int type parameter>
        #region <CodeSummary>Property of PAn Max speed parameter</CodeSummary>
        /// <returns>Returns <int> value of the Max Pan speed parameter </returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> MaxPanSpeed
        {
            get
            {
                // Within 0 to 150 degrees per second, default 150.
                return (Parameter<int>)Parameters[ParameterKeys.MaxPanSpeedKey];
            }
        }
        #endregion
        #endregion
        #region public int CurrentPanSpeed --- Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Current pan speed parameter </CodeSummary>
        /// <returns>Returns <int> value of the Current Pan speed</returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> CurrentPanSpeed
        {
            get
            {
                // Within 0 to 150 degrees per second, default 0.
                return (Parameter<int>)Parameters[ParameterKeys.CurrentPanSpeedKey];
            }
        }
        #endregion
        #endregion

        #region public bool EnableZoom ---Array  ==> Object<bool type parameter>
        #region <CodeSummary>Property of Enable zoom parameter</CodeSummary>
        /// <returns>Returns <bool> value of the Enable Zoom parameter</returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<bool> EnableZoom
        {
            get
            {
                return (Parameter<bool>)Parameters[ParameterKeys.EnableZoomKey];
            }
        }
        #endregion
        #endregion
        #region public int MinZoomRange ---Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Min zoom parameter variable</CodeSummary>
        /// <returns>Returns <int> value of the MinZoomRange parameter</returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> MinZoomRange
        {
            get
            {
                // Within 0 to 9, default 0.
                return (Parameter<int>)Parameters[ParameterKeys.MinZoomRangeKey];
            }
        }
        #endregion
        #endregion
        #region public int MaxZoomRange ---Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Max Zoom Range parameter</CodeSummary>
        /// <returns>Returns <int> value of the MaxZoomRange parameter</returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 

        public Parameter<int> MaxZoomRange
        {
            get
            {
                // Within 0 to 9, default 9.
                return (Parameter<int>)Parameters[ParameterKeys.MaxZoomRangeKey];
            }
        }



        #endregion
        #endregion

        #region public int ZoomFullRangeSteps ---Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Zoom full range Steps Parameter</CodeSummary>
        /// <returns>Returns <int> values of the MinZoomFullRangeSteps parameter</returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> ZoomFullRangeSteps
        {
            get
            {
                // Step count over the full zoom range; it must stay within 1000 to 100000 and
                // defaults to 3333.
                return (Parameter<int>)Parameters[ParameterKeys.ZoomFullRangeStepsKey];
            }
        }
        #endregion
        #endregion

        #region public int MinZoomSpeed ---Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Min Zoon speed parameter</CodeSummary>
        /// <returns>Returns <int> value of MinZoomSpeed parameter</returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 

        public Parameter<int> MinZoomSpeed
        {
            get
            {
                // Within 0 to 150 degrees per second, default 0.
                return (Parameter<int>)Parameters[ParameterKeys.MinZoomSpeedKey];
            }
        }
        #endregion
        #endregion

        #region public int MaxZoomSpeed ---Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Max Zoom Speed parameter</CodeSummary>
        /// <returns>Returns <int> values of max Zoom speed</returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> MaxZoomSpeed
        {
            get
            {
                // Within 0 to 150 degrees per second, default 150.
                return (Parameter<int>)Parameters[ParameterKeys.MaxZoomSpeedKey];
            }
        }
        #endregion
        #endregion

        #region public int CurrentZoomSpeed ---Array ==> Object <int type parameter>
        #region <CodeSummary>Property of Current Zoom Speed parameter</CodeSummary>
        /// <returns>Returns <int> value of Current Zoom speed parameter</returns>
        /// <exception cref="KeyNotFoundException">Key cannot be find</exception> 
        /// <exception cref="InvalidCastException"> if values are wrong </exception> 
        public Parameter<int> CurrentZoomSpeed
        {
            get
            {
                // Within 0 to 150 degrees per second, default 0.
                return (Parameter<int>)Parameters[ParameterKeys.CurrentZoomSpeedKey];
            }
        }

        #endregion
        #endregion
        /// <summary>
        /// The factor scales the tilt and pan range bounds. Only the default setup assigns it.
        /// </summary>
        public double RangeMultiplyFactor { get; private set; }
        /// <CodeSummary>To create a new clone instance of the model object</CodeSummary>
        /// <returns>Returns <object>clone </object></returns>
        public override object Clone()

        {
            // The clone gets its own Parameter objects from InitializeParameterDictionary. Later
            // edits to the clone's parameters do not alter this instance's dictionary entries.
            return new MotorControlViewModelData(this);
        }
        /// <CodeSummary>Await Util for validate Parameter values of the Motor Control Client Side with the received notification from Server Side</CodeSummary>
        /// <param name="other">Feature View model obj</param>
        /// <param name="compareEnable">Enable check parameter to check whether value is enabled or not</param>
        /// <param name="compareConfiguration">To compare the configuration</param>
        /// <returns>Returns <bool>true ,false based on the comparison; false if other is not a Motor Control view model</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any view model of another type compares as unequal rather than throwing, so callers
            // can pass any FeatureViewModel.
            var model = other as MotorControlViewModelData;
            if (model == null)
            {
                return false;
            }
            // The flags decide whether the enable switches and the configuration values take part
            // in the comparison with what the device reported.
            return EqualsWithParams(model, compareEnable, compareConfiguration);
        }
        #region public override void Copy(FeatureViewModel model) => Copy
        /// <CodeSummary>Copies Configuration from a Feature View Model to another Feature View Model as passed in the input</CodeSummary>
        /// <param name="model">FeatureViewmodel virtual protected reference, abstract class</param>
        /// <exception cref="ArgumentException">Model is not a Motor Control view model</exception>
        public override void Copy(FeatureViewModel model)
        {
            // The type is checked before anything is copied, so a wrong model type throws
            // ArgumentException and leaves this instance unchanged.
            var maltModel = model as MotorControlViewModelData;
            if (maltModel == null)
            {
                throw new ArgumentException(FeatureGenerics.ViewModel.ExceptionMessages.InValidModelType);
            }
            // The base copy runs first so the values are in place before listeners are notified.
            base.Copy(model);
            // Listeners are told only after the whole copy is done, so they never see a
            // half-copied model.
            InvokeViewModelChanged(false);
        }
        #endregion

        #region <CodeSummary>Initialize Parameter Dictinary </CodeSummary>
        /// <summary>
        /// The method is sealed because the constructors call it; a derived type cannot replace the
        /// dictionary the typed properties cast into.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Each entry is keyed by the same string passed as the parameter's name, and each
            // entry's type must match the cast in its property. A bool entry read as
            // Parameter<int>, or the reverse, throws InvalidCastException. The full-range step
            // entries carry no unit, while ranges are in degrees and speeds in degrees per second.
            Dictionary<string, Parameter> currentParameters = new Dictionary<string, Parameter>
            {
                {
                    ParameterKeys.EnableTiltKey,
                    new Parameter<bool>(ParameterKeys.EnableTiltKey, "")
                },
                {
                    ParameterKeys.MinTiltRangeKey,
                    new Parameter<int>(ParameterKeys.MinTiltRangeKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees,
                    }
                },
                {
                    ParameterKeys.MaxTiltRangeKey,
                    new Parameter<int>(ParameterKeys.MaxTiltRangeKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees
                    }
                },
                {
                    ParameterKeys.TiltFullRangeStepsKey,
                    new Parameter<int>(ParameterKeys.TiltFullRangeStepsKey, "")
                },
                {
                    ParameterKeys.MinTiltSpeedKey,
                    new Parameter<int>(ParameterKeys.MinTiltSpeedKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees_sec
                    }
                },
                {
                    ParameterKeys.MaxTiltSpeedKey,
                    new Parameter<int>(ParameterKeys.MaxTiltSpeedKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees_sec
                    }
                },
                {
                    ParameterKeys.CurrentTiltSpeedKey,
                    new Parameter<int>(ParameterKeys.CurrentTiltSpeedKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees_sec
                    }
                },
                {
                    ParameterKeys.EnablePanKey,
                    new Parameter<bool>(ParameterKeys.EnablePanKey, "")
                },
                {
                    ParameterKeys.MinPanRangeKey,
                    new Parameter<int>(ParameterKeys.MinPanRangeKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees
                    }
                },
                {
                    ParameterKeys.MaxPanRangeKey,
                    new Parameter<int>(ParameterKeys.MaxPanRangeKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees,
                    }
                },
                {
                    ParameterKeys.PanFullRangeStepsKey,
                    new Parameter<int>(ParameterKeys.PanFullRangeStepsKey, "")
                },
                {
                    ParameterKeys.MinPanSpeedKey,
                    new Parameter<int>(ParameterKeys.MinPanSpeedKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees_sec,

                    }
                },
                {
                    ParameterKeys.MaxPanSpeedKey,
                    new Parameter<int>(ParameterKeys.MaxPanSpeedKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees_sec,
                    }
                },
                {
                    ParameterKeys.CurrentPanSpeedKey,
                    new Parameter<int>(ParameterKeys.CurrentPanSpeedKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees_sec,
                    }
                },
                {
                    ParameterKeys.EnableZoomKey,
                    new Parameter<bool>(ParameterKeys.EnableZoomKey, "")
                },
                {
                    ParameterKeys.MinZoomRangeKey,
                    new Parameter<int>(ParameterKeys.MinZoomRangeKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees,
                    }
                },
                {
                    ParameterKeys.MaxZoomRangeKey,
                    new Parameter<int>(ParameterKeys.MaxZoomRangeKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees,
                    }
                },
                {
                    ParameterKeys.ZoomFullRangeStepsKey,
                    new Parameter<int>(ParameterKeys.ZoomFullRangeStepsKey, "")
                },
                {
                    ParameterKeys.MinZoomSpeedKey,
                    new Parameter<int>(ParameterKeys.MinZoomSpeedKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees_sec,
                    }
                },
                {
                    ParameterKeys.MaxZoomSpeedKey,
                    new Parameter<int>(ParameterKeys.MaxZoomSpeedKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees_sec,
                    }
                },
                {
                    ParameterKeys.CurrentZoomSpeedKey,
                    new Parameter<int>(ParameterKeys.CurrentZoomSpeedKey, "")
                    {
                        Unit = FeatureGenericStrings.ViewModel_Degrees_sec,
                    }
                },
            };

            // The whole dictionary is swapped in at once, replacing any earlier set of parameters
            // rather than merging into it.
            Parameters = currentParameters;
        }
        #endregion

        #region <CodeSummary>MotorControlAttribute default settings </CodeSummary>
        /// <exception cref="KeyNotFoundException">Thrown when a parameter key is not found</exception>
        private void SetDefaultViewModelForMotorControlAttribute()
        {
            ((Parameter<bool>)Parameters[ParameterKeys.EnableTiltKey]).Value = false;
            // The factor must be set before the range bounds below, because every tilt and pan
            // bound is derived from it. With 1.0 the upper bound is Ceiling(360 * 1.0 / 2 + 5) =
            // 185 and the lower bound is Floor(-360 * 1.0 / 2) = -180. The upper bound therefore
            // sits 5 degrees past half a turn while the lower bound does not. Changing the factor
            // rescales both bounds and both default values together.
            RangeMultiplyFactor = 1.0;
            ((Parameter<int>)Parameters[ParameterKeys.MinTiltRangeKey]).Max = (int)Math.Ceiling(((360 * RangeMultiplyFactor) / 2) + 5);
            ((Parameter<int>)Parameters[ParameterKeys.MinTiltRangeKey]).Min = (int)Math.Floor((-360 * RangeMultiplyFactor) / 2);
            ((Parameter<int>)Parameters[ParameterKeys.MinTiltRangeKey]).Value = (int)Math.Floor((-360 * RangeMultiplyFactor) / 2);
            ((Parameter<int>)Parameters[ParameterKeys.MaxTiltRangeKey]).Max = (int)Math.Ceiling(((360 * RangeMultiplyFactor) / 2) + 5);
            ((Parameter<int>)Parameters[ParameterKeys.MaxTiltRangeKey]).Min = (int)Math.Floor((-360 * RangeMultiplyFactor) / 2);
            ((Parameter<int>)Parameters[ParameterKeys.MaxTiltRangeKey]).Value = (int)Math.Ceiling(((360 * RangeMultiplyFactor) / 2) + 5);
            ((Parameter<int>)Parameters[ParameterKeys.TiltFullRangeStepsKey]).Max = 100000;
            ((Parameter<int>)Parameters[ParameterKeys.TiltFullRangeStepsKey]).Min = 500;
            ((Parameter<int>)Parameters[ParameterKeys.TiltFullRangeStepsKey]).Value = 4001;
            ((Parameter<int>)Parameters[ParameterKeys.MinTiltSpeedKey]).Max = 160;
            ((Parameter<int>)Parameters[ParameterKeys.MinTiltSpeedKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MinTiltSpeedKey]).Value = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MaxTiltSpeedKey]).Max = 160;
            ((Parameter<int>)Parameters[ParameterKeys.MaxTiltSpeedKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MaxTiltSpeedKey]).Value = 160;
            ((Parameter<int>)Parameters[ParameterKeys.CurrentTiltSpeedKey]).Max = 160;
            ((Parameter<int>)Parameters[ParameterKeys.CurrentTiltSpeedKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.CurrentTiltSpeedKey]).Value = 0;
            ((Parameter<bool>)Parameters[ParameterKeys.EnablePanKey]).Value = false;
            ((Parameter<int>)Parameters[ParameterKeys.MinPanRangeKey]).Max = (int)Math.Ceiling(((360 * RangeMultiplyFactor) / 2) + 5);
            ((Parameter<int>)Parameters[ParameterKeys.MinPanRangeKey]).Min = (int)Math.Floor((-360 * RangeMultiplyFactor) / 2);
            ((Parameter<int>)Parameters[ParameterKeys.MinPanRangeKey]).Value = (int)Math.Floor((-360 * RangeMultiplyFactor) / 2);
            ((Parameter<int>)Parameters[ParameterKeys.MaxPanRangeKey]).Max = (int)Math.Ceiling(((360 * RangeMultiplyFactor) / 2) + 5);
            ((Parameter<int>)Parameters[ParameterKeys.MaxPanRangeKey]).Min = (int)Math.Floor((-360 * RangeMultiplyFactor) / 2);
            ((Parameter<int>)Parameters[ParameterKeys.MaxPanRangeKey]).Value = (int)Math.Ceiling(((360 * RangeMultiplyFactor) / 2) + 5);
            ((Parameter<int>)Parameters[ParameterKeys.PanFullRangeStepsKey]).Max = 100000;
            ((Parameter<int>)Parameters[ParameterKeys.PanFullRangeStepsKey]).Min = 500;
            ((Parameter<int>)Parameters[ParameterKeys.PanFullRangeStepsKey]).Value = 4001;
            ((Parameter<int>)Parameters[ParameterKeys.MinPanSpeedKey]).Max = 150;
            ((Parameter<int>)Parameters[ParameterKeys.MinPanSpeedKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MinPanSpeedKey]).Value = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MaxPanSpeedKey]).Max = 150;
            ((Parameter<int>)Parameters[ParameterKeys.MaxPanSpeedKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MaxPanSpeedKey]).Value = 150;
            ((Parameter<int>)Parameters[ParameterKeys.CurrentPanSpeedKey]).Max = 150;
            ((Parameter<int>)Parameters[ParameterKeys.CurrentPanSpeedKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.CurrentPanSpeedKey]).Value = 0;
            ((Parameter<bool>)Parameters[ParameterKeys.EnableZoomKey]).Value = false;
            ((Parameter<int>)Parameters[ParameterKeys.MinZoomRangeKey]).Max = 9;
            ((Parameter<int>)Parameters[ParameterKeys.MinZoomRangeKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MinZoomRangeKey]).Value = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MaxZoomRangeKey]).Max = 9;
            ((Parameter<int>)Parameters[ParameterKeys.MaxZoomRangeKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MaxZoomRangeKey]).Value = 9;
            ((Parameter<int>)Parameters[ParameterKeys.ZoomFullRangeStepsKey]).Max = 100000;
            ((Parameter<int>)Parameters[ParameterKeys.ZoomFullRangeStepsKey]).Min = 1000;
            ((Parameter<int>)Parameters[ParameterKeys.ZoomFullRangeStepsKey]).Value = 3333;
            ((Parameter<int>)Parameters[ParameterKeys.MinZoomSpeedKey]).Max = 150;
            ((Parameter<int>)Parameters[ParameterKeys.MinZoomSpeedKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MinZoomSpeedKey]).Value = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MaxZoomSpeedKey]).Max = 150;
            ((Parameter<int>)Parameters[ParameterKeys.MaxZoomSpeedKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.MaxZoomSpeedKey]).Value = 150;
            ((Parameter<int>)Parameters[ParameterKeys.CurrentZoomSpeedKey]).Max = 150;
            ((Parameter<int>)Parameters[ParameterKeys.CurrentZoomSpeedKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterKeys.CurrentZoomSpeedKey]).Value = 0;
        }
        #endregion

        #region private static class ParameterKeys => Tags Class
        /// <summary>
        /// These strings are the only dictionary keys used. A key renamed here changes the lookup
        /// for its property, the defaults and the dictionary entry all at once, so they stay
        /// consistent.
        /// </summary>
        private static class ParameterKeys
        {
            public static string EnableTiltKey { get { return "EnableTilt"; } }
            public static string MinTiltRangeKey { get { return "MinTiltRange"; } }
            public static string MaxTiltRangeKey { get { return "MaxTiltRange"; } }
            public static string TiltFullRangeStepsKey { get { return "TiltFullRangeSteps"; } }
            public static string MinTiltSpeedKey { get { return "MinTiltSpeed"; } }
            public static string MaxTiltSpeedKey { get { return "MaxTiltSpeed"; } }
            public static string CurrentTiltSpeedKey { get { return "CurrentTiltSpeed"; } }
            public static string EnablePanKey { get { return "EnablePan"; } }
            public static string MinPanRangeKey { get { return "MinPanRange"; } }
            public static string MaxPanRangeKey { get { return "MaxPanRange"; } }
            public static string PanFullRangeStepsKey { get { return "PanFullRangeSteps"; } }
            public static string MinPanSpeedKey { get { return "MinPanSpeed"; } }
            public static string MaxPanSpeedKey { get { return "MaxPanSpeed"; } }
            public static string CurrentPanSpeedKey { get { return "CurrentPanSpeed"; } }
            public static string EnableZoomKey { get { return "EnableZoom"; } }
            public static string MinZoomRangeKey { get { return "MinZoomRange"; } }
            public static string MaxZoomRangeKey { get { return "MaxZoomRange"; } }
            public static string ZoomFullRangeStepsKey { get { return "ZoomFullRangeSteps"; } }
            public static string MinZoomSpeedKey { get { return "MinZoomSpeed"; } }
            public static string MaxZoomSpeedKey { get { return "MaxZoomSpeed"; } }
            public static string CurrentZoomSpeedKey { get { return "CurrentZoomSpeed"; } }
        }
        #endregion
    }
}
