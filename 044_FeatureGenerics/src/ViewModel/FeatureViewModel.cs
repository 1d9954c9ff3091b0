using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using FeatureGenerics.Validator;

namespace FeatureGenerics.ViewModel
{
    public abstract partial class FeatureViewModel : INotifyPropertyChanged, IEquatable<FeatureViewModel>, ICloneable
    {
        #region Fields

        protected bool _enabled;
        private readonly ViewModelValidator _validator;

        private bool _compareConfiguration;
        private bool _compareEnable;
        #endregion

        #region Constructor

        protected FeatureViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
        {
            FeatureId = featureId;
            ReadableName = readableName;
            FeatureVersion = featureVersion;
            FeatureIdExtension = featureIdExtension;
            // A feature can be switched on and off unless its view model says otherwise.
            HasEnabled = true;
            _validator = new ViewModelValidator();
        }

        protected FeatureViewModel(string featureId, string readableName, ViewModelValidator.ValidateModel validateModel,
            ViewModelValidator.CorrectModel correctModel, int featureVersion = 1, int? featureIdExtension = null)
            : this(featureId, readableName, featureVersion, featureIdExtension)
        {
            ValidateModelDelegate = validateModel;
            CorrectModelDelegate = correctModel;
        }

        #endregion

        #region Events

        public event EventHandler FeatureEnabledChanged;
        public event EventHandler ViewModelReplaced;
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Properties

        /// <summary>
        ///     Used to enable or disable a feature. Triggers a
        ///     FeatureEnableChange event when value is changed.
        /// </summary>
        public virtual bool FeatureEnabled
        {
            get { return _enabled; }

            set
            {
                //This section prevents a Property Changed Event if nothing has changed
                if (!(HasEnabled && value != _enabled))
                    return;
                _enabled = value;

                InvokeFeatureEnabledChanged();
            }
        }

        public bool FireEvents { get; private set; }

        public string ReadableName { get; }

        public string FeatureId { get; private set; }

        public int FeatureVersion { get; private set; }

        public int? FeatureIdExtension { get; }

        public bool HasEnabled { get; set; }

        public virtual bool IsValid => Parameters.All(p => p.Value.IsValid);
        #endregion
        #region Sub Classes

        /// <summary>
        /// Empty until the view model fills it; a feature with only its enabled flag keeps it so.
        /// </summary>
        public Dictionary<string, Parameter> Parameters { get; set; } = new Dictionary<string, Parameter>();

        #endregion
        #region Abstransct methods

        public abstract object Clone();

        public abstract bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration);

        public abstract void InitializeParameterDictionary();

        #endregion

        /// <summary>
        ///     Gets or sets the validate model delegate. You need to provide
        ///     a method to validate the model and the correct model.
        ///     Call the Validate method when you need the model to be checked
        ///     for errors. You can also use the ValidateAndCorrect Method to check
        ///     for errors first and if there is an error it is corrected. This
        ///     method will allways correct the model regardless of the validate or
        ///     correct model delegates.
        /// </summary>
        /// <value>
        ///     The validate model delegate.
        /// </value>
        protected ViewModelValidator.ValidateModel ValidateModelDelegate
        {
            set { _validator.ValidateModelDelegate = value; }
        }

        /// <summary>
        ///     Gets or sets the Correct model delegate. You need to provide
        ///     a method to validate the model and the correct model.
        ///     Call the Validate method when you need the model to be checked
        ///     for errors. You cann also use the ValidateAndCorrect Method to check
        ///     for errors first and if there is an error it is corrected. This
        ///     method will allways correct the model regardless of the validate or
        ///     correct model delegates.
        /// </summary>
        /// <value>
        ///     The validate model delegate.
        /// </value>
        protected ViewModelValidator.CorrectModel CorrectModelDelegate
        {
            set { _validator.CorrectModelDelegate = value; }
        }

        protected ViewModelValidator Validator => _validator;

