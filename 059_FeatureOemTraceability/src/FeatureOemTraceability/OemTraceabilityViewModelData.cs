/*
 * Holds the OEM traceability settings of one feature as typed Parameter objects keyed by
 * FeatureSet.OemTraceability names, each with a value and Min/Max bounds; for text parameters the
 * bounds are character lengths written as strings. The public constructor builds the parameter
 * dictionary, fills in defaults, attaches the validate and correct delegates, and then hooks the
 * boundary update onto FormatIdentifier. The private constructor behind Clone does the same
 * without the defaults, then pulls values from the source. The boundary update sets
 * AdditionalInfo's maximum length from the format identifier and FeatureVersion, and for formats 1
 * and 3 also the Cct and NominalLightOutput maxima. Copy and EqualsViewModelFromDevice add three
 * plain properties to what the base class copies or compares.
 */
using FeatureGenerics.ViewModel;
using FeatureSet = Utility.FeatureSet;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FeatureOemTraceability
{
    /// <summary>
    /// OEM Traceability view model data class
    /// </summary>
    public class OemTraceabilityViewModelData : FeatureViewModel
    {
        //The length of the AdditionalInfo
        private const string ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_1 = "42";
        /// <summary>
        /// Each value is a maximum AdditionalInfo length in characters, kept as a string because
        /// AdditionalInfo.Max takes a string. In every version format 1 is 31 characters shorter
        /// than format 0, for example 42 against 11 for version 1.
        /// </summary>
        private const string ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_1 = "11";
        private const string ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_2 = "81";
        private const string ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_2 = "50";
        private const string ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_3 = "101";
        private const string ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_3 = "70";
        /// <summary>
        /// A maximum of "0" switches AdditionalInfo off, so format 3 under version 3 (and under
        /// version 5 below) allows no additional text at all.
        /// </summary>
        private const string ADDITIONAL_INFO_FORMAT_3_MAX_LENGTH_VERSION_3 = "0";
        private const string ADDITIONAL_INFO_FORMAT_200_MAX_LENGTH_VERSION_3 = "20";
        private const string ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_4 = "236";
        private const string ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_4 = "205";
        private const string ADDITIONAL_INFO_FORMAT_3_MAX_LENGTH_VERSION_4 = "135";
        private const string ADDITIONAL_INFO_FORMAT_200_MAX_LENGTH_VERSION_4 = "155";
        /// <summary>
        /// Versions 5 and 6 repeat the limits of versions 3 and 4 for every format. For example,
        /// format 200 gives 20 under versions 3 and 5 and 155 under versions 4 and 6.
        /// </summary>
        private const string ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_5 = "101";
        private const string ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_5 = "70";
        private const string ADDITIONAL_INFO_FORMAT_3_MAX_LENGTH_VERSION_5 = "0";
        private const string ADDITIONAL_INFO_FORMAT_200_MAX_LENGTH_VERSION_5 = "20";
        private const string ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_6 = "236";
        private const string ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_6 = "205";
        private const string ADDITIONAL_INFO_FORMAT_3_MAX_LENGTH_VERSION_6 = "135";
        private const string ADDITIONAL_INFO_FORMAT_200_MAX_LENGTH_VERSION_6 = "155";
        /// <summary>
        /// The default Cct and NominalLightOutput maxima apply at start and whenever format 1 is
        /// chosen; the larger FORMAT_3 maxima apply only when format 3 is chosen.
        /// </summary>
        private const int CCT_DEFAULT_MAX_VALUE = 10000;
        private const int CCT_FORMAT_3_MAX_VALUE = 17000;
        /// <summary>
        /// 65535 and 16777215 are the largest unsigned 16-bit and 24-bit values.
        /// </summary>
        private const int NOMINAL_LIGHT_OUTPUT_DEFAULT_MAX_VALUE = 65535;
        private const int NOMINAL_LIGHT_OUTPUT_FORMAT_3_VALUE = 16777215;

        /// <summary>
        /// Format 0 is the only key of the default SupportedContentFormat. It is also the fallback
        /// the FormatIdentifier setter uses when asked for a format that is not supported.
        /// </summary>
        private const UInt16 DEFAULT_FORMAT_IDENTIFIER = 0x0000;
        /// <summary>
        /// Only its length, 4, is used, as both Min and Max of LuminaireDateOfManufacture, so that
        /// text must be exactly four characters long.
        /// </summary>
        private const string DEFAULT_DATE_MANUFACTURE = "0000";   

        /// <summary>
        /// The feature versions, the text length of a field that is switched off, and the GTIN's
        /// limit: its 13 digits and one more.
        /// </summary>
        private const int GENERIC_VERSION_ID_1 = 1;
        private const int GENERIC_VERSION_ID_2 = 2;
        private const int GENERIC_VERSION_ID_3 = 3;
        private const int GENERIC_VERSION_ID_4 = 4;
        private const int GENERIC_VERSION_ID_5 = 5;
        private const int GENERIC_VERSION_ID_6 = 6;
        private const string GENERIC_DISABLED_VALUE = "0";
        /// <summary>
        /// Used only as the GTIN's Max; the default GTIN "1234567890123" has 13 characters and fits
        /// within it.
        /// </summary>
        private const string GENERIC_MAX_WITHOUT_DEPENDABLE_VALUE = "14";

        /// <summary>
        /// Constructor
        /// </summary>
        public OemTraceabilityViewModelData(string featureId, string readableName, int featureVersion = GENERIC_VERSION_ID_1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist first, because InitializeDefaultValues and
            // RegisterBoundaryUpdate both look parameters up in it by key.
            InitializeParameterDictionary();

            // AdditionalInfo.Max starts at the version-1 length "42" whatever featureVersion is
            // passed in, and FormatIdentifier starts on 0.
            InitializeDefaultValues();

            // Both delegates point at shared ViewModelHelper methods rather than at instance code;
            // the private constructor sets the same pair.
            ValidateModelDelegate = ViewModelHelper.SaveViewModel;
            CorrectModelDelegate = ViewModelHelper.NormalizeModel;

            // Registered last, on the FormatIdentifier object now in Parameters. A later
            // InitializeParameterDictionary call would replace that object and drop the hook.
            RegisterBoundaryUpdate();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private OemTraceabilityViewModelData(OemTraceabilityViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // A clone is rebuilt in three steps: first the delegates and the three plain
            // properties, then a fresh parameter dictionary and hook, then base.Copy(model).
            // Unlike the public constructor, InitializeDefaultValues is never run here.
            ValidateModelDelegate = ViewModelHelper.SaveViewModel;
            CorrectModelDelegate = ViewModelHelper.NormalizeModel;

            // The dictionary reference is assigned, not duplicated, so the clone and its source
            // share one SupportedContentFormat.
            SupportedContentFormat = model.SupportedContentFormat;
            AdditionalInfoLength = model.AdditionalInfoLength;
            HasUseDeviceUid = model.HasUseDeviceUid;

            // Creates fresh Parameter objects, not the source's; they hold only what their
            // constructors set until base.Copy(model) runs below.
            InitializeParameterDictionary();

            // Must follow InitializeParameterDictionary above, which created the FormatIdentifier
            // parameter this hook is attached to.
            RegisterBoundaryUpdate();

            // base.Copy is called directly, not this class's Copy override. So
            // InvokeViewModelChanged is not raised during cloning and the three plain properties
            // are not assigned a second time.
            base.Copy(model);
        }

        #region public properties
        /// <summary>
        /// It is a Dictionary which contains the supported format identifier and the format defenation.
        /// </summary>
        public Dictionary<UInt16, String> SupportedContentFormat { get; set; }

        /// <summary>
        /// The length of the Additional info.
        /// </summary>
        public int AdditionalInfoLength { get; set; }

        /// <summary>
        /// A plain flag kept beside the UseDeviceUid parameter. It is false by default, carried
        /// over by Copy and by the private constructor, and it is the one non-parameter value that
        /// EqualsViewModelFromDevice compares.
        /// </summary>
        public bool HasUseDeviceUid { get; set; }

        /// <summary>
        /// Access the Gtin.
        /// It is the Global Trade Iteam Number assigned by the organization that makes the purchase
        /// </summary>
        public Parameter<string> Gtin
        {
            // Like every getter here, it indexes Parameters by its FeatureSet key and casts with
            // as, so a parameter of another type gives null instead of an exception. The default
            // value is the 13-character "1234567890123", within the Max of "14".
            get { return Parameters[FeatureSet.OemTraceability.OemGtin] as Parameter<string>; }
        }

        /// <summary>
        /// Access the IdentificationNumber.
        /// </summary>
        public Parameter<string> IdentificationNumber
        {
            // Starts switched off: Max and Min are both "0" and the value is empty.
            get { return Parameters[FeatureSet.OemTraceability.OemIdentificationNumber] as Parameter<string>; }
        }

        /// <summary>
        /// Access the FormatIdentifier.
        /// The Format Identifier defines the limits of the additional info.
        /// </summary>
        public Parameter<UInt16> FormatIdentifier
        {
            // The getter returns the live parameter. The setter reads only value.Value and writes
            // it into the existing object, so the Parameter instance in Parameters is never
            // replaced.
            get { return Parameters[FeatureSet.OemTraceability.FormatIdentifier] as Parameter<UInt16>; }
            set { Parameter<UInt16> formatIdentifier = (Parameters[FeatureSet.OemTraceability.FormatIdentifier] as Parameter<UInt16>);
                UInt16 selectedContentFormat;
                // An unsupported format falls back to key 0; with the default dictionary {0:
                // "81"}, setting 3 stores 0. If 0 is missing as well, First finds no match and
                // throws InvalidOperationException.
                if (SupportedContentFormat.ContainsKey(value.Value) == false)
                {
                    selectedContentFormat = this.SupportedContentFormat.Keys.First(f => f.Equals(DEFAULT_FORMAT_IDENTIFIER));
                }
                else
                {
                    selectedContentFormat = value.Value;
                }
                // Only Value changes here; Min and Max are not consulted, so a supported key is
                // written even if it lies outside them.
                formatIdentifier.Value = selectedContentFormat;
            }
        }

        /// <summary>
        /// Accesss the AdditionalInfo.
        /// The max length of the additional info depends on the format identifier and the feature version.
        /// </summary>
        public Parameter<string> AdditionalInfo
        {
            // Its Max, a length written as text, is rewritten by
            // UpdateBoundariesForAdditionalInfo. It starts at "42", and Min stays "0".
            get { return Parameters[FeatureSet.OemTraceability.AdditionalInfo] as Parameter<string>; }
        }

        /// <summary>
        /// Access the LuminaireColor.
        /// </summary>
        public Parameter<string> LuminaireColor
        {
            // Disabled by default: the value is empty and Max is "0".
            get { return Parameters[FeatureSet.OemTraceability.LuminaireColor] as Parameter<string>; }
        }

        /// <summary>
        /// Access the UseDeviceUid.
        /// </summary>
        public Parameter<bool> UseDeviceUid
        {
            // Bounds are false and true, and the default is false.
            get { return Parameters[FeatureSet.OemTraceability.UseDeviceUid] as Parameter<bool>; }
        }

        /// <summary>
        /// Access the LuminaireDateOfManufacture.
        /// </summary>
        public Parameter<string> LuminaireDateOfManufacture
        {
            // The default "1122" meets the exact four-character length, and the unit is
            // ViewModel_YYWW.
            get { return Parameters[FeatureSet.OemTraceability.LuminaireDateOfManufacture] as Parameter<string>; }
        }

        /// <summary>
        /// Access the LuminaireManufacturerName.
        /// </summary>
        public Parameter<string> LuminaireManufacturerName
        {
            // Empty and disabled by default, with Max "0", the same as LuminaireStyle.
            get { return Parameters[FeatureSet.OemTraceability.LuminaireManufacturerName] as Parameter<string>; }
        }

        /// <summary>
        /// Access the LuminaireStyle.
        /// </summary>
        public Parameter<string> LuminaireStyle
        {
            get { return Parameters[FeatureSet.OemTraceability.LuminaireStyle] as Parameter<string>; }
        }

        /// <summary>
        /// Access the NominalInputPower.
        /// </summary>
        public Parameter<int> NominalInputPower
        {
            // Defaults to 0 within 0..65535, with the unit ViewModel_Watts.
            get { return Parameters[FeatureSet.OemTraceability.NominalInputPower] as Parameter<int>; }
        }

        /// <summary>
        /// Access the MinAcMainsVoltage.
        /// </summary>
        public Parameter<int> MinAcMainsVoltage
        {
            // Its default and Min come from DataTables.GetInt(42) and its Max from
            // DataTables.GetInt(43). MaxAcMainsVoltage gets the same three values.
            get { return Parameters[FeatureSet.OemTraceability.MinAcMainsVoltage] as Parameter<int>; }
        }

        /// <summary>
        /// Access the MaxAcMainsVoltage.
        /// </summary>
        public Parameter<int> MaxAcMainsVoltage
        {
            // Starts with exactly the same value and bounds as MinAcMainsVoltage.
            get { return Parameters[FeatureSet.OemTraceability.MaxAcMainsVoltage] as Parameter<int>; }
        }

        /// <summary>
        /// Access the PowerMinDimLevel.
        /// </summary>
        public Parameter<int> PowerMinDimLevel
        {
            // Ranges from 0 to 65535, with unit ViewModel_Watts and default 0.
            get { return Parameters[FeatureSet.OemTraceability.PowerMinDimLevel] as Parameter<int>; }
        }

        /// <summary>
        /// Access the InputPowerAtNominalInputPower.
        /// </summary>
        public Parameter<int> InputPowerAtNominalInputPower
        {
            // A percentage from 0 up to DataTables.GetInt(44), the same upper bound that
            // InputPowerAtPhysicalMinLevel and Cri use.
            get { return Parameters[FeatureSet.OemTraceability.InputPowerAtNominalInputPower] as Parameter<int>; }
        }

        /// <summary>
        /// Access the InputPowerAtPhysicalMinLevel.
        /// </summary>
        public Parameter<int> InputPowerAtPhysicalMinLevel
        {
            get { return Parameters[FeatureSet.OemTraceability.InputPowerAtPhysicalMinLevel] as Parameter<int>; }
        }

        /// <summary>
        /// Access the DaliDimLevelPfZeroDotNine.
        /// </summary>
        public Parameter<int> DaliDimLevelPfZeroDotNine
        {
            // Ranges from 0 up to DataTables.GetInt(45). The upper bound is shared with the other
            // two power-factor dim levels and with DistributionType.
            get { return Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotNine] as Parameter<int>; }
        }

        /// <summary>
        /// Access the DaliDimLevelPfZeroDotEight.
        /// </summary>
        public Parameter<int> DaliDimLevelPfZeroDotEight
        {
            get { return Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotEight] as Parameter<int>; }
        }

        /// <summary>
        /// Access the DaliDimLevelPfZeroDotSeven.
        /// </summary>
        public Parameter<int> DaliDimLevelPfZeroDotSeven
        {
            get { return Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotSeven] as Parameter<int>; }
        }

        /// <summary>
        /// Access the LuminaireLightSource.
        /// </summary>
        public Parameter<int> LuminaireLightSource
        {
            // Ranges from 0 to 3, with default 0.
            get { return Parameters[FeatureSet.OemTraceability.LuminaireLightSource] as Parameter<int>; }
        }

        /// <summary>
        /// Accesss the LuminaireColorCode.
        /// </summary>
        public Parameter<int> LuminaireColorCode
        {
            // Ranges from 0 to 3 like LuminaireLightSource, with default 0.
            get { return Parameters[FeatureSet.OemTraceability.LuminaireColorCode] as Parameter<int>; }
        }

        /// <summary>
        /// Access the NominalLightOutput.
        /// </summary>
        public Parameter<int> NominalLightOutput
        {
            // Max is 65535 at start and for format 1, and 16777215 under format 3. Formats 0 and
            // 200 leave it as it was.
            get { return Parameters[FeatureSet.OemTraceability.NominalLightOutput] as Parameter<int>; }
        }

        /// <summary>
        /// Access the Cct.
        /// </summary>
        public Parameter<int> Cct
        {
            // Max is 10000 at start and for format 1, and 17000 under format 3. Formats 0 and 200
            // leave it unchanged, so switching from format 3 to format 0 keeps 17000.
            get { return Parameters[FeatureSet.OemTraceability.Cct] as Parameter<int>; }
        }

        /// <summary>
        /// Access the Cri.
        /// </summary>
        public Parameter<int> Cri
        {
            // Ranges from 0 up to DataTables.GetInt(44), with default 0.
            get { return Parameters[FeatureSet.OemTraceability.Cri] as Parameter<int>; }
        }

        /// <summary>
        /// Access the DistributionType.
        /// </summary>
        public Parameter<int> DistributionType
        {
            // Ranges from 0 up to DataTables.GetInt(45), with default 0.
            get { return Parameters[FeatureSet.OemTraceability.DistributionType] as Parameter<int>; }
        }

        /// <summary>
        /// Access the IndependentOccupancySensorPresent.
        /// </summary>
        public Parameter<bool> IndependentOccupancySensorPresent
        {
            // InitializeDefaultValues sets only its value, false; no Min or Max is assigned.
            get { return Parameters[FeatureSet.OemTraceability.IndependentOccupancySensorPresent] as Parameter<bool>; }
        }

        /// <summary>
        /// Access the LsiDevicePresent.
        /// </summary>
        public Parameter<bool> LsiDevicePresent
        {
            // Like IndependentOccupancySensorPresent, only the value false is set by default, with
            // no bounds.
            get { return Parameters[FeatureSet.OemTraceability.LsiDevicePresent] as Parameter<bool>; }
        }


        /// <summary>
        /// Access the ServiceTag.
        /// </summary>
        public Parameter<string> ServiceTag
        {
            // Empty and disabled by default, with Max "0".
            get { return Parameters[FeatureSet.OemTraceability.ServiceTag] as Parameter<string>; }
        }

        /// <summary>
        /// Access the LuminaireDesignation.
        /// </summary>
        public Parameter<string> LuminaireDesignation
        {
            get { return Parameters[FeatureSet.OemTraceability.LuminaireDesignation] as Parameter<string>; }
        }

        /// <summary>
        /// Access the LuminaireIdentification.
        /// </summary>
        public Parameter<string> LuminaireIdentification
        {
            // Empty and disabled by default, with Max "0", like ServiceTag and
            // LuminaireDesignation.
            get { return Parameters[FeatureSet.OemTraceability.LuminaireIdentification] as Parameter<string>; }
        }
        #endregion

        #region public methods
        /// <summary>
        /// Implementing <see cref="ICloneable.Clone()"/>.
        /// </summary>
        /// <returns>Returns a new OemTraceabilityViewModelData with all the current OemTraceabilityViewModelData properties.</returns>
        public override object Clone()
        {
            // Goes through the private copy constructor. The clone starts from its own newly built
            // Parameter objects but shares the SupportedContentFormat dictionary with this
            // instance.
            return new OemTraceabilityViewModelData(this);
        }

        /// <summary>
        /// Copies data from one model to a target model. The target model must have the same type as the source.
        /// </summary>
        /// <param name="model">The target model which must have the same type as the source model.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Data flows from the argument into this instance: the argument is the source.
            var sourceModel = model as OemTraceabilityViewModelData;

            if (sourceModel == null)
            {
                // An argument that is null or of another FeatureViewModel type is rejected before
                // anything on this instance changes.
                throw new ArgumentException("Both the target model and the source model must be of type OemTraceabilityViewModelData");
            }

            // This is a reference assignment, so after Copy both models share the same
            // SupportedContentFormat dictionary.
            this.SupportedContentFormat = sourceModel.SupportedContentFormat;
            this.AdditionalInfoLength = sourceModel.AdditionalInfoLength;
            this.HasUseDeviceUid = sourceModel.HasUseDeviceUid;

            // The plain properties are set before base.Copy, and the change notification is raised
            // only after both steps.
            base.Copy(model);

            // Raised once for the whole copy, after all values are in place.
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Compares this OemTraceabilityViewModelData with another FeatureViewModel.
        /// </summary>
        /// <param name="other"> The other FeatureViewModel.</param>
        /// <param name="compareEnable">Enables the values to be compared.</param>
        /// <param name="compareConfiguration">Configurations values to be compared.</param>
        /// <returns>true if the FeatureViewModel is equal with this instance with given other explicitly set to FeatureViewModel; otherwise, false.</returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // An argument that is null or of a different type counts as unequal.
            var otherModel = other as OemTraceabilityViewModelData;

            if (otherModel == null)
            {
                return false;
            };

            // HasUseDeviceUid is compared here, but SupportedContentFormat and
            // AdditionalInfoLength play no part in this comparison.
            if (this.HasUseDeviceUid != otherModel.HasUseDeviceUid)
            {
                return false;
            }

            // The rest is decided by base.EqualsWithParams, with both flags passed through
            // unchanged.
            return base.EqualsWithParams(otherModel, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Builds all 29 parameters afresh and replaces Parameters with them, dropping earlier
        /// values, bounds and the FormatIdentifier hook. Callers must therefore run
        /// RegisterBoundaryUpdate again afterwards, as both constructors do. It is sealed, so the
        /// constructors' call cannot reach a subclass override.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Each key must appear once, because the collection initializer calls Add, which
            // throws ArgumentException on a duplicate key. Parameters with a physical or date
            // meaning also get a Unit resource.
            Dictionary<string, Parameter> ParameterDictionary = new Dictionary<string, Parameter>()
            {
                { FeatureSet.OemTraceability.OemGtin, new Parameter<string>(FeatureSet.OemTraceability.OemGtin, Strings.ResourceText5) },
                { FeatureSet.OemTraceability.UseDeviceUid, new Parameter<bool>(FeatureSet.OemTraceability.UseDeviceUid, Strings.ResourceText5) },
                { FeatureSet.OemTraceability.LuminaireDateOfManufacture, new Parameter<string>(FeatureSet.OemTraceability.LuminaireDateOfManufacture, string.Empty)
                        {
                            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_YYWW
                        }
                },
                { FeatureSet.OemTraceability.LuminaireManufacturerName, new Parameter<string>(FeatureSet.OemTraceability.LuminaireManufacturerName, "") },
                { FeatureSet.OemTraceability.LuminaireStyle, new Parameter<string>(FeatureSet.OemTraceability.LuminaireStyle, "") },
                { FeatureSet.OemTraceability.OemIdentificationNumber, new Parameter<string>(FeatureSet.OemTraceability.OemIdentificationNumber, Strings.ResourceText6) },
                { FeatureSet.OemTraceability.FormatIdentifier, new Parameter<ushort>(FeatureSet.OemTraceability.FormatIdentifier, Strings.ResourceText4) },
                { FeatureSet.OemTraceability.AdditionalInfo, new Parameter<string>(FeatureSet.OemTraceability.AdditionalInfo, Strings.ResourceText3) },
                { FeatureSet.OemTraceability.LuminaireColor, new Parameter<string>(FeatureSet.OemTraceability.LuminaireColor, Strings.ResourceText7) },
                { FeatureSet.OemTraceability.NominalInputPower, new Parameter<int>(FeatureSet.OemTraceability.NominalInputPower, string.Empty)
                        {
                            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Watts
                        }
                },
                { FeatureSet.OemTraceability.MinAcMainsVoltage, new Parameter<int>(FeatureSet.OemTraceability.MinAcMainsVoltage, string.Empty)
                        {
                            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Volts
                        }
                },
                { FeatureSet.OemTraceability.MaxAcMainsVoltage, new Parameter<int>(FeatureSet.OemTraceability.MaxAcMainsVoltage, string.Empty)
                        {
                            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Volts
                        }
                },
                { FeatureSet.OemTraceability.PowerMinDimLevel, new Parameter<int>(FeatureSet.OemTraceability.PowerMinDimLevel, string.Empty)
                        {
                            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Watts
                        }
                },
                { FeatureSet.OemTraceability.InputPowerAtNominalInputPower, new Parameter<int>(FeatureSet.OemTraceability.InputPowerAtNominalInputPower, string.Empty)
                        {
                            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage
                        }
                },
                { FeatureSet.OemTraceability.InputPowerAtPhysicalMinLevel, new Parameter<int>(FeatureSet.OemTraceability.InputPowerAtPhysicalMinLevel, string.Empty)
                        {
                            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Percentage
                        }
                },
                { FeatureSet.OemTraceability.DaliDimLevelPfZeroDotNine, new Parameter<int>(FeatureSet.OemTraceability.DaliDimLevelPfZeroDotNine, string.Empty) },
                { FeatureSet.OemTraceability.DaliDimLevelPfZeroDotEight, new Parameter<int>(FeatureSet.OemTraceability.DaliDimLevelPfZeroDotEight, string.Empty) },
                { FeatureSet.OemTraceability.DaliDimLevelPfZeroDotSeven, new Parameter<int>(FeatureSet.OemTraceability.DaliDimLevelPfZeroDotSeven, string.Empty) },
                { FeatureSet.OemTraceability.LuminaireLightSource, new Parameter<int>(FeatureSet.OemTraceability.LuminaireLightSource, string.Empty) },
                { FeatureSet.OemTraceability.LuminaireColorCode, new Parameter<int>(FeatureSet.OemTraceability.LuminaireColorCode, Strings.ResourceText7) },
                { FeatureSet.OemTraceability.NominalLightOutput, new Parameter<int>(FeatureSet.OemTraceability.NominalLightOutput, string.Empty)
                        {
                            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Lumens
                        }
                },
                { FeatureSet.OemTraceability.Cct, new Parameter<int>(FeatureSet.OemTraceability.Cct, string.Empty)
                        {
                            Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Kelvin
                        }
                },
                { FeatureSet.OemTraceability.Cri, new Parameter<int>(FeatureSet.OemTraceability.Cri, string.Empty) },
                { FeatureSet.OemTraceability.DistributionType, new Parameter<int>(FeatureSet.OemTraceability.DistributionType, string.Empty) },
                { FeatureSet.OemTraceability.IndependentOccupancySensorPresent, new Parameter<bool>(FeatureSet.OemTraceability.IndependentOccupancySensorPresent, string.Empty) },
                { FeatureSet.OemTraceability.LsiDevicePresent, new Parameter<bool>(FeatureSet.OemTraceability.LsiDevicePresent, string.Empty) },
                { FeatureSet.OemTraceability.ServiceTag, new Parameter<string>(FeatureSet.OemTraceability.ServiceTag, string.Empty) },
                { FeatureSet.OemTraceability.LuminaireDesignation, new Parameter<string>(FeatureSet.OemTraceability.LuminaireDesignation, string.Empty) },
                { FeatureSet.OemTraceability.LuminaireIdentification, new Parameter<string>(FeatureSet.OemTraceability.LuminaireIdentification, string.Empty) }
            };

            // Assigned in one step, so Parameters is never seen holding a partly built set.
            Parameters = ParameterDictionary;
        }

        /// <summary>
        /// Gives every parameter a starting value, and all but the two presence flags a Min and
        /// Max. For text parameters Min and Max are lengths written as strings, and Max "0" marks a
        /// field that is switched off.
        /// </summary>
        private void InitializeDefaultValues()
        {
            this.HasUseDeviceUid = false;

            // One supported format, 0, mapped to the version-2 format-0 length "81". Only the keys
            // of this dictionary are read in this class.
            this.SupportedContentFormat = new Dictionary<UInt16, String>()
            {{DEFAULT_FORMAT_IDENTIFIER, ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_2}};
            // AdditionalInfoLength gets 42, the version-1 format-0 length, independent of the "81"
            // above and of featureVersion.
            this.AdditionalInfoLength = Convert.ToInt32(ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_1);

            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.OemGtin]).Max = GENERIC_MAX_WITHOUT_DEPENDABLE_VALUE;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.OemGtin]).Min = GENERIC_DISABLED_VALUE;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.OemGtin]).Value = "1234567890123";
            ((Parameter<bool>)Parameters[FeatureSet.OemTraceability.UseDeviceUid]).Min = false;
            ((Parameter<bool>)Parameters[FeatureSet.OemTraceability.UseDeviceUid]).Max = true;
            ((Parameter<bool>)Parameters[FeatureSet.OemTraceability.UseDeviceUid]).Value = false;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireDateOfManufacture]).Value = "1122";
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireDateOfManufacture]).Max = DEFAULT_DATE_MANUFACTURE.Length.ToString();
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireDateOfManufacture]).Min = DEFAULT_DATE_MANUFACTURE.Length.ToString();
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireManufacturerName]).Value = "";
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireManufacturerName]).Max = GENERIC_DISABLED_VALUE;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireManufacturerName]).Min = "0";
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireStyle]).Value = "";
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireStyle]).Max = GENERIC_DISABLED_VALUE;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireStyle]).Min = "0";
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.OemIdentificationNumber]).Max = GENERIC_DISABLED_VALUE;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.OemIdentificationNumber]).Min = "0";
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.OemIdentificationNumber]).Value = "";

            ((Parameter<UInt16>)Parameters[FeatureSet.OemTraceability.FormatIdentifier]).Max = this.SupportedContentFormat.Keys.Max();
            ((Parameter<UInt16>)Parameters[FeatureSet.OemTraceability.FormatIdentifier]).Min = this.SupportedContentFormat.Keys.Min();
            ((Parameter<UInt16>)Parameters[FeatureSet.OemTraceability.FormatIdentifier]).Value = this.SupportedContentFormat.Keys.Min();

            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.AdditionalInfo]).Value = string.Empty;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.AdditionalInfo]).Max = ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_1;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.AdditionalInfo]).Min = "0";

            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireColor]).Value = string.Empty;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireColor]).Max = GENERIC_DISABLED_VALUE;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireColor]).Min = "0";
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.ServiceTag]).Value = string.Empty;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.ServiceTag]).Max = GENERIC_DISABLED_VALUE;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.ServiceTag]).Min = "0";
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireDesignation]).Value = string.Empty;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireDesignation]).Max = GENERIC_DISABLED_VALUE;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireDesignation]).Min = "0";

            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.NominalInputPower]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.NominalInputPower]).Max = 65535;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.NominalInputPower]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.MinAcMainsVoltage]).Value = DataTables.GetInt(42);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.MinAcMainsVoltage]).Max = DataTables.GetInt(43);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.MinAcMainsVoltage]).Min = DataTables.GetInt(42);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.MaxAcMainsVoltage]).Value = DataTables.GetInt(42);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.MaxAcMainsVoltage]).Max = DataTables.GetInt(43);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.MaxAcMainsVoltage]).Min = DataTables.GetInt(42);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.PowerMinDimLevel]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.PowerMinDimLevel]).Max = 65535;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.PowerMinDimLevel]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.InputPowerAtNominalInputPower]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.InputPowerAtNominalInputPower]).Max = DataTables.GetInt(44);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.InputPowerAtNominalInputPower]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.InputPowerAtPhysicalMinLevel]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.InputPowerAtPhysicalMinLevel]).Max = DataTables.GetInt(44);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.InputPowerAtPhysicalMinLevel]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotNine]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotNine]).Max = DataTables.GetInt(45);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotNine]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotEight]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotEight]).Max = DataTables.GetInt(45);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotEight]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotSeven]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotSeven]).Max = DataTables.GetInt(45);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DaliDimLevelPfZeroDotSeven]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.LuminaireLightSource]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.LuminaireLightSource]).Max = 3;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.LuminaireLightSource]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.LuminaireColorCode]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.LuminaireColorCode]).Max = 3;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.LuminaireColorCode]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.NominalLightOutput]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.NominalLightOutput]).Max = NOMINAL_LIGHT_OUTPUT_DEFAULT_MAX_VALUE;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.NominalLightOutput]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.Cct]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.Cct]).Max = CCT_DEFAULT_MAX_VALUE;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.Cct]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.Cri]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.Cri]).Max = DataTables.GetInt(44);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.Cri]).Min = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DistributionType]).Value = 0;
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DistributionType]).Max = DataTables.GetInt(45);
            ((Parameter<int>)Parameters[FeatureSet.OemTraceability.DistributionType]).Min = 0;

            ((Parameter<bool>)Parameters[FeatureSet.OemTraceability.IndependentOccupancySensorPresent]).Value = false;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireIdentification]).Value = string.Empty;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireIdentification]).Max = GENERIC_DISABLED_VALUE;
            ((Parameter<string>)Parameters[FeatureSet.OemTraceability.LuminaireIdentification]).Min = "0";
            ((Parameter<bool>)Parameters[FeatureSet.OemTraceability.LsiDevicePresent]).Value = false;
        }

        /// <summary>
        /// Must run after every InitializeParameterDictionary, because it attaches the handler to
        /// the FormatIdentifier object that is in Parameters at that moment.
        /// </summary>
        private void RegisterBoundaryUpdate()
        {
            // Only the handler is assigned here; when UpdateBoundaries is invoked is decided by
            // the Parameter class.
            FormatIdentifier.UpdateBoundaries = UpdateBoundariesForAdditionalInfo;
        }
        #endregion

        #region Boundary correction

        /// <summary>
        /// Update the additional info boundaries for format 0
        /// </summary>
        private void CheckAdditionalInfoBoundViewDataVersion1()
        {
            // Format 0 limits by FeatureVersion: version 1 gives 42, 2 gives 81, 3 and 5 give 101,
            // and 4 gives 236. Any other version, including 6, falls to default and also gives
            // 236.
            switch (this.FeatureVersion)
            {
                case GENERIC_VERSION_ID_1:
                {
                    AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_1;

                    break;
                }
                case GENERIC_VERSION_ID_2:
                {
                    AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_2;

                    break;
                }
                case GENERIC_VERSION_ID_3:
                {
                    AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_3;

                    break;
                }
                case GENERIC_VERSION_ID_4:
                {
                    AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_4;

                    break;
                }
                case GENERIC_VERSION_ID_5:
                {
                    AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_5;

                    break;
                }
                // Versions 0 and above 6 land here as well and get the version-6 length.
                default:
                {
                    AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_0_MAX_LENGTH_VERSION_6;

                    break;
                }
            }
        }

        /// <summary>
        /// Update the boundaries for additional info
        /// </summary>
        private void UpdateBoundariesForAdditionalInfo()
        {
            // Several Max values change in one pass between SuspendEvents and ResumeEvents. No
            // branch returns early, so each one reaches ResumeEvents at the end.
            SuspendEvents();

            // Chooses by FormatIdentifier.Value: formats 0, 1, 3 and 200 have tables, and any
            // other format gets AdditionalInfo.Max "0".
            if (FormatIdentifier.Value == 0)
            {
                // Format 0 changes only AdditionalInfo.Max and leaves the Cct and
                // NominalLightOutput maxima as they were.
                CheckAdditionalInfoBoundViewDataVersion1();
            }
            else if (FormatIdentifier.Value == 1)   //Format 1
            {
                // Format 1 limits are format 0's minus 31 in every version, for example 236 − 31 =
                // 205 under version 4.
                switch (this.FeatureVersion)
                {
                    case GENERIC_VERSION_ID_1:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_1;

                        break;
                    }
                    case GENERIC_VERSION_ID_2:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_2;

                        break;
                    }
                    case GENERIC_VERSION_ID_3:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_3;

                        break;
                    }
                    case GENERIC_VERSION_ID_4:
                    {
                         AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_4;

                         break;
                    }
                    case GENERIC_VERSION_ID_5:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_5;

                        break;
                     }
                    case GENERIC_VERSION_ID_6:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_6;

                        break;
                    }
                    // Gives the same result as version 6, so versions outside 1..6 get 205.
                    default:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_1_MAX_LENGTH_VERSION_6;

                        break;
                    }
                }

                // Format 1 restores the default Cct and light-output maxima, undoing the larger
                // values a previous switch to format 3 set.
                Cct.Max = CCT_DEFAULT_MAX_VALUE;
                NominalLightOutput.Max = NOMINAL_LIGHT_OUTPUT_DEFAULT_MAX_VALUE;
            }
            else if (FormatIdentifier.Value == GENERIC_VERSION_ID_3)    //Format 3
            {
                // The branch test uses GENERIC_VERSION_ID_3 only for its value 3, the format
                // number. Versions 3 and 5 allow 0 characters, while 4 and 6 allow 135, which is
                // format 0's 236 less 101.
                switch (this.FeatureVersion)
                {
                    case GENERIC_VERSION_ID_3:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_3_MAX_LENGTH_VERSION_3;

                        break;
                    }
                    case GENERIC_VERSION_ID_4:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_3_MAX_LENGTH_VERSION_4;

                        break;
                    }
                    case GENERIC_VERSION_ID_5:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_3_MAX_LENGTH_VERSION_5;

                        break;
                    }
                    case GENERIC_VERSION_ID_6:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_3_MAX_LENGTH_VERSION_6;

                        break;
                    }
                    // Versions 1 and 2, and any above 6, reach default and get 135.
                    default:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_3_MAX_LENGTH_VERSION_6;

                        break;
                    }
                }

                // Format 3 is the only branch that raises Cct.Max to 17000 and
                // NominalLightOutput.Max to 16777215.
                Cct.Max = CCT_FORMAT_3_MAX_VALUE;
                NominalLightOutput.Max = NOMINAL_LIGHT_OUTPUT_FORMAT_3_VALUE;
            }
            else if (FormatIdentifier.Value == 200)    //Format 200
            {
                // Format 200 allows 20 characters under versions 3 and 5 and 155 under 4 and 6,
                // each 20 more than format 3 in the same version. Cct and NominalLightOutput
                // maxima are not touched.
                switch (this.FeatureVersion)
                {
                    case GENERIC_VERSION_ID_3:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_200_MAX_LENGTH_VERSION_3;

                        break;
                    }
                    case GENERIC_VERSION_ID_4:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_200_MAX_LENGTH_VERSION_4;

                        break;
                    }
                    case GENERIC_VERSION_ID_5:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_200_MAX_LENGTH_VERSION_5;

                        break;
                    }
                    case GENERIC_VERSION_ID_6:
                    {
                        AdditionalInfo.Max = ADDITIONAL_INFO_FORMAT_200_MAX_LENGTH_VERSION_6;

                        break;
                    }
                    // Versions 1 and 2, and any above 6, have no format-200 length, so
                    // AdditionalInfo is switched off with "0".
                    default:
                    {
                        AdditionalInfo.Max = "0";

                        break;
                    }
                }
            }
            else
            {
                // Unknown formats, for example 2, switch AdditionalInfo off, while the Cct and
                // NominalLightOutput maxima stay as they were.
                AdditionalInfo.Max = "0";
            }

            ResumeEvents();
        }        
        #endregion
    }
}
