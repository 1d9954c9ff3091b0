/*
 * Holds the general settings of an ActiLume wireless feature as a dictionary of named, typed
 * parameters, with typed accessors that look each one up by key. The public constructor builds the
 * dictionary, then seeds each value and its min and max from the available modes and from
 * ActiLumeWirelessGeneralViewModelDefaults. The DeviceSpecificDefaults setter later overwrites the
 * values but leaves the ranges alone. Clone goes through the protected copy constructor, and Copy
 * replaces the modes list before delegating to the base, so neither path shares that list with its
 * source. Two equality checks compare versions, flags, modes and parameters to different depths.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;
using FeaturesHandler.ViewModelDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;

namespace FeaturesHandler.ViewModel
{
    public class ActiLumeWirelessGeneralViewModelData : FeatureViewModel
    {
        /// <summary>
        /// These keys are shared by the dictionary built in InitializeParameterDictionary and by
        /// the typed accessors below, so a key used in one place but not the other makes that
        /// accessor throw on lookup.
        /// </summary>
        private static class ParameterNames
        {
            public static string RegionName => "Region";
            public static string ModeName => "Mode";
            public static string CalibratedSetpointName => "CalibratedSetpoint";
            public static string IrChannelName => "IrChannel";
            public static string BurnInName => "BurnIn";
            public static string SetpointCorrectionFactorName => "SetpointCorrectionFactor";
            public static string OccupancyModeOverrideName => "OccupancyModeOverride";
        }

        /// <summary>
        /// availableModes is stored as given, not copied, so later changes to the caller's list
        /// show up here; it may be empty.
        /// </summary>
        public ActiLumeWirelessGeneralViewModelData(string featureId, string readableName, List<int> availableModes, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            HasEnabled = false;

            AvailableModes = availableModes;
            ValidateModelDelegate = AvailableModesValidator.CheckAvailableModes;
            CorrectModelDelegate = AvailableModesValidator.CheckAvailableModesEntry;

            // This must run before any accessor below, since each accessor reads from Parameters.
            InitializeParameterDictionary();

            // Mode starts at the lowest available mode and is bounded by the extremes: modes {3,
            // 1, 5} give value 1, min 1, max 5, and an empty list gives 0 for all three.
            Mode.Value = AvailableModes.Any() ? AvailableModes.Min() : 0;
            Mode.Min = AvailableModes.Any() ? AvailableModes.Min() : 0;
            Mode.Max = AvailableModes.Any() ? AvailableModes.Max() : 0;

            // This table must be non-empty, because Min and Max on an empty key set throw
            // InvalidOperationException; the channel starts at the smallest key.
            Dictionary<int,string> dictionary = ActiLumeWirelessGeneralViewModelDefaults.IrChannels;
            IrChannel.Value = dictionary.Keys.Min();
            IrChannel.Min = dictionary.Keys.Min();
            IrChannel.Max = dictionary.Keys.Max();

            Region.Value = 0;
            Region.Min = ActiLumeWirelessGeneralViewModelDefaults.MinRegion;
            Region.Max = ActiLumeWirelessGeneralViewModelDefaults.MaxRegion;

            CalibratedSetpoint.Value = 0;
            CalibratedSetpoint.Min = ActiLumeWirelessGeneralViewModelDefaults.MinCalibratedSetpoint;
            CalibratedSetpoint.Max = ActiLumeWirelessGeneralViewModelDefaults.MaxCalibratedSetpoint;

            BurnIn.Value = false;

            SetpointCorrectionFactor.Value = ActiLumeWirelessGeneralViewModelDefaults.MinSetpointCorrectionFactor;
            SetpointCorrectionFactor.Min = ActiLumeWirelessGeneralViewModelDefaults.MinSetpointCorrectionFactor;
            SetpointCorrectionFactor.Max = ActiLumeWirelessGeneralViewModelDefaults.MaxSetpointCorrectionFactor;

            // As with IrChannel, the value starts at the smallest key, the range spans all keys,
            // and an empty table throws.
            Dictionary<int, string> occupancyModeOverrideValues = ActiLumeWirelessGeneralViewModelDefaults.OccupancyModeOverrideValues;
            OccupancyModeOverride.Value = occupancyModeOverrideValues.Keys.Min();
            OccupancyModeOverride.Min = occupancyModeOverrideValues.Keys.Min();
            OccupancyModeOverride.Max = occupancyModeOverrideValues.Keys.Max();
        }

        /// <summary>
        /// Builds a fresh parameter dictionary and its own copy of the modes list, then calls
        /// base.Copy directly, so this class's Copy override, with its type check and change
        /// notification, does not run.
        /// </summary>
        protected ActiLumeWirelessGeneralViewModelData(ActiLumeWirelessGeneralViewModelData model) :
            base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            AvailableModes = new List<int>(model.AvailableModes);

            ValidateModelDelegate = AvailableModesValidator.CheckAvailableModes;
            CorrectModelDelegate = AvailableModesValidator.CheckAvailableModesEntry;
            InitializeParameterDictionary();

            base.Copy(model);
        }

        public List<int> AvailableModes { get; private set; }

        public Parameter<int> Region => (Parameter<int>)Parameters[ParameterNames.RegionName];
        public Parameter<int> Mode => (Parameter<int>)Parameters[ParameterNames.ModeName];
        public Parameter<int> CalibratedSetpoint => (Parameter<int>)Parameters[ParameterNames.CalibratedSetpointName];
        public Parameter<int> IrChannel => (Parameter<int>)Parameters[ParameterNames.IrChannelName];
        public Parameter<bool> BurnIn => (Parameter<bool>)Parameters[ParameterNames.BurnInName];
        public Parameter<int> SetpointCorrectionFactor => (Parameter<int>)Parameters[ParameterNames.SetpointCorrectionFactorName];
        public Parameter<int> OccupancyModeOverride => (Parameter<int>)Parameters[ParameterNames.OccupancyModeOverrideName];

        /// <summary>
        /// The setter assigns every parameter value from the resolved device defaults and leaves
        /// each Min and Max as the constructor set them; value must not be null.
        /// </summary>
        internal IActiLumeWirelessGeneralDeviceSpecificDefaults DeviceSpecificDefaults
        {
            set
            {
                Mode.Value = value.Mode;
                IrChannel.Value = value.IrChannel;
                Region.Value = value.Region;
                CalibratedSetpoint.Value = value.CalibratedSetpoint;
                BurnIn.Value = value.BurnIn;
                SetpointCorrectionFactor.Value = value.SetpointCorrectionFactor;
                OccupancyModeOverride.Value = value.OccupancyModeOverride;
            }
        }

        public override object Clone()
        {
            return new ActiLumeWirelessGeneralViewModelData(this);
        }

        /// <summary>
        /// The result starts from FeatureVersion equality, and each flag ANDs in more checks; with
        /// both flags false, only the versions are compared. The modes must match in the same
        /// order.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var model = other as ActiLumeWirelessGeneralViewModelData;
            if (model == null)
            {
                return false;
            }

            bool result = FeatureVersion == model.FeatureVersion;

            if (compareEnable)
            {
                result &= HasEnabled == model.HasEnabled;
            }

            if (compareConfiguration)
            {
                result &= AvailableModes.SequenceEqual(model.AvailableModes);

                // All configuration except calibrated setpoint and region.
                result &= ParametersAreEqualExcept(new List<string> { ParameterNames.CalibratedSetpointName, ParameterNames.RegionName }, model);
            }

            return result;
        }

        /// <summary>
        /// Any other type throws ArgumentException before state is touched. The modes list is
        /// copied, so later edits to the source's list don't reach this one.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            var myModel = model as ActiLumeWirelessGeneralViewModelData;
            if (myModel == null)
            {
                throw new ArgumentException("Model is not of correct type");
            }

            AvailableModes = new List<int>(myModel.AvailableModes);

            base.Copy(myModel);

            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Only AvailableModes is compared, element by element in order: {1, 2} against {2, 1}
        /// gives false, as does any other model type.
        /// </summary>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            var model = other as ActiLumeWirelessGeneralViewModelData;
            if (model == null)
            {
                return false;
            }

            if (AvailableModes.Count != model.AvailableModes.Count)
            {
                return false;
            }

            for (int i = 0; i < AvailableModes.Count; i++)
            {
                if (AvailableModes[i] != model.AvailableModes[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sealed, so the calls from the constructors cannot reach a subclass override. Each
        /// entry's Parameter type must match the cast in its accessor, which makes BurnIn the only
        /// bool. Calling it again replaces every parameter with a new instance.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { ParameterNames.RegionName, new Parameter<int>(ParameterNames.RegionName, StringsViewModel.ActiLumeRegion) },
                { ParameterNames.ModeName, new Parameter<int>(ParameterNames.ModeName, StringsViewModel.ActiLumeMode) },
                { ParameterNames.CalibratedSetpointName, new Parameter<int>(ParameterNames.CalibratedSetpointName, StringsViewModel.ActiLumeCalibratedSetpoint) { Unit = StringsViewModel.UnitPercentageOfRatedOutput } },
                { ParameterNames.IrChannelName, new Parameter<int>(ParameterNames.IrChannelName, StringsViewModel.ActiLumeIrChannel) },
                { ParameterNames.BurnInName, new Parameter<bool>(ParameterNames.BurnInName, StringsViewModel.ActiLumeBurnIn) },
                { ParameterNames.SetpointCorrectionFactorName, new Parameter<int>(ParameterNames.SetpointCorrectionFactorName, StringsViewModel.ActiLumeSetpointCorrectionFactor) { Unit = StringsViewModel.UnitPercentageOfSetpoint } }, 
                { ParameterNames.OccupancyModeOverrideName, new Parameter<int>(ParameterNames.OccupancyModeOverrideName, StringsViewModel.ActiLumeOccupancyModeOverride) }
            };
        }
    }
}
