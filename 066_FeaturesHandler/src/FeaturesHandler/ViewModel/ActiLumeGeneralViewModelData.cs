namespace FeaturesHandler.ViewModel
{
    using FeatureGenerics.ViewModel;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// View model data of the ActiLume general feature.
    /// </summary>
    public class ActiLumeGeneralViewModelData : FeatureViewModelWithFullFunctionality
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        /// <param name="featureId">Feature identifier.</param>
        /// <param name="readableName">Feature user-readable name.</param>
        /// <param name="fullFunctionality">Flag to indicate full functionality.</param>
        /// <param name="featureVersion">Version number of the feature.</param>
        /// <param name="featureIdExtension">Possible feature id extension.</param>
        public ActiLumeGeneralViewModelData(string featureId, string readableName, bool fullFunctionality, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // HasEnabled is fixed to false here; EqualsViewModelFromDevice compares it, so a
            // device model built with another value never matches this one.
            this.HasEnabled = false;
            this.FullFunctionality = fullFunctionality;
            // The dictionary must exist before the range setup below, which indexes it by key and
            // casts each entry to Parameter<int>; moving this call later throws on the first
            // lookup.
            this.InitializeParameterDictionary();

            // Each list's key set gives the allowed range, so the range is the span from the
            // lowest to the highest key. Example: keys 0, 1 and 3 give Min 0 and Max 3, so a value
            // of 2 still falls inside that range. An empty list makes Keys.Max() throw.
            Dictionary<int, string> configurations = ViewModelDefaults.ActiLumeGeneralViewModelDefaults.Configurations;
            Dictionary<int, string> modes = ViewModelDefaults.ActiLumeGeneralViewModelDefaults.Modes;
            Dictionary<int, string> occupancyModes = ViewModelDefaults.ActiLumeGeneralViewModelDefaults.OccupancyModes;
            Dictionary<int, string> irChannels = ViewModelDefaults.ActiLumeGeneralViewModelDefaults.IrChannels;
            Dictionary<int, string> regions = ViewModelDefaults.ActiLumeGeneralViewModelDefaults.Regions;
            Dictionary<int, string> fadeTimes = ViewModelDefaults.ActiLumeGeneralViewModelDefaults.FadeTimes;

            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.RegionKey]).Max = regions.Keys.Max();
            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.RegionKey]).Min = regions.Keys.Min();

            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.ConfigurationKey]).Max = configurations.Keys.Max();
            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.ConfigurationKey]).Min = configurations.Keys.Min();

            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.ModeKey]).Max = modes.Keys.Max();
            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.ModeKey]).Min = modes.Keys.Min();

            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.CalibratedSetpointKey]).Max = ViewModelDefaults.ActiLumeGeneralViewModelDefaults.MaxCalibratedSetpoint;
            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.CalibratedSetpointKey]).Min = ViewModelDefaults.ActiLumeGeneralViewModelDefaults.MinCalibratedSetpoint;

            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.OccupancySharingKey]).Max = occupancyModes.Keys.Max();
            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.OccupancySharingKey]).Min = occupancyModes.Keys.Min();

            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.FadeTimeKey]).Max = fadeTimes.Keys.Max();
            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.FadeTimeKey]).Min = fadeTimes.Keys.Min();

            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.IrChannelKey]).Max = irChannels.Keys.Max();
            ((Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.IrChannelKey]).Min = irChannels.Keys.Min();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// It is a protected copy constructor used by the Clone method.
        /// </summary>
        /// <param name="model">Feature related parameters used to set compatible property values.</param>
        protected ActiLumeGeneralViewModelData(ActiLumeGeneralViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // FullFunctionality is set before the copy because the copy only carries parameters,
            // and the fade time comparison depends on this flag.
            FullFunctionality = model.FullFunctionality;

            // The clone gets its own new parameter objects, which base.Copy then fills from the
            // model.
            this.InitializeParameterDictionary();
            // Only base.Copy is called, not the override, so no ViewModelChanged event is raised
            // while the clone is still being built.
            base.Copy(model);
        }

        /// <summary>
        /// Gets the Region used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<int> Region
        {
            get
            {
                return (Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.RegionKey];
            }
        }

        /// <summary>
        /// Gets the Mode used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<int> Mode
        {
            get
            {
                return (Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.ModeKey];
            }
        }

        /// <summary>
        /// Gets the CalibratedSetpoint used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<int> CalibratedSetpoint
        {
            get
            {
                return (Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.CalibratedSetpointKey];
            }
        }

        /// <summary>
        /// Gets the Configuration used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<int> Configuration
        {
            get
            {
                return (Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.ConfigurationKey];
            }
        }

        /// <summary>
        /// Gets the SendHvacMessages used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<bool> SendHvacMessages
        {
            get
            {
                return (Parameter<bool>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.SendHvacMessagesKey];
            }
        }

        /// <summary>
        /// Gets the OccupancySharing used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<int> OccupancySharing
        {
            get
            {
                return (Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.OccupancySharingKey];
            }
        }

        /// <summary>
        /// Gets the FadeTime used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<int> FadeTime
        {
            get
            {
                return (Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.FadeTimeKey];
            }
        }

        /// <summary>
        /// Gets the IrChannel used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<int> IrChannel
        {
            get
            {
                return (Parameter<int>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.IrChannelKey];
            }
        }

        /// <summary>
        /// Gets the BurnIn used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<bool> BurnIn
        {
            get
            {
                return (Parameter<bool>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.BurnInKey];
            }
        }

        /// <summary>
        /// Gets the WalkTest used by the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public Parameter<bool> WalkTest
        {
            get
            {
                return (Parameter<bool>)this.Parameters[ActiLumeGeneralViewModelData.ParameterKeys.WalkTestKey];
            }
        }

        /// <summary>
        /// Current ViewModel is cloned to a new instance.
        /// </summary>
        /// <returns>A new instance of the ViewModel that is copies the old values.</returns>
        public override object Clone()
        {
            return new ActiLumeGeneralViewModelData(this);
        }

        /// <summary>
        /// Equals method for the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <param name="compareEnable">Flag to indicate if enable values should be compared.</param>
        /// <param name="compareConfiguration">Flag to indicate if configuration values should be compared.</param>
        /// <returns>
        /// True if the objects are equal, false otherwise.
        /// </returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any other feature type, or null, counts as unequal rather than throwing.
            ActiLumeGeneralViewModelData o = other as ActiLumeGeneralViewModelData;
            if (o == null)
            {
                return false;
            }

            // Every check uses &= without returning early, so all comparisons run even after one
            // has failed.
            var retVal = true;

            // HasEnabled, FeatureVersion and FullFunctionality are always compared; the two flags
            // only control the enable state and the parameter values.
            retVal &= this.HasEnabled == o.HasEnabled;

            retVal &= this.FeatureVersion == o.FeatureVersion;

            if (compareEnable)
            {
                retVal &= this.FeatureEnabled == o.FeatureEnabled;
            }

            retVal &= this.FullFunctionality == o.FullFunctionality;

            if (compareConfiguration)
            {
                // FadeTime is not in this list. It is compared below only when this instance has
                // full functionality.
                retVal &= this.Region.Equals(o.Region);
                retVal &= this.Mode.Equals(o.Mode);
                retVal &= this.CalibratedSetpoint.Equals(o.CalibratedSetpoint);
                retVal &= this.Configuration.Equals(o.Configuration);
                retVal &= this.SendHvacMessages.Equals(o.SendHvacMessages);
                retVal &= this.OccupancySharing.Equals(o.OccupancySharing);
                retVal &= this.IrChannel.Equals(o.IrChannel);
                retVal &= this.BurnIn.Equals(o.BurnIn);
                retVal &= this.WalkTest.Equals(o.WalkTest);
                // The check uses this side's flag only. FullFunctionality has already been
                // required to match above, so a mismatch makes the result false either way.
                if (this.FullFunctionality)
                {
                    retVal &= this.FadeTime.Equals(o.FadeTime);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Copies all configuration values from the provided instance.
        /// </summary>
        /// <param name="model">Model to copy.</param>
        public override void Copy(FeatureViewModel model)
        {
            // A model of any other type is rejected with an ArgumentException, and nothing is
            // changed.
            ActiLumeGeneralViewModelData data = model as ActiLumeGeneralViewModelData;
            if (data == null)
            {
                throw new System.ArgumentException(StringResolver.GetString(15659));
            }

            // The flag is copied before the parameters, so it is already current when the change
            // notification below goes out.
            this.FullFunctionality = data.FullFunctionality;

            base.Copy(model);
            // One change notification is raised after all values are copied, not one per
            // parameter.
            base.InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Equals method for the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// True if the objects are equal, false otherwise.
        /// </returns>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            ActiLumeGeneralViewModelData o = other as ActiLumeGeneralViewModelData;
            // A null or foreign model gives null on the right side, so the comparison is false.
            return this.FullFunctionality == o?.FullFunctionality;
        }

        /// <summary>
        /// A method to initialize a parameter dictionary for the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // A new dictionary replaces the old one, so any Parameter object a caller obtained
            // earlier through a property no longer belongs to this model. Its keys must be the
            // same ones the properties and the constructor look up.
            base.Parameters = new Dictionary<string, Parameter>()
            {
                { ParameterKeys.RegionKey                 , new Parameter<int>(ParameterKeys.RegionKey                 , StringsViewModel.caj) },
                { ParameterKeys.ModeKey                   , new Parameter<int>(ParameterKeys.ModeKey                   , StringsViewModel.cah) },
                { ParameterKeys.CalibratedSetpointKey     , new Parameter<int>(ParameterKeys.CalibratedSetpointKey     , StringsViewModel.cad) { Unit = StringsViewModel.cej } },
                { ParameterKeys.ConfigurationKey          , new Parameter<int>(ParameterKeys.ConfigurationKey          , StringsViewModel.cae) },
                { ParameterKeys.SendHvacMessagesKey       , new Parameter<bool>(ParameterKeys.SendHvacMessagesKey      , StringsViewModel.cak) },
                { ParameterKeys.OccupancySharingKey       , new Parameter<int>(ParameterKeys.OccupancySharingKey       , StringsViewModel.cai) },
                { ParameterKeys.FadeTimeKey               , new Parameter<int>(ParameterKeys.FadeTimeKey               , StringsViewModel.caf) { Unit = StringsViewModel.cey } },
                { ParameterKeys.IrChannelKey              , new Parameter<int>(ParameterKeys.IrChannelKey              , StringsViewModel.cag) },
                { ParameterKeys.BurnInKey                 , new Parameter<bool>(ParameterKeys.BurnInKey                , StringsViewModel.cac) },
                { ParameterKeys.WalkTestKey               , new Parameter<bool>(ParameterKeys.WalkTestKey              , StringsViewModel.cal) },
            };
        }

        /// <summary>
        /// Sets all device specific values in the view model.
        /// Method must be called when the view model gets added to a device.
        /// </summary>
        /// <param name="value">A device specific values to set.</param>
        internal void ApplyDeviceDefaults(ViewModelDefaults.DeviceSpecificDefaults.IActiLumeGeneralDeviceSpecificDefaults value)
        {
            // Only the values are set; the Min and Max set in the constructor stay as they are. A
            // default outside that range is passed to Parameter.Value unchanged.
            this.Region.Value = value.Region;
            this.Mode.Value = value.Mode;
            this.CalibratedSetpoint.Value = value.CalibratedSetpoint;
            this.Configuration.Value = value.Configuration;
            this.SendHvacMessages.Value = value.SendHvacMessages;
            this.OccupancySharing.Value = value.OccupancySharing;
            // FadeTime is applied even without full functionality, though the device comparison
            // ignores it in that case.
            this.FadeTime.Value = value.FadeTime;
            this.IrChannel.Value = value.IrChannel;
            this.BurnIn.Value = value.BurnIn;
            this.WalkTest.Value = value.WalkTest;
            return;
        }

        /// <summary>
        /// Keys of the parameters of the <see cref="ActiLumeGeneralViewModelData"/> class.
        /// </summary>
        private static class ParameterKeys
        {
            /// <summary>
            /// Gets the key of the Region parameter.
            /// </summary>
            public static string RegionKey
            {
                get
                {
                    // Keys come from the string resolver on every access instead of being cached,
                    // so they must resolve to the same strings each time for the dictionary
                    // lookups to work.
                    return StringResolver.GetString(15742);
                }
            }

            /// <summary>
            /// Gets the key of the Mode parameter.
            /// </summary>
            public static string ModeKey
            {
                get
                {
                    return StringResolver.GetString(15719);
                }
            }

            /// <summary>
            /// Gets the key of the CalibratedSetpoint parameter.
            /// </summary>
            public static string CalibratedSetpointKey
            {
                get
                {
                    return StringResolver.GetString(15722);
                }
            }

            /// <summary>
            /// Gets the key of the Configuration parameter.
            /// </summary>
            public static string ConfigurationKey
            {
                get
                {
                    return StringResolver.GetString(15711);
                }
            }

            /// <summary>
            /// Gets the key of the SendHvacMessages parameter.
            /// </summary>
            public static string SendHvacMessagesKey
            {
                get
                {
                    return StringResolver.GetString(15693);
                }
            }

            /// <summary>
            /// Gets the key of the OccupancySharing parameter.
            /// </summary>
            public static string OccupancySharingKey
            {
                get
                {
                    return StringResolver.GetString(15804);
                }
            }

            /// <summary>
            /// Gets the key of the FadeTime parameter.
            /// </summary>
            public static string FadeTimeKey
            {
                get
                {
                    return StringResolver.GetString(15791);
                }
            }

            /// <summary>
            /// Gets the key of the IrChannel parameter.
            /// </summary>
            public static string IrChannelKey
            {
                get
                {
                    return StringResolver.GetString(15766);
                }
            }

            /// <summary>
            /// Gets the key of the BurnIn parameter.
            /// </summary>
            public static string BurnInKey
            {
                get
                {
                    return StringResolver.GetString(15744);
                }
            }

            /// <summary>
            /// Gets the key of the WalkTest parameter.
            /// </summary>
            public static string WalkTestKey
            {
                get
                {
                    return StringResolver.GetString(15753);
                }
            }
        }
    }
}
