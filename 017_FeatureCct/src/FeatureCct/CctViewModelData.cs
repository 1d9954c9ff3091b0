/*
 * Holds the CCT state: an integer parameter cctValue with a Kelvin unit and a default range of 0
 * to 15, plus a CctModeValue and a CctList kept outside the parameter dictionary. Clone and Copy
 * carry the mode over and give the target its own copy of a non-null list. A null list stays null.
 */
using FeatureCct.Languages;
using FeatureGenerics.Interfaces;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using DeviceLayerInterface.FeatureProperties;
using DeviceLayerInterface;

namespace FeatureCct
{
    public class CctViewModelData : FeatureViewModel
    {
        public CctViewModelData(
            string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Parameters must exist before SetDefaultRange casts the cctValue entry.
            InitializeParameterDictionary();
            SetDefaultRange();
            CctList = new List<int>();
        }

        /// <summary>
        /// Copy constructor used by Clone; it skips SetDefaultRange, so a clone has whatever
        /// base.Copy supplies.
        /// </summary>
        private CctViewModelData(CctViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
            // The mode and the list are plain properties, not parameters, so base.Copy does not
            // carry them and they are set here.
            CctModeValue = model.CctModeValue;
            CctList = model.CctList is null ? null : new List<int>(model.CctList);
        }

        public CctMode CctModeValue { get; set; }

        /// <summary>
        /// The cast relies on the Parameter&lt;int&gt; entry built in
        /// InitializeParameterDictionary.
        /// </summary>
        public Parameter<int> CctValue
        {
            get { return (Parameter<int>)Parameters[CctParameters.CctValue]; }
        }

        public List<int> CctList { get; set; }

        public override object Clone()
        {
            return new CctViewModelData(this);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);

            // Non-CCT models still get the base copy; only the mode and the list are skipped.
            if (model is CctViewModelData cctModel)
            {
                CctModeValue = cctModel.CctModeValue;
                CctList = cctModel.CctList is null ? null : new List<int>(cctModel.CctList);
            }

            InvokeViewModelChanged(false);
        }

        public override bool EqualsViewModelFromDevice
            (FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var model = other as CctViewModelData;

            // Anything that is not CctViewModelData compares unequal. Otherwise the comparison
            // goes to EqualsWithParams.
            return model is null ? false : EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Replaces Parameters with a fresh dictionary, so earlier parameter objects and their
        /// ranges are dropped. The public constructor reapplies the range afterwards, while the
        /// copy constructor relies on base.Copy.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            var parameterList = new Dictionary<string, Parameter>()
            {
                { CctParameters.CctValue, new Parameter<int>(CctParameters.CctValue, "")
                {
                    Unit = FeatureGenerics.FeatureGenericStrings.ViewModel_Kelvin
                }}
            };

            Parameters = parameterList;
        }

        private void SetDefaultRange()
        {
            ((Parameter<int>)Parameters[CctParameters.CctValue]).Min = 0;
            ((Parameter<int>)Parameters[CctParameters.CctValue]).Max = 15;
        }

        /// <summary>
        /// The key also serves as the parameter's name.
        /// </summary>
        public static class CctParameters
        {
            public static string CctValue => "cctValue";
        }
    }
}
