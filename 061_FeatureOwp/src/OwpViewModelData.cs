/*
 * Holds the editable state of a feature made of child entries: the list of OwpFeature entries, two
 * flags and eight string parameters, four password fields and four verify fields. Each parameter's
 * dictionary key is the name of a ParamKeyType member, reached through GetParamKey and the
 * ParameterNames properties. The public constructor builds the parameters and then empties them;
 * Clone and Copy replace Features with cloned entries before running the base copy.
 * SetEnabledFeatures marks entries selected from a list of ids, then raises change events and
 * validates. ExtendedEquals compares the entry list and both flags.
 */
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.Validator;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureOwp
{
    public class OwpViewModelData : FeatureViewModel
    {
        #region Constructor/Clone

        /// <summary>
        /// InitializeParameterDictionary must run before ClearPasswords, because ClearPasswords
        /// indexes Parameters by key and would throw KeyNotFoundException on a missing entry.
        /// </summary>
        public OwpViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            ValidateModelDelegate = global::ViewModelValidator.ValidateViewModel;

            Features = new List<OwpFeature>();

            InitializeParameterDictionary();
            ClearPasswords();
        }

        /// <summary>
        /// Used only by Clone. Unlike the public constructor it does not call ClearPasswords.
        /// Features gets a new list holding each entry's Clone() result. The dictionary is rebuilt
        /// before base.Copy so that it exists when the base copy runs.
        /// </summary>
        private OwpViewModelData(OwpViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ValidateModelDelegate = global::ViewModelValidator.ValidateViewModel;

            Features = new List<OwpFeature>(model.Features.Select(x => x.Clone()));
            IsEnabledInDriver = model.IsEnabledInDriver;
            EnabledIsRead = model.EnabledIsRead;

            InitializeParameterDictionary();
            base.Copy(model);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The key, and parameter name, of a password or verify field.
        /// </summary>
        public static string GetParamKey(ParamKeyType keyType)
        {
            // Returns the enum member's name, so ParamKeyType.VerifyLevel2 gives "VerifyLevel2";
            // renaming a member changes the matching dictionary key.
            return keyType.ToString();
        }

        /// <summary>
        /// The setter is private; Copy and the constructors replace the whole list rather than
        /// editing it in place.
        /// </summary>
        public List<OwpFeature> Features { get; private set; }
        public bool EnabledIsRead { get; set; }
        public bool IsEnabledInDriver { get; set; }

        /// <summary>
        /// Each accessor casts the stored Parameter; it throws KeyNotFoundException if the key is
        /// absent and InvalidCastException if the entry is not a Parameter&lt;string&gt;.
        /// </summary>
        public Parameter<string> Password0 { get { return (Parameter<string>)Parameters[ParameterNames.PasswordParameter0]; } }
        public Parameter<string> Password1 { get { return (Parameter<string>)Parameters[ParameterNames.PasswordParameter1]; } }
        public Parameter<string> Password2 { get { return (Parameter<string>)Parameters[ParameterNames.PasswordParameter2]; } }
        public Parameter<string> Password3 { get { return (Parameter<string>)Parameters[ParameterNames.PasswordParameter3]; } }
        public Parameter<string> Verify0 { get { return (Parameter<string>)Parameters[ParameterNames.VerifyParameter0]; } }
        public Parameter<string> Verify1 { get { return (Parameter<string>)Parameters[ParameterNames.VerifyParameter1]; } }
        public Parameter<string> Verify2 { get { return (Parameter<string>)Parameters[ParameterNames.VerifyParameter2]; } }
        public Parameter<string> Verify3 { get { return (Parameter<string>)Parameters[ParameterNames.VerifyParameter3]; } }

        #endregion

        #region Overriden Methods

        /// <summary>
        ///     Clone the FeatureViewModel
        /// </summary>
        public override object Clone()
        {
            return new OwpViewModelData(this);
        }

        /// <summary>
        /// Example: entries A, Owp, B with ids {B} gives A false, Owp first false and then true
        /// because B's id is in the list, and B true. An empty id list leaves every entry
        /// unselected.
        /// </summary>
        public void SetEnabledFeatures(List<string> enabledFeatureIds, bool featuresReadFromDevice = false)
        {
            //set Owp.enabled to the appropriate value based on whether any of its child features are enabled
            foreach (var feature in Features)
            {
                // List<string>.Contains compares with default string equality, so ids must match
                // exactly, including case.
                var isEnabled = enabledFeatureIds.Contains(feature.FeatureId);
                feature.Selected = isEnabled;

                // Only the entry whose id equals FeatureSet.Owp.FeatureId goes on to the check
                // below.
                if (feature.FeatureId != FeatureSet.Owp.FeatureId)
                    continue;

                // Runs after the Owp entry's own Selected was set from the id list, so the Owp
                // entry ends up selected whenever any entry in Features is selected, even if its
                // id was absent; the check reads the id list, so entries later in the list count
                // before their own Selected is set.
                if (Features.Any(x => enabledFeatureIds.Contains(x.FeatureId)))
                    feature.Selected = true;
            }

            // The events and Validate run once, after every entry's Selected has been set.
            InvokeViewModelChanged(false);
            InvokeFeatureEnabledChanged();
            Validate();
        }

        #region Compare Feature ToConfiguration

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A null or differently typed argument makes the as-cast yield null, so the method
            // returns false without comparing parameters.
            var otherViewModel = other as OwpViewModelData;

            return otherViewModel != null &&
                EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        #endregion

        public override void Copy(FeatureViewModel model)
        {
            // A null argument also yields null here, so it gets the same ArgumentException as a
            // wrong type.
            var otherViewModel = model as OwpViewModelData;

            if (otherViewModel == null)
                throw new System.ArgumentException(string.Format(FeatureGenericStrings.Validator_ViewModelTypeIncorrect, "Owp"));

            Features = new List<OwpFeature>(otherViewModel.Features.Select(x => x.Clone()));
            IsEnabledInDriver = otherViewModel.IsEnabledInDriver;
            EnabledIsRead = otherViewModel.EnabledIsRead;

            base.Copy(model); //must be at this spot so that Features is set before calling base method. When base.Copy makes the call to ValidateFeature, we need Features to already be set for boolean logic to work properly
            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// SequenceEqual compares entries pairwise using OwpFeature's Equals. The same entries in a
        /// different order are therefore unequal, as are lists of different lengths.
        /// </summary>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            var otherViewModel = other as OwpViewModelData;
            if (otherViewModel == null)
                return false;

            if (!Features.SequenceEqual(otherViewModel.Features))
                return false;

            if (IsEnabledInDriver != otherViewModel.IsEnabledInDriver)
                return false;

            return EnabledIsRead == otherViewModel.EnabledIsRead;
        }

        /// <summary>
        /// Initialize all the parameters needed for this feature
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // Each parameter is named by its own key and starts as "". Assigning a new dictionary
            // discards any earlier parameters and their values, so calling this after setup resets
            // all eight fields.
            Parameters = new Dictionary<string, Parameter>
            {
                {ParameterNames.PasswordParameter0, new Parameter<string>(ParameterNames.PasswordParameter0, "")},
                {ParameterNames.PasswordParameter1, new Parameter<string>(ParameterNames.PasswordParameter1, "")},
                {ParameterNames.PasswordParameter2, new Parameter<string>(ParameterNames.PasswordParameter2, "")},
                {ParameterNames.PasswordParameter3, new Parameter<string>(ParameterNames.PasswordParameter3, "")},
                {ParameterNames.VerifyParameter0, new Parameter<string>(ParameterNames.VerifyParameter0, "")},
                {ParameterNames.VerifyParameter1, new Parameter<string>(ParameterNames.VerifyParameter1, "")},
                {ParameterNames.VerifyParameter2, new Parameter<string>(ParameterNames.VerifyParameter2, "")},
                {ParameterNames.VerifyParameter3, new Parameter<string>(ParameterNames.VerifyParameter3, "")}
            };
        }

        #endregion

        /// <summary>
        /// Disable the feature and clear all passwords and verify fields
        /// </summary>
        private void ClearPasswords()
        {
            // Called only from the public constructor, after InitializeParameterDictionary has
            // created all eight keys this method indexes.
            _enabled = false;

            ((Parameter<string>)Parameters[ParameterNames.PasswordParameter0]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterNames.PasswordParameter1]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterNames.PasswordParameter2]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterNames.PasswordParameter3]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterNames.VerifyParameter0]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterNames.VerifyParameter1]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterNames.VerifyParameter2]).Value = string.Empty;
            ((Parameter<string>)Parameters[ParameterNames.VerifyParameter3]).Value = string.Empty;
        }
    }
}
#region ParameterNames