        /// <summary>
        ///     Determines whether the specified <see cref="System.Object" />, is equal to this instance.
        /// </summary>
        /// <param name="other">The other feature.</param>
        /// <param name="compareEnable">Compares the enable parameter if true</param>
        /// <param name="compareConfiguration">Compares the configuration if true</param>
        public bool EqualsWithParams(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Equals reads these fields, so they are set just for this call and reset afterwards.
            // The reset means a plain Equals compares neither the switch nor the parameters. The
            // fields live on the instance, so concurrent calls on the same instance would
            // overwrite each other's flags.
            _compareEnable = compareEnable;
            _compareConfiguration = compareConfiguration;
            var result = Equals(other);
            _compareEnable = false;
            _compareConfiguration = false;
            return result;
        }


        /// <summary>
        /// Determines whether the specified <see cref="FeatureViewModel" />, is equal to this instance
        /// using the parameters set in <see cref="EqualsWithParams" />
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="FeatureViewModel" />, is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(FeatureViewModel other)
        {
            // Only this instance's compare flags apply; the flags on other are ignored. With both
            // flags false, the result depends only on the parameter count and ExtendedEquals.
            if (other == null)
            {
                return false;
            }

            // The counts are checked even when the configuration is not compared, so two features
            // with different parameter counts are never equal.
            if (other.Parameters.Count != Parameters.Count)
            {
                return false;
            }

            var equal = true;

            if (_compareEnable)
            {
                // Comparing the switch also covers HasEnabled and FeatureVersion, not just the
                // on/off value.
                equal &= HasEnabled == other.HasEnabled;
                equal &= FeatureVersion == other.FeatureVersion;
                equal &= _enabled == other._enabled;
            } 

            if (_compareConfiguration)
            {
                //Compares all the parameters in the current model with the other parameters

                foreach (var item in Parameters)
                {
                    string key;
                    Parameter parameterToEquals;

                    // Together with the equal count check, a missing key means the key sets
                    // differ.
                    if (!other.Parameters.ContainsKey(key = item.Key))
                        return false;

                    // The comparison keeps going after the first mismatch and only returns once
                    // the loop ends. Only a missing key returns early.
                    equal &= (parameterToEquals = other.Parameters[key]).Equals(item.Value);
                }
            }

            if (equal)
            {
                // Subclasses add their own checks here. ExtendedEquals runs only if every enabled
                // check passed.
                return ExtendedEquals(other);
            }
            return false;
        }

        public virtual List<SerializedFeatureItemData> Serialize()
        {
            // Without a name, the export is a single placeholder item instead of an empty list.
            if(string.IsNullOrEmpty(this.ReadableName))
                return new List<SerializedFeatureItemData>
                {
                    new SerializedFeatureItemData(Strings.FeatureDataIsEmty, "", "", null)
                };
            var serializedData = new List<SerializedFeatureItemData>();
            // When an extension is present, the name is used as a format string and the extension
            // is inserted at index 0. For example, a name of "Zone {0}" with an extension of 3
            // gives "Zone 3".
            var serializeNodeName = FeatureIdExtension == null ? ReadableName : string.Format(ReadableName, FeatureIdExtension.Value);

            var item = new SerializedFeatureItemData(serializeNodeName,"","", null);

            // The enabled entry comes first, followed by one child for each parameter, in
            // dictionary order.
            if (HasEnabled)
            {
                item.ItemValues.Add(new SerializedFeatureItemData(Strings.ReadableNameEnabled, FeatureEnabled.ToString(),"",null));
            }

            foreach (var param in Parameters)
            {
                item.ItemValues.Add(param.Value.Serialize());
            }
            serializedData.Add(item);
            return serializedData;
        }
        #region Abstract Methods
        #endregion

        #region Event methods

        public void SuspendEvents()
        {
            FireEvents = false;
        }

        public void ResumeEvents()
        {
            FireEvents = true;
        }

        /// <summary>
        /// The form FeaturesHandler calls; the number it passes is not carried by the event.
        /// </summary>
        public void InvokeViewModelChanged(bool forceFireEvent, int unused)
        {
            InvokeViewModelChanged(forceFireEvent);
        }

