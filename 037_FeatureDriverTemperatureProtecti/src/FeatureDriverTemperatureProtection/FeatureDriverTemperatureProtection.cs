using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using System;
using Utility;

namespace FeatureDriverTemperatureProtection
{
    public sealed class DriverTemperatureProtectionViewModel : DriverTemperatureProtectionViewModelData
    {
        /// <summary>
        /// Constructor for DriverTemperatureProtectionViewModel
        /// </summary>
        /// <param name="featureId">A string indicating the featureID</param>
        /// <param name="readableName">A string indicating the name</param>
        /// <param name="featureVersion">An int indicating the featureVersion</param>
        /// <param name="featureIdExtension">An optional int indicating the featureIdExtension</param>
        public DriverTemperatureProtectionViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscribes only after the base constructor has initialized parameters and defaults,
            // so setting the defaults raises no change events here.
            SubscribeEvents();
        }

        /// <summary>
        /// Copies the model to this instance
        /// </summary>
        /// <param name="model"></param>
        public override void Copy(FeatureViewModel model)
        {
            // Events are detached while the base copy overwrites every parameter, so one copy does
            // not fire a handler per field; a single change notification follows instead.
            UnsubscribeEvents();
            base.Copy(model);
            // Raised before events are re-attached, so subscribers see exactly one change for the
            // whole copy.
            InvokeViewModelChanged(false);
            SubscribeEvents();
        }
    }

    /// <summary>
    /// Model that holds the data for a Driver Temperature Protection viewmodel
    /// </summary>
    public class DriverTemperatureProtectionViewModelData : FeatureViewModel
    {
        /// <summary>
        /// A shutdown value of 255 means shutdown is turned off; ShutDownParameter reports it
        /// whenever shutdown is absent, and the device comparison treats it specially.
        /// </summary>
        private const byte SHUTDOWN_DISABLED_VALUE = 255;

        /// <summary>
        /// Constructor for DriverTemperatureProtectionViewModelData
        /// </summary>
        /// <param name="featureId">A string indicating the featureID</param>
        /// <param name="readableName">A string indicating the name</param>
        /// <param name="featureVersion">An int indicating the featureVersion</param>
        /// <param name="featureIdExtension">An optional int indicating the featureIdExtension</param>
        public DriverTemperatureProtectionViewModelData(string featureId, string readableName, int featureVersion = 1,
            int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary has to exist before CorrectModel, which casts and writes every entry
            // by key.
            InitializeParameterDictionary();
            CorrectModel();
            ValidateModelDelegate = TemperatureProtectionValidator.ValidateViewModel;
            CorrectModelDelegate = TemperatureProtectionValidator.ValidateAllParameters;
        }

        /// <summary>
        /// Copy constructor used by Clone. HasShutdown and ShutDownMaxValue live outside the
        /// parameter dictionary, so they are copied by hand before the parameters are copied.
        /// </summary>
        private DriverTemperatureProtectionViewModelData(DriverTemperatureProtectionViewModelData model) : base(
            model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ValidateModelDelegate = TemperatureProtectionValidator.ValidateViewModel;
            CorrectModelDelegate = TemperatureProtectionValidator.ValidateAllParameters;
            InitializeParameterDictionary();
            HasShutdown = model.HasShutdown;
            ShutDownMaxValue = model.ShutDownMaxValue;
            // Calls the base copy directly rather than the virtual Copy, so cloning raises no
            // change event.
            base.Copy(model);
        }

        /// <summary>
        /// ShutDownDisabledValue
        /// </summary>
        public byte ShutDownDisabledValue => SHUTDOWN_DISABLED_VALUE;

        /// <summary>
        /// The max value for the ShutDown
        /// </summary>
        public byte ShutDownMaxValue { get; set; }

        /// <summary>
        /// Criteria (C1) temperature level at which the driver begin to dim
        /// </summary>
        public Parameter<byte> StartDim => (Parameter<byte>)Parameters[FeatureSet.DriverTemperatureProtection.StartDim];

        /// <summary>
        /// Criteria (C2) temperature level at which driver must go to sleep mode
        /// </summary>
        public Parameter<byte> StopDim => (Parameter<byte>)Parameters[FeatureSet.DriverTemperatureProtection.StopDim];

        /// <summary>
        /// Criteria (C3) Temperature level at which the driver is ultimately shut down again if it has been reactivated manually after the stop_dim trigger
        /// </summary>
        public ShutDownParameter ShutDown => (ShutDownParameter)Parameters[FeatureSet.DriverTemperatureProtection.ShutDown];

        /// <summary>
        /// The output power level that should be used when the stop dim is triggered.
        /// </summary>
        public Parameter<byte> DimLevel => (Parameter<byte>)Parameters[FeatureSet.DriverTemperatureProtection.DimLevel];

        /// <summary>
        /// The distance between the maximum dim level and the minimum dim level
        /// </summary>
        public int DimDistance => (int)Math.Ceiling((Defaults.DriverTemperatureProtection.MaxDimLevel - DimLevel.Min) / 1.0f);

        /// <summary>
        /// Indicates whether the shutdown feature is present.
        /// </summary>
        public bool HasShutdown
        {
            get; set;
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            return new DriverTemperatureProtectionViewModelData(this);
        }

        /// <summary>
        /// Validates and corrects this instance.
        /// </summary>
        public void ValidateAndCorrect()
        {
            // Hides the base method with the same name; it only forwards to the base and adds no
            // checks of its own.
            base.ValidateAndCorrect();
        }

        /// <summary>
        /// Copies the model
        /// </summary>
        /// <param name="model"></param>
        public override void Copy(FeatureViewModel model)
        {
            // Any other view model type is rejected with an exception, so the null check that
            // follows always passes.
            if (!(model is DriverTemperatureProtectionViewModelData))
            {
                throw new ArgumentException(
                    FeatureGenerics.FeatureGenericStrings.Validator_ViewModelTypeIncorrect);
            }

            DriverTemperatureProtectionViewModelData viewModel = model as DriverTemperatureProtectionViewModelData;

            if (viewModel != null)
            {
                base.Copy(model);
                // These two values are not parameters, so the base copy does not bring them
                // across.
                HasShutdown = viewModel.HasShutdown;
                ShutDownMaxValue = viewModel.ShutDownMaxValue;
            }

            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Equals implementation for DriverTemperatureProtectionViewModelData
        /// </summary>
        /// <param name="other"></param>
        /// <param name="compareEnable"></param>
        /// <param name="compareConfiguration"></param>
        /// <returns>A bool indicating the result of the equals</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Comparing against a different view model type never matches, and no exception is
            // thrown.
            if (!(other is DriverTemperatureProtectionViewModelData))
            {
                return false;
            }

            var otherModel = other as DriverTemperatureProtectionViewModelData;

            var yesIonViewModelData = FeatureVersion == otherModel.FeatureVersion &&
                    HasEnabled == otherModel.HasEnabled;

            if (compareEnable)
            {
                yesIonViewModelData &= FeatureEnabled == otherModel.FeatureEnabled;
            }

            // ShutDown.Value returns 255 when shutdown is absent, so two models without shutdown
            // compare as equal here whatever value they store.
            yesIonViewModelData &= ShutDown.Value.Equals(otherModel.ShutDown.Value);

            // Stops early once the version, the enable flag or the shutdown value differs, so the
            // full parameter comparison is skipped.
            if (!yesIonViewModelData)
            {
                return yesIonViewModelData;
            }

            // When the configuration is compared and shutdown is disabled, i.e. both sides are
            // 255, the shutdown parameter is left out of the full comparison. Every other case
            // compares all parameters.
            if (!compareConfiguration || !ShutDown.Value.Equals(SHUTDOWN_DISABLED_VALUE))
            {
                yesIonViewModelData &= base.EqualsWithParams(otherModel, compareEnable, compareConfiguration);
            }
            else
            {
                // Excludes the shutdown parameter by its display-name key. The call therefore
                // depends on ParametersAreEqualExcept matching that key.
                yesIonViewModelData &= ParametersAreEqualExcept(
                    new System.Collections.Generic.List<string>() { Strings.ShutDownName }, otherModel);
            }

            return yesIonViewModelData;
        }

        /// <summary>
        /// Initializes parameter dictionary.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Keys come from FeatureSet; the typed accessors above cast each entry, so every key
            // and its type must stay in step with them.
            Parameters = new System.Collections.Generic.Dictionary<string, FeatureGenerics.ViewModel.Parameter>
                {
                    { FeatureSet.DriverTemperatureProtection.StartDim, new Parameter<byte>(
                        FeatureSet.DriverTemperatureProtection.StartDim, Strings.StartDimName) },
                    { FeatureSet.DriverTemperatureProtection.StopDim, new Parameter<byte>(
                        FeatureSet.DriverTemperatureProtection.StopDim, Strings.StopDimName) },
                    { FeatureSet.DriverTemperatureProtection.ShutDown,
                        new ShutDownParameter(FeatureSet.DriverTemperatureProtection.ShutDown,
                            Strings.ShutDownName, ShutDownDisabledValue) },
                    { FeatureSet.DriverTemperatureProtection.DimLevel, new Parameter<byte>(
                        FeatureSet.DriverTemperatureProtection.DimLevel, Strings.DimLevelName) }
                };
        }

        /// <summary>
        /// Sets the default values of the model.
        /// </summary>
        private void CorrectModel()
        {
            // Sets the backing field directly, which avoids any logic behind the property setter
            // while the model is still being built.
            _enabled = true;

            HasShutdown = Defaults.DriverTemperatureProtection.HasShutdownValue;
            // The default shutdown maximum is the maximum stop-dim temperature, not MaxShutDown.
            ShutDownMaxValue = (byte)Defaults.DriverTemperatureProtection.MaxStopDim;

            // Each parameter gets its Min and Max before its Value, so the value is set against
            // the intended bounds.
            StartDim.Min = (byte)Defaults.DriverTemperatureProtection.MinStartDim;

            StartDim.Max = (byte)Defaults.DriverTemperatureProtection.MaxStartDim;

            StartDim.Value = (byte)Defaults.DriverTemperatureProtection.StartDim;

            StopDim.Min = (byte)Defaults.DriverTemperatureProtection.MinStopDim;

            StopDim.Max = (byte)Defaults.DriverTemperatureProtection.MaxStopDim;

            StopDim.Value = (byte)Defaults.DriverTemperatureProtection.StopDim;

            ((ShutDownParameter)Parameters[FeatureSet.DriverTemperatureProtection.ShutDown]).Min =
                (byte)Defaults.DriverTemperatureProtection.MinShutDown;

            ((ShutDownParameter)Parameters[FeatureSet.DriverTemperatureProtection.ShutDown]).Max =
                (byte)Defaults.DriverTemperatureProtection.MaxShutDown;

            // While HasShutdownValue is false the ShutDownParameter setter ignores this, and the
            // value stays at the base default.
            ShutDown.Value = (byte)Defaults.DriverTemperatureProtection.Shutdown;

            ((Parameter<byte>)Parameters[FeatureSet.DriverTemperatureProtection.DimLevel]).Min = (byte)Defaults.DriverTemperatureProtection.MinDimLevel;

            ((Parameter<byte>)Parameters[FeatureSet.DriverTemperatureProtection.DimLevel]).Max = (byte)Defaults.DriverTemperatureProtection.MaxDimLevel;

            ((Parameter<byte>)Parameters[FeatureSet.DriverTemperatureProtection.DimLevel]).Value = (byte)Defaults.DriverTemperatureProtection.DimLevel;
        }
    }

    /// <summary>
    /// Represents a data model for the shutdown parameter
    /// </summary>
    public class ShutDownParameter : Parameter<byte>
    {
        bool _hasShutDown = Defaults.DriverTemperatureProtection.HasShutdownValue;
        private readonly byte _shutDownDisabledValue;

        /// <summary>
        /// Constructor for ShutDownParameter
        /// </summary>
        /// <param name="valueName"></param>
        /// <param name="readableValueName"></param>
        /// <param name="shutDownDisabledValue"></param>
        public ShutDownParameter(string valueName, string readableValueName, byte shutDownDisabledValue) : base(valueName, readableValueName)
        {
            _shutDownDisabledValue = shutDownDisabledValue;
        }

        /// <summary>
        /// Gets or sets the value of the shutdown parameter
        /// </summary>
        public override byte Value
        {
            get
            {
                // With shutdown absent, readers always see the disabled value, and the stored
                // value is kept but hidden.
                if(!_hasShutDown)
                {
                    return _shutDownDisabledValue;
                }
                else
                {
                    return base.Value;
                }
            }

            set
            {
                // A write made while shutdown is absent is dropped silently; it is not buffered
                // for later.
                if(_hasShutDown)
                {
                    base.Value = value;
                }
            }
        }

        /// <summary>
        /// Sets the hasShutDown flag.
        /// </summary>
        /// <param name="hasShutdown">if set to <c>true</c> [has shutdown].</param>
        public void SetHasShutdown(bool hasShutdown)
        {
            // Only flips visibility; the stored value is left as it was, so turning shutdown back
            // on shows the last accepted value.
            _hasShutDown = hasShutdown;
        }
    }

    /// <summary>
    /// Feature plugin for the Driver Temperature Protection feature
    /// </summary>
    public class FeatureDriverTemperatureProtection : IFeaturePlugin
    {
        private const string PrimaryScriptId = "PRIMARY_SCRIPT_ID";
        private const string SecondaryScriptId = "SECONDARY_SCRIPT_ID";

        /// <summary>
        /// The feature id
        /// </summary>
        public string FeatureId => FeatureSet.DriverTemperatureProtection.FeatureId;

        /// <summary>
        /// Gets the script for the given script id
        /// </summary>
        /// <param name="scriptId">The script id</param>
        /// <param name="commManager">The communication manager</param>
        /// <returns>The script, or null when the id is unknown</returns>
        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            if (scriptId == PrimaryScriptId)
            {
                // A new script is created on every call, and the same comm manager is passed to
                // each.
                return new PrimaryTemperatureProtectionLayer(commManager);
            }

            if (scriptId == SecondaryScriptId)
            {
                return new SecondaryTemperatureProtectionLayer(commManager);
            }

            return null;
        }

        /// <summary>
        /// Creates the viewmodel
        /// </summary>
        /// <param name="featureVersion">The feature version</param>
        /// <param name="featureId">The feature id</param>
        /// <param name="readableName">The readable name</param>
        /// <returns>The viewmodel</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the FeatureSet id and short
            // name are always used.
            return new DriverTemperatureProtectionViewModel(FeatureSet.DriverTemperatureProtection.FeatureId,
                FeatureSet.DriverTemperatureProtection.ShortName, featureVersion, null);
        }

        /// <summary>
        /// Initializes the viewmodel with the device properties
        /// </summary>
        /// <param name="properties">The device properties</param>
        /// <param name="viewModel">The viewmodel</param>
        /// <param name="readNode">The node that was read</param>
        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            DriverTemperatureProtectionBinder.Initialize(properties, viewModel);
        }

        /// <summary>
        /// Gets the data handler for the viewmodel
        /// </summary>
        /// <param name="viewModel">The viewmodel</param>
        /// <param name="featureSet">The feature set</param>
        /// <param name="privilegesData">The privileges data</param>
        /// <returns>The data handler</returns>
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // When the view model is not a DriverTemperatureProtectionViewModel, the handler is
            // given null.
            return new DriverTemperatureProtectionHandler(viewModel as DriverTemperatureProtectionViewModel);
        }
    }
}