/// <summary>
/// The password fields of the four levels and the fields that verify them.
/// </summary>
public enum ParamKeyType
{
    /// <summary>
    /// The member names themselves are the parameter keys, so the names matter for lookups, not the
    /// numeric values.
    /// </summary>
    PasswordLevel0,
    PasswordLevel1,
    PasswordLevel2,
    PasswordLevel3,
    VerifyLevel0,
    VerifyLevel1,
    VerifyLevel2,
    VerifyLevel3
}

/// <summary>
/// Each property recomputes its key on every access through GetParamKey, so the keys always follow
/// the ParamKeyType member names.
/// </summary>
internal static class ParameterNames
{
    public static string PasswordParameter0
    {
        get { return FeatureOwp.OwpViewModelData.GetParamKey(ParamKeyType.PasswordLevel0); }
    }
    public static string PasswordParameter1 
    {
        get { return FeatureOwp.OwpViewModelData.GetParamKey(ParamKeyType.PasswordLevel1); }
    }
    public static string PasswordParameter2
    {
        get { return FeatureOwp.OwpViewModelData.GetParamKey(ParamKeyType.PasswordLevel2); }
    }
    public static string PasswordParameter3
    {
        get { return FeatureOwp.OwpViewModelData.GetParamKey(ParamKeyType.PasswordLevel3); }
    }
    public static string VerifyParameter0
    {
        get { return FeatureOwp.OwpViewModelData.GetParamKey(ParamKeyType.VerifyLevel0); }
    }
    public static string VerifyParameter1
    {
        get { return FeatureOwp.OwpViewModelData.GetParamKey(ParamKeyType.VerifyLevel1); }
    }
    public static string VerifyParameter2
    {
        get { return FeatureOwp.OwpViewModelData.GetParamKey(ParamKeyType.VerifyLevel2); }
    }
    public static string VerifyParameter3
    {
        get { return FeatureOwp.OwpViewModelData.GetParamKey(ParamKeyType.VerifyLevel3); }
    }
}

#endregion
