/*
 * Holds four driver-addressing parameters in the base class's Parameters dictionary and exposes
 * them as typed properties: DMX address, personality, group size and group address. Both
 * constructors build the dictionary before doing anything else, because each typed property reads
 * it by key and casts the result. The public constructor then sets ranges and starting values. The
 * private one, used by Clone, copies values from another model instead.
 */
using CommLayerInterface;
using DeviceLayerInterface;
using FeatureGenerics.ViewModel;
using System.Collections.Generic;
using Utility;



namespace FeatureDriverAddressing
{
    public class DriverAddressingViewModelData : FeatureViewModel
    {
        private static class ParameterKeys
        {
            public static string DmxAddressKey => FeatureGenerics.ViewModel.Parameter.FeatureParameter.DriverAddressingDmxAddress;
            public static string PersonalityKey => FeatureGenerics.ViewModel.Parameter.FeatureParameter.DriverAddressingPersonality;
            public static string GroupSizeKey => FeatureGenerics.ViewModel.Parameter.FeatureParameter.DriverAddressingGroupSize;
            public static string GroupAddressKey => FeatureGenerics.ViewModel.Parameter.FeatureParameter.DriverAddressingGroupAddress;
        }
        

        public DriverAddressingViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // This must run before the lines below, or the DmxAddress and other accessors would
            // not find their entries.
            InitializeParameterDictionary();
            DmxAddress.Max = ConstantProvider.ck(3);
            DmxAddress.Min = 1;
            DmxAddress.Value = 1;
            Personality.Max = (byte)ConstantProvider.ck(10);
            Personality.Min = 1;
            Personality.Value = 1;
            GroupSize.Max = ConstantProvider.ck(5);
            // Group size and group address share the range 0 to ConstantProvider.ck(5), the same
            // bounds that ApplyGroup in the script enforces.
            GroupSize.Min = 0;
            GroupSize.Value = 2;
            GroupAddress.Max = ConstantProvider.ck(5);
            GroupAddress.Min = 0;
            GroupAddress.Value = 1;
            this._enabled = true;

        }
        private DriverAddressingViewModelData(DriverAddressingViewModelData model)
            :base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
        }

        /// <summary>
        /// Each accessor casts the stored Parameter to its typed form; a missing key throws
        /// KeyNotFoundException, and a parameter of another type throws InvalidCastException.
        /// </summary>
        public Parameter<int> DmxAddress => (Parameter<int>)base.Parameters[ParameterKeys.DmxAddressKey];
        public Parameter<byte> Personality => (Parameter<byte>)base.Parameters[ParameterKeys.PersonalityKey];
        public Parameter<int> GroupSize => (Parameter<int>)base.Parameters[ParameterKeys.GroupSizeKey];
        public Parameter<int> GroupAddress => (Parameter<int>)base.Parameters[ParameterKeys.GroupAddressKey];


        /// <summary>
        /// This is not a separate field: reading or writing it reads or writes Personality.Max.
        /// </summary>
        public byte NrOfDmxPersonalities
        {
            get => Personality.Max;
            set => Personality.Max = value;
        }

        public bool HasPersonality { get; set; }

        public override object Clone()
        {
            return new DriverAddressingViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            DriverAddressingViewModelData model = other as  DriverAddressingViewModelData;
            // Any model that isn't a DriverAddressingViewModelData, including null, counts as
            // unequal before any parameters are compared.
            if (model == null)
                return false;

            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            // The override in DriverAddressingViewModel reaches this while its events are
            // detached.
            this.InvokeViewModelChanged(false);
        }

        public sealed override void InitializeParameterDictionary()
        {
            this.Parameters = new Dictionary<string, Parameter>
            {
                { ParameterKeys.DmxAddressKey, new Parameter<int>(ParameterKeys.DmxAddressKey, Strings.DmxAddressDescription) },
                { ParameterKeys.PersonalityKey, new Parameter<byte>(ParameterKeys.PersonalityKey, Strings.PersonalityDescription) },
                { ParameterKeys.GroupAddressKey, new Parameter<int>(ParameterKeys.GroupAddressKey, Strings.GroupAddressDescription) },
                { ParameterKeys.GroupSizeKey, new Parameter<int>(ParameterKeys.GroupSizeKey, Strings.GroupSizeDescription) }
            };
        }
    }
}
