/*
 * Holds the settings of a Dali102 feature as a dictionary of typed parameters, each with a
 * minimum, maximum and value, and exposes them as strongly typed properties. The public
 * constructor builds the dictionary and then fills in limits and defaults. The private copy
 * constructor builds a fresh dictionary and lets the base class copy values from the source, which
 * is how Clone works. The sixteen GearGroupN flags have no storage of their own: each reads or
 * writes one bit of the 16-bit GearGroups parameter. Validation and normalization go to
 * Dali102ModelValidator through delegates set in both constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using static Utility.FeatureSet;

namespace FeatureDali102
{
    public partial class Dali102ViewModelData : FeatureViewModel
    {
        /// <summary>
        /// InitializeParameterDictionary must run before SetDefaultParameters, because every typed
        /// property indexes into Parameters and would throw KeyNotFoundException on a missing
        /// dictionary entry. HasEnabled is set to false only in this constructor.
        /// </summary>
        public Dali102ViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            HasEnabled = false;
            ValidateModelDelegate = Dali102ModelValidator.ValidateModel;
            CorrectModelDelegate = Dali102ModelValidator.NormalizeModel;
            InitializeParameterDictionary();
            SetDefaultParameters();
        }

        /// <summary>
        /// Used only by Clone. It skips SetDefaultParameters because the values come from the
        /// source. It calls base.Copy directly, so the override's type check and
        /// InvokeViewModelChanged do not run for a clone. HasEnabled is not assigned here.
        /// </summary>
        private Dali102ViewModelData(Dali102ViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ValidateModelDelegate = Dali102ModelValidator.ValidateModel;
            CorrectModelDelegate = Dali102ModelValidator.NormalizeModel;
            // New Parameter objects are created for this instance before base.Copy fills them from
            // the source model.
            InitializeParameterDictionary();
            base.Copy(model);
        }

        #region Parameters

        /// <summary>
        /// Each typed accessor looks up its entry by key and casts it. The cast throws
        /// InvalidCastException if the entry's type does not match, so an accessor's generic type
        /// must agree with the entry created in InitializeParameterDictionary.
        /// </summary>
        public Parameter<byte> PowerOnLevel => (Parameter<byte>)Parameters[Dali102.PowerOnLevel];

        public Parameter<byte> SystemFailureLevel => (Parameter<byte>)Parameters[Dali102.SystemFailureLevel];

        public Parameter<byte> MinLevel => (Parameter<byte>)Parameters[Dali102.MinLevel];

        public Parameter<byte> MaxLevel => (Parameter<byte>)Parameters[Dali102.MaxLevel];

        public Parameter<byte> FadeRate => (Parameter<byte>)Parameters[Dali102.FadeRate];

        public Parameter<byte> FadeTime => (Parameter<byte>)Parameters[Dali102.FadeTime];

        public Parameter<byte> ExtendedFadeTimeBase => (Parameter<byte>)Parameters[Dali102.ExtendedFadeTimeBase];

        public Parameter<byte> ExtendedFadeTimeMultiplier => (Parameter<byte>)Parameters[Dali102.ExtendedFadeTimeMultiplier];

        public Parameter<byte> ShortAddress => (Parameter<byte>)Parameters[Dali102.ShortAddress];

        public Parameter<byte> OperatingMode => (Parameter<byte>)Parameters[Dali102.OperatingMode];

        /// <summary>
        /// Each GearGroupN flag passes its enum member's integer value as the group number to the
        /// bit helpers at the end of the class. Reading a flag tests one bit of GearGroups.Value,
        /// and setting it rewrites the whole GearGroups value with that bit changed.
        /// </summary>
        public bool GearGroup0
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup0);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup0);
        }

        public bool GearGroup1
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup1);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup1);
        }

        public bool GearGroup2
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup2);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup2);
        }

        public bool GearGroup3
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup3);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup3);
        }

        public bool GearGroup4
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup4);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup4);
        }

        public bool GearGroup5
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup5);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup5);
        }

        public bool GearGroup6
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup6);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup6);
        }

        public bool GearGroup7
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup7);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup7);
        }

        public bool GearGroup8
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup8);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup8);
        }
        public bool GearGroup9
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup9);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup9);
        }

        public bool GearGroup10
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup10);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup10);
        }

        public bool GearGroup11
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup11);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup11);
        }

        public bool GearGroup12
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup12);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup12);
        }

        public bool GearGroup13
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup13);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup13);
        }

        public bool GearGroup14
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup14);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup14);
        }

        public bool GearGroup15
        {
            get => ConvertGearGroupsWordToBinaryValue((int)GearGroupsWordToBinary.GearGroup15);
            set => ConvertGearGroupsWordToBinaryValue(value, (int)GearGroupsWordToBinary.GearGroup15);
        }

        /// <summary>
        /// GearGroups is cast to the non-generic Parameter to reach Status and StatusMessage, so
        /// that the flag properties can show the state of the word they all share.
        /// </summary>
        public ParameterStatus GearGroupsStatus => ((Parameter)GearGroups).Status;

        public string GearGroupsStatusMessage => ((Parameter)GearGroups).StatusMessage;

        public Parameter<byte> Scene0 => (Parameter<byte>)Parameters[Dali102.Scene0];

        public Parameter<byte> Scene1 => (Parameter<byte>)Parameters[Dali102.Scene1];

        public Parameter<byte> Scene2 => (Parameter<byte>)Parameters[Dali102.Scene2];

        public Parameter<byte> Scene3 => (Parameter<byte>)Parameters[Dali102.Scene3];

        public Parameter<byte> Scene4 => (Parameter<byte>)Parameters[Dali102.Scene4];

        public Parameter<byte> Scene5 => (Parameter<byte>)Parameters[Dali102.Scene5];

        public Parameter<byte> Scene6 => (Parameter<byte>)Parameters[Dali102.Scene6];

        public Parameter<byte> Scene7 => (Parameter<byte>)Parameters[Dali102.Scene7];

        public Parameter<byte> Scene8 => (Parameter<byte>)Parameters[Dali102.Scene8];

        public Parameter<byte> Scene9 => (Parameter<byte>)Parameters[Dali102.Scene9];

        public Parameter<byte> Scene10 => (Parameter<byte>)Parameters[Dali102.Scene10];

        public Parameter<byte> Scene11 => (Parameter<byte>)Parameters[Dali102.Scene11];

        public Parameter<byte> Scene12 => (Parameter<byte>)Parameters[Dali102.Scene12];

        public Parameter<byte> Scene13 => (Parameter<byte>)Parameters[Dali102.Scene13];

        public Parameter<byte> Scene14 => (Parameter<byte>)Parameters[Dali102.Scene14];

        public Parameter<byte> Scene15 => (Parameter<byte>)Parameters[Dali102.Scene15];

        /// <summary>
        /// Typed as UInt16 to match the ushort entry. The full 16 bits hold one bit per gear group.
        /// </summary>
        public Parameter<UInt16> GearGroups => (Parameter<UInt16>)Parameters[Dali102.GearGroups];

        /// <summary>
        /// Selects every parameter whose Name contains "Scene" and returns Invalid if any one of
        /// them is Invalid. It returns Valid when none are invalid, including when no parameter
        /// matches.
        /// </summary>
        public ParameterStatus SceneParameterStatus()
        {
            return Parameters.Where(keyValuePair => keyValuePair.Value.Name.Contains("Scene")).Any(keyValuePair => keyValuePair.Value.Status == ParameterStatus.Invalid) ? 
                ParameterStatus.Invalid : ParameterStatus.Valid;
        }

        public string SceneStatusMessage()
        {
            // Starts from an empty string and appends a newline plus the StatusMessage of each
            // invalid scene parameter. The result begins with a newline whenever it is not empty,
            // and it is empty when no scene parameter is invalid.
            return Parameters.Where(keyValuePair => keyValuePair.Value.Name.Contains("Scene")).Where(keyValuePair => keyValuePair.Value.Status == ParameterStatus.Invalid).Aggregate(string.Empty, (current, keyValuePair) => current + Environment.NewLine + keyValuePair.Value.StatusMessage);
        }
        
        #endregion

        #region View Model

        public override object Clone()
        {
            // Goes through the private copy constructor, so the clone gets its own Parameter
            // objects filled by base.Copy and does not raise InvokeViewModelChanged.
            return new Dali102ViewModelData(this);
        }

        public override void Copy(FeatureViewModel model)
        {
            // The pattern check also fails for null, so both a null model and a different
            // FeatureViewModel type throw ArgumentException before anything is copied.
            if (!(model is Dali102ViewModelData viewModel)) throw new ArgumentException($"{nameof(model)} is null!");
            base.Copy(model);
            // Raised only after base.Copy has finished, so listeners see the copied values.
            InvokeViewModelChanged(false);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Returns false for null or any other model type. Otherwise the parameter-wise
            // comparison in EqualsWithParams decides, using the enable and configuration flags as
            // passed.
            return !(other is Dali102ViewModelData viewModel) ? false : EqualsWithParams(viewModel, compareEnable, compareConfiguration);
        }

        #endregion

        /// <summary>
        /// Sealed because both constructors call it: a further override in a derived class would
        /// run before that class's constructor body. It replaces the whole dictionary with 27 new
        /// entries: ten byte settings, the ushort GearGroups word, and sixteen scene bytes.
        /// </summary>
        public override sealed void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                {Dali102.PowerOnLevel, new Parameter<byte>(Dali102.PowerOnLevel, Strings.LocalizedText13)},
                {Dali102.SystemFailureLevel, new Parameter<byte>(Dali102.SystemFailureLevel, Strings.LocalizedText31)},
                {Dali102.MinLevel, new Parameter<byte>(Dali102.MinLevel, Strings.LocalizedText10)},
                {Dali102.MaxLevel, new Parameter<byte>(Dali102.MaxLevel, Strings.LocalizedText08)},
                {Dali102.FadeRate, new Parameter<byte>(Dali102.FadeRate, Strings.LocalizedText03)},
                {Dali102.FadeTime, new Parameter<byte>(Dali102.FadeTime, Strings.LocalizedText04)},
                {Dali102.ExtendedFadeTimeBase, new Parameter<byte>(Dali102.ExtendedFadeTimeBase, Strings.LocalizedText01)},
                {Dali102.ExtendedFadeTimeMultiplier, new Parameter<byte>(Dali102.ExtendedFadeTimeMultiplier, Strings.LocalizedText02)},
                {Dali102.ShortAddress, new Parameter<byte>(Dali102.ShortAddress, Strings.LocalizedText30)},
                {Dali102.OperatingMode, new Parameter<byte>(Dali102.OperatingMode, Strings.LocalizedText12)},
                {Dali102.GearGroups, new Parameter<ushort>(Dali102.GearGroups, Strings.LocalizedText05)},
                {Dali102.Scene0, new Parameter<byte>(Dali102.Scene0, Strings.LocalizedText14)},
                {Dali102.Scene1, new Parameter<byte>(Dali102.Scene1, Strings.LocalizedText15)},
                {Dali102.Scene2, new Parameter<byte>(Dali102.Scene2, Strings.LocalizedText22)},
                {Dali102.Scene3, new Parameter<byte>(Dali102.Scene3, Strings.LocalizedText23)},
                {Dali102.Scene4, new Parameter<byte>(Dali102.Scene4, Strings.LocalizedText24)},
                {Dali102.Scene5, new Parameter<byte>(Dali102.Scene5, Strings.LocalizedText25)},
                {Dali102.Scene6, new Parameter<byte>(Dali102.Scene6, Strings.LocalizedText26)},
                {Dali102.Scene7, new Parameter<byte>(Dali102.Scene7, Strings.LocalizedText27)},
                {Dali102.Scene8, new Parameter<byte>(Dali102.Scene8, Strings.LocalizedText28)},
                {Dali102.Scene9, new Parameter<byte>(Dali102.Scene9, Strings.LocalizedText29)},
                {Dali102.Scene10, new Parameter<byte>(Dali102.Scene10, Strings.LocalizedText16)},
                {Dali102.Scene11, new Parameter<byte>(Dali102.Scene11, Strings.LocalizedText17)},
                {Dali102.Scene12, new Parameter<byte>(Dali102.Scene12, Strings.LocalizedText18)},
                {Dali102.Scene13, new Parameter<byte>(Dali102.Scene13, Strings.LocalizedText19)},
                {Dali102.Scene14, new Parameter<byte>(Dali102.Scene14, Strings.LocalizedText20)},
                {Dali102.Scene15, new Parameter<byte>(Dali102.Scene15, Strings.LocalizedText21)}
            };
        }

        /// <summary>
        /// Sets Min and Max before Value on each parameter, so every default is assigned after its
        /// limits are in place. Called only by the public constructor.
        /// </summary>
        private void SetDefaultParameters()
        {
            // PowerOnLevel, SystemFailureLevel, ShortAddress and OperatingMode allow the full byte
            // range of 0 to 255.
            PowerOnLevel.Min = 0;
            PowerOnLevel.Max = 255;
            PowerOnLevel.Value = DefaultPowerOnSystemFailurLevel;
            SystemFailureLevel.Min = 0;
            SystemFailureLevel.Max = 255;
            SystemFailureLevel.Value = DefaultPowerOnSystemFailurLevel;
            // MinLevel gets only a lower bound of 1, and MaxLevel gets only an upper bound of 254.
            // Their other bound stays at whatever the Parameter constructor leaves.
            MinLevel.Min = 1;
            MinLevel.Value = DefaultMinimumLevel;
            MaxLevel.Max = 254;
            MaxLevel.Value = DefaultMaximumLevel;
            // FadeRate allows 1 to 15, while FadeTime and ExtendedFadeTimeBase allow 0 to 15 and
            // ExtendedFadeTimeMultiplier allows 0 to 4.
            FadeRate.Min = 1;
            FadeRate.Max = 15;
            FadeRate.Value = DefaultFadeRate;
            FadeTime.Min = 0;
            FadeTime.Max = 15;
            FadeTime.Value = DefaultFadeTime;
            ExtendedFadeTimeBase.Min = 0;
            ExtendedFadeTimeBase.Max = 15;
            ExtendedFadeTimeBase.Value = DefaultExtendedFadeTimeBase;
            ExtendedFadeTimeMultiplier.Min = 0;
            ExtendedFadeTimeMultiplier.Max = 4;
            ExtendedFadeTimeMultiplier.Value = DefaultExtendedFadeTimeMultiplier;
            ShortAddress.Min = 0;
            ShortAddress.Max = 255;
            ShortAddress.Value = DefaultShortAddress;
            OperatingMode.Min = 0;
            OperatingMode.Max = 255;
            OperatingMode.Value = DefaultOperatingMode;
            // 0 to 65535 is the entire UInt16 range, so any combination of the sixteen group bits
            // is within limits.
            GearGroups.Min = 0;
            GearGroups.Max = 65535;
            GearGroups.Value = DefaultEmptyGearGroup;
            // All sixteen scenes share the same SceneMinimum, SceneMaximum and DefaultSceneValue
            // constants.
            Scene0.Min = SceneMinimum;
            Scene0.Max = SceneMaximum;
            Scene0.Value = DefaultSceneValue;
            Scene1.Min = SceneMinimum;
            Scene1.Max = SceneMaximum;
            Scene1.Value = DefaultSceneValue;
            Scene2.Min = SceneMinimum;
            Scene2.Max = SceneMaximum;
            Scene2.Value = DefaultSceneValue;
            Scene3.Min = SceneMinimum;
            Scene3.Max = SceneMaximum;
            Scene3.Value = DefaultSceneValue;
            Scene4.Min = SceneMinimum;
            Scene4.Max = SceneMaximum;
            Scene4.Value = DefaultSceneValue;
            Scene5.Min = SceneMinimum;
            Scene5.Max = SceneMaximum;
            Scene5.Value = DefaultSceneValue;
            Scene6.Min = SceneMinimum;
            Scene6.Max = SceneMaximum;
            Scene6.Value = DefaultSceneValue;
            Scene7.Min = SceneMinimum;
            Scene7.Max = SceneMaximum;
            Scene7.Value = DefaultSceneValue;
            Scene8.Min = SceneMinimum;
            Scene8.Max = SceneMaximum;
            Scene8.Value = DefaultSceneValue;
            Scene9.Min = SceneMinimum;
            Scene9.Max = SceneMaximum;
            Scene9.Value = DefaultSceneValue;
            Scene10.Min = SceneMinimum;
            Scene10.Max = SceneMaximum;
            Scene10.Value = DefaultSceneValue;
            Scene11.Min = SceneMinimum;
            Scene11.Max = SceneMaximum;
            Scene11.Value = DefaultSceneValue;
            Scene12.Min = SceneMinimum;
            Scene12.Max = SceneMaximum;
            Scene12.Value = DefaultSceneValue;
            Scene13.Min = SceneMinimum;
            Scene13.Max = SceneMaximum;
            Scene13.Value = DefaultSceneValue;
            Scene14.Min = SceneMinimum;
            Scene14.Max = SceneMaximum;
            Scene14.Value = DefaultSceneValue;
            Scene15.Min = SceneMinimum;
            Scene15.Max = SceneMaximum;
            Scene15.Value = DefaultSceneValue;
        }

        /// <summary>
        /// Getter half of the flag mapping: group number 0 maps to the most significant bit and 15
        /// to the least. For example, group 3 gives 2^(15-3) = 4096, so the flag reads true when
        /// bit 12 of GearGroups.Value is set.
        /// </summary>
        private bool ConvertGearGroupsWordToBinaryValue(int groupNumber)
        {
            // Math.Pow returns a double, and the cast turns it into an integer mask with a single
            // bit set for group numbers 0 to 15.
            int mask = (int)Math.Pow(2, 15 - groupNumber);

            // The masked word is compared against BinaryConvertZero rather than tested for
            // equality with the mask.
            return (GearGroups.Value & mask) > BinaryConvertZero;
        }

        /// <summary>
        /// Setter overload, chosen by the extra bool argument. It reads GearGroups.Value, changes
        /// one bit, and writes the whole word back through the Value setter.
        /// </summary>
        private void ConvertGearGroupsWordToBinaryValue(bool valueToSet, int groupNumber)
        {
            int mask;

            if (valueToSet)
            {
                // In C#, & binds more loosely than -, so this is (15 - groupNumber) &
                // GearGroupsBitMask. The subtraction happens first and the shift count is then
                // masked.
                mask = BinaryConvertOne << (15 - groupNumber & GearGroupsBitMask);

                //Bitwise OR to set the bit.
                GearGroups.Value = (UInt16)(GearGroups.Value | mask);
            }
            else
            {
                // Inverting the shifted bit yields a mask with every bit set except the target
                // one, so the AND below clears only that group and keeps the others.
                mask = ~(BinaryConvertOne << (15 - groupNumber & GearGroupsBitMask));

                //Bitwise AND to unset the bit.
                GearGroups.Value = (UInt16)(GearGroups.Value & mask);
            }
        }
    }
}