        public void InvokeViewModelChanged(bool forceFireEvent = false)
        {
            // With no subscribers, nothing happens, even when forceFireEvent is true.
            if (ViewModelReplaced == null)
                return;
            // forceFireEvent raises the event even while events are suspended.
            if (FireEvents || forceFireEvent)
            {
                ViewModelReplaced.Invoke(this, new EventArgs());
            }
        }

        public virtual void Copy(FeatureViewModel model)
        {
            HasEnabled = model.HasEnabled;
            // This writes the field directly, so FeatureEnabledChanged does not fire and the
            // HasEnabled guard is bypassed.
            _enabled = model.FeatureEnabled;
            FireEvents = model.FireEvents;
            FeatureVersion = model.FeatureVersion;


            // The target dictionary must already contain every key from the source. A missing key
            // throws KeyNotFoundException. Each existing Parameter instance is updated in place
            // rather than replaced, so subscriptions to its ParameterChanged event stay attached.
            foreach (var item in model.Parameters)
            {
                string key;
                Parameter parameter;
                Parameters[key = item.Key].Copy(parameter = item.Value);
            }
        }

        public void Validate()
        {
            _validator.Validate(this);
        }

        public void ValidateAndCorrect()
        {
            _validator.ValidateAndCorrect(this);
        }

        public bool ParametersAreEqualExcept(List<string> parameterNamesToSkip, FeatureViewModel other)
        {
            if (Parameters.Count != other.Parameters.Count)
                return false;

            var isEqual = true;
            foreach (var item in Parameters)
            {
                // A skipped key is not checked on the other side either. The count check still
                // applies, so both features must have the same number of parameters.
                if (parameterNamesToSkip.Contains(item.Key))
                    continue;

                if (!other.Parameters.ContainsKey(item.Key))
                    return false;

                var parameterValue = item.Value;
                var otherParameter = other.Parameters[item.Key];

                isEqual &= parameterValue.Equals(otherParameter);
            }

            return isEqual;
        }

        public virtual bool ExtendedEquals(FeatureViewModel other)
        {
            return true;
        }

        public virtual void SubscribeEvents()
        {
            // Each parameter change triggers validation and a PropertyChanged notification.
            // Subscribing twice attaches the handler twice, so every change is then handled twice.
            foreach (var param in Parameters.Values)
            {
                param.ParameterChanged += ParameterChanged;
            }
            
        }

        /// <summary>
        /// This detaches the handler from whatever parameters are in the dictionary now. If the
        /// dictionary has been replaced since SubscribeEvents, the earlier parameters keep their
        /// handler.
        /// </summary>
        public virtual void UnsubscribeEvents()
        {
            foreach (var param in Parameters.Values)
            {
                param.ParameterChanged -= ParameterChanged;
            }
        }

        protected void InvokeFeatureEnabledChanged()
        {
            if (FeatureEnabledChanged == null)
                return;

            FeatureEnabledChanged.Invoke(this, new EventArgs());
        }

        protected void InvokePropertyChanged(string paramName)
        {
            if (PropertyChanged == null)
                return;

            PropertyChanged.Invoke(this, new PropertyChangedEventArgs(paramName));
        }

        /// <summary>
        ///     Called when a parameter has been changed at an UI control.
        ///     Validates the feature at change.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="EventArgs" /> instance containing the event data.</param>
        protected virtual void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            //The parameter has been displayed in an UI control -> don't validate the parameter else its value will be overwritten with the readback
            if (eventArgs.PropertyThatChanged != ParameterChangedEventArgs.PropertyName.ByDisplay
                && eventArgs.PropertyThatChanged != ParameterChangedEventArgs.PropertyName.ByDevice)
                ValidateAndCorrect();

            // The sender must be a Parameter; any other sender throws InvalidCastException.
            var parameter = (Parameter)sender;
            InvokePropertyChanged(parameter.Name);
        }

        #endregion
    }
}
