namespace FeaturesHandler.ViewModel
{
    using DeviceLayerInterface;
    using DeviceLayerInterface.FeatureProperties;
    using System;
    using FeatureGenerics.ViewModel;
    using FeatureMtpIndoor;

    /// <summary>
    /// Configuration for dimming an LED set from a thermal resistor reading; the resistance range
    /// validators are handed to the base so start/stop dim points are checked against each other
    /// and against their bounds.
    /// </summary>
    public class NtcOnLedSetViewModelData : MTPIndoorViewModel
    {
        /// <summary>
        /// Guards against attaching the parameter handlers twice, which would run validation and
        /// change notifications once per extra subscription.
        /// </summary>
        bool _subscribed;

        public NtcOnLedSetViewModelData(string featureId, 
                                        string readableName, 
                                        int featureVersion = 1, 
                                        int? featureIdExtension = null)
            : base(featureId, readableName, ResistanceRangeValidator.ValidateResistanceDimming, ResistanceRangeValidator.ValidateResistanceBounds, featureVersion, featureIdExtension)
        {
            Initialize();
        }

        /// <summary>
        /// Copy constructor used by Clone; the parameter dictionary must exist before base.Copy
        /// fills it, and ShowLanralinWarning is carried over by hand after it.
        /// </summary>
        private NtcOnLedSetViewModelData(NtcOnLedSetViewModelData model)
            : base(model.FeatureId, model.ReadableName, ResistanceRangeValidator.ValidateResistanceDimming, ResistanceRangeValidator.ValidateResistanceBounds, model.FeatureVersion, model.FeatureIdExtension)
        {
            HasEnabled = true;
            InitializeParameterDictionary();
            base.Copy(model);
            ShowLanralinWarning = model.ShowLanralinWarning;
        }

        public Parameter<int> ResistanceStartDim
        {
            get { return ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RStartDim; }
        }

        public Parameter<int> ResistanceStopDim
        {
            get { return ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RStopDim; }
        }

        public Parameter<int> DimLevel
        {
            get { return ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).DimLevel; }
        }

        public bool ShowLanralinWarning { get; set; }

        /// <summary>
        /// Returns an independent copy built through the copy constructor; the copy has not
        /// subscribed to any parameter events.
        /// </summary>
        public override object Clone()
        {
            return new NtcOnLedSetViewModelData(this);
        }

