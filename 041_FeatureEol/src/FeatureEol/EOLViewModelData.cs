namespace FeatureEol
{
    using System;
    using System.Collections.Generic;
    using FeatureGenerics;
    using FeatureGenerics.ViewModel;

    /// <summary>
    /// ViewModel class that handles EOL
    /// </summary>
    public class EOLViewModelData : FeatureViewModel
    {
        /// <summary>
        /// MAX_EOL_VALUE has to be 255*STEPSIZE_EOL_VALUE
        /// </summary>
        private const int MAX_EOL_VALUE = 127500;

        /// <summary>
        /// Step size of the EOL value
        /// </summary>
        private const int STEPSIZE_EOL_VALUE = 500;

        /// <summary>
        /// Initializes a new instance of the EOLViewModelData class.
        /// </summary>
        /// <param name="featureId">Guid of this feature.</param>
        /// <param name="readableName">Readable name of this feature.</param>
        /// <param name="featureVersion">Version of the feature. This can be used to limit the availability of the
        /// feature to a range of device or firmware versions</param>
        /// <param name="featureIdExtension">Extension of the current featureId.
        /// This will be used by the GUI to navigate to the right view.</param>
        public EOLViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Must run before the casts below, because they read the EOL parameter from the
            // dictionary this call creates.
            this.InitializeParameterDictionary();

            // Set correct values for parameters that are incorrectly initialized in the standard dictionary
            ((Parameter<int>)this.Parameters[EolParameterNames.ParameterName]).Max = MAX_EOL_VALUE;
            ((Parameter<int>)this.Parameters[EolParameterNames.ParameterName]).Min = 0;
            ((Parameter<int>)this.Parameters[EolParameterNames.ParameterName]).Value = IndexCodes.cb(17);
            // The delegates set here snap values to the 500 step; they have to stay in line with
            // the step check in the script's SetEolValue.
            this.CorrectModelDelegate = EOLModelValidator.CoerceToStep;
            this.ValidateModelDelegate = EOLModelValidator.ValidateStep;
            // A new view model starts disabled until device data is copied in.
            this._enabled = false;
        }

        /// <summary>
        /// Initializes a new instance of the EOLViewModelData class.
        /// </summary>
        /// <param name="model">ViewModel copy object.</param>
        private EOLViewModelData(EOLViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // Here the dictionary is rebuilt before base.Copy, so Max and Min are not set as they
            // are in the public constructor; the copy keeps whatever base.Copy brings across.
            this.ValidateModelDelegate = EOLModelValidator.ValidateStep;
            this.CorrectModelDelegate = EOLModelValidator.CoerceToStep;
            this.InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// Gets the EOL step size value
        /// </summary>
        public int StepSize
        {
            get
            {
                // Has to match the script's MultiplyFactor, because the view model and the device
                // write must accept the same values.
                return STEPSIZE_EOL_VALUE;
            }
        }

        /// <summary>
        /// Gets EOLValue parameter
        /// </summary>
        public Parameter<int> EOLValue
        {
            get
            {
                return (Parameter<int>)this.Parameters[EolParameterNames.ParameterName];
            }
        }

        /// <summary>
        /// Clone this view model
        /// </summary>
        /// <returns>A copy of this instance</returns>
        public override object Clone()
        {
            return new EOLViewModelData(this);
        }

        /// <summary>
        /// Overrides the EqualsViewModelFromDevice
        /// </summary>
        /// <param name="other">view model to compare to</param>
        /// <param name="compareEnable">to compare on the enable property</param>
        /// <param name="compareConfiguration">to compare on the configuration parameters</param>
        /// <returns>returns true if they are identical, false when not identical</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            EOLViewModelData viewmodel = other as EOLViewModelData;
            if (viewmodel == null)
            {
                return false;
            }

            // The type check above makes sure a view model of another feature never compares
            // equal, even when its parameter sets look alike.
            return this.EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Copies the feature view model object with all of its properties
        /// </summary>
        /// <param name="model">A <see cref="FeatureViewModel"/> instance holding all property information of the feature to be copied</param>
        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            // The change notification goes out only after the whole copy is finished, so listeners
            // never see a half-copied state.
            this.InvokeViewModelChanged(false);
        }

        public override bool ExtendedEquals(FeatureViewModel other)
        {
            var eol = other as EOLViewModelData;
            if (eol == null)
            {
                return false;
            }

            // StepSize is a constant, so any two EOL view models always pass this extended check;
            // differences show up only through EqualsWithParams.
            return this.StepSize == eol.StepSize;
        }

        /// <summary>
        /// Fill a dictionary with all the parameters of a feature.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Sealed because both constructors call it; an override in a subclass would otherwise
            // run before that subclass had been constructed.
            var parameters = new Dictionary<string, Parameter>
                                 {
                                     {
                                         EolParameterNames.ParameterName,
                                         new Parameter<int>(EolParameterNames.ParameterName, Strings.ParameterDescription)
                                                 {
                                                     Unit = FeatureGenericStrings.ViewModel_Hours
                                                 }
                                     }
                                 };

            // Replaces the whole dictionary, so any parameter settings made earlier are lost;
            // callers set Min, Max and Value afterwards.
            this.Parameters = parameters;
        }

        /// <summary>
        /// The names of the parameters in the EOL feature.
        /// </summary>
        private static class EolParameterNames
        {
            /// <summary>
            /// Name of the ViewModel EOL value parameter
            /// </summary>
            public static string ParameterName { get { return EncodedStringTable.GetString(6014); } }
        }
    }
}