        /// <summary>
        /// The other model must be this same type, otherwise false. ShowLanralinWarning only counts when
        /// compareConfiguration is set; all parts are combined with AND, so one mismatch gives
        /// false.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureGenerics.ViewModel.FeatureViewModel other, 
                                                       bool compareEnable, 
                                                       bool compareConfiguration)
        {
            NtcOnLedSetViewModelData viewModel = other as NtcOnLedSetViewModelData;
            if (viewModel == null)
                return false;

            bool equals = true;
            equals &= base.EqualsViewModelFromDevice(viewModel, compareEnable, compareConfiguration);

            if (compareConfiguration)
            {
                equals &= ShowLanralinWarning.Equals(viewModel.ShowLanralinWarning);
            }

            equals &= base.EqualsWithParams(viewModel, compareEnable, compareConfiguration);

            return equals;
        }

        /// <summary>
        /// Throws ArgumentException when the source is not this type. After copying, the beta and
        /// resistance values are forced to 0 to match the 0..0 range set in Initialize, and
        /// listeners are notified once at the end.
        /// </summary>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            NtcOnLedSetViewModelData viewModel = model as NtcOnLedSetViewModelData;
            if (viewModel == null)
                throw new ArgumentException("Model for must not be null");

            ShowLanralinWarning = viewModel.ShowLanralinWarning;

            base.Copy(model);

            ((Parameter<int>)Parameters[MTPIndoorParameters.Betavalue]).Value = 0;

            ((Parameter<int>)Parameters[MTPIndoorParameters.Resistancevalue]).Value = 0;

            InvokeViewModelChanged(false);
        }
        /// <summary>
        /// Idempotent: repeated calls while subscribed do nothing.
        /// </summary>
        public override void SubscribeEvents()
        {
            if (_subscribed)
                return;

            _subscribed = true;
            Parameters[MTPIndoorParameters.Schedule].ParameterChanged += MTPParam_ParameterChanged;
            Parameters[MTPIndoorParameters.MinValueDistance].ParameterChanged += MinDistance_ParameterChanged;
        }

        /// <summary>
        /// Detaches in reverse order and clears the flag so a later SubscribeEvents can attach
        /// again.
        /// </summary>
        public override void UnsubscribeEvents()
        {
            if (!_subscribed)
                return;

            Parameters[MTPIndoorParameters.MinValueDistance].ParameterChanged -= MinDistance_ParameterChanged;
            Parameters[MTPIndoorParameters.Schedule].ParameterChanged -= MTPParam_ParameterChanged;
            _subscribed = false;
        }

        /// <summary>
        /// Compares another MTP Indoor feature configuration with this one, and returns if the other configuration is identical to this one.
        /// Configuring MTP Lite and MTP Indoor in the same program won't work, so we have an extra parameter that needs to be checked.
        /// </summary>
        /// <param name="other">Other configuration</param>
        /// <returns>True if there are identical, false if not</returns>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            NtcOnLedSetViewModelData otherViewModel = other as NtcOnLedSetViewModelData;
            if (otherViewModel == null)
                return false;

            return (ShowLanralinWarning.Equals(otherViewModel.ShowLanralinWarning));
        }

        /// <summary>
        /// Changes the validation. Not perfect as it calls validate twice.
        /// First internally and once outside.
        /// </summary>
        /// <param name="sender">Unused</param>
        /// <param name="e">Unused</param>
        private void MinDistance_ParameterChanged(object sender, EventArgs e)
        {
            Validate();
            InvokePropertyChanged(MTPIndoorParameters.MinValueDistance);
        }

        /// <summary>
        /// Forces validation on the parameter "Dim resistance stop".
        /// Because that parameter is changed from that method, 
        /// but has to be rasied by the holding viewmodel.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="eventArgs">Event args</param>
        private void MTPParam_ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            switch (eventArgs.PropertyThatChanged)
            {
                case MTPIndoorSchedule.PropertyName.RStartDim:
                    Validate();
                    break;
                case MTPIndoorSchedule.PropertyName.HasTurnOffPoint:
                    UnsubscribeEvents();
                    SubscribeEvents();
                    break;
            }

            InvokePropertyChanged(MTPIndoorParameters.Schedule);
        }

        /// <summary>
        /// Defaults for a new feature: disabled, beta and resistance values locked to a 0..0 range,
        /// turn-off resistance fixed at 0, dim level 50 within 0..Int16.MaxValue, and no turn-off
        /// point.
        /// </summary>
        private void Initialize()
        {
            InitializeParameterDictionary();
            _enabled = false;
            HasEnabled = true;

            ((Parameter<int>)Parameters[MTPIndoorParameters.Resistancevalue]).Max = 0;
            ((Parameter<int>)Parameters[MTPIndoorParameters.Resistancevalue]).Min = 0;
            ((Parameter<int>)Parameters[MTPIndoorParameters.Betavalue]).Max = 0;
            ((Parameter<int>)Parameters[MTPIndoorParameters.Betavalue]).Min = 0;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).DimLevel.Max = Int16.MaxValue;
            ShowLanralinWarning = false;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RTurnOff.Value = 0;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RTurnOff.Min = 0;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).DimLevel.Min = 0;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).RTurnOff.Max = 0;
            ((MTPIndoorSchedule)Parameters[MTPIndoorParameters.Schedule]).DimLevel.Value = 50;
            ((Parameter<bool>)Parameters[MTPIndoorParameters.HasTurnOffPoint]).Value = false;
        }
    }
}
