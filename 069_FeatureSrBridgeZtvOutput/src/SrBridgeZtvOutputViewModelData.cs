/*
 * Holds a feature's settings: a byte that selects a curve, and a container of user-specified curve
 * points. Both constructors build the parameter dictionary first, because every property reads its
 * parameter from that dictionary by key. A new instance is filled from
 * SrBridgeZtvOutputViewModelDefaults. The copy constructor takes its values from another model
 * through base.Copy instead. ZtvCurveValidator supplies both the validation and the correction
 * delegates. When comparing against a device model, the user curves are ignored unless this
 * model's selection is the user-defined value 0xFF.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;
using Utility;

namespace FeatureSrBridgeZtvOutput
{
	public class SrBridgeZtvOutputViewModelData : FeatureViewModel
	{
        #region Constants

        /// <summary>
        /// Selection value that means the curve comes from UserSpecifiedCurves; it matches the 0xFF
        /// key in the defaults table.
        /// </summary>
        private const byte USER_SPECIFIED_CURVE = 0xFF;
        /// <summary>
        /// The default list in SrBridgeZtvOutputViewModelDefaults has exactly this many entries,
        /// 19.
        /// </summary>
        private const int MAX_NR_OF_USER_SPECIFIED_CURVES = 19;

        #endregion

        #region Constructors

        public SrBridgeZtvOutputViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist before the defaults are written; the properties look their
            // parameters up by key and would throw KeyNotFoundException otherwise.
            InitializeParameterDictionary();
            SetFeatureDefaultValues();
            ValidateModelDelegate = ZtvCurveValidator.ValidateViewModel;
            CorrectModelDelegate = ZtvCurveValidator.ValidateViewModelEntry;
        }

        /// <summary>
        /// Skips SetFeatureDefaultValues, so the curve container starts empty, and its contents
        /// afterwards depend only on base.Copy.
        /// </summary>
        public SrBridgeZtvOutputViewModelData(SrBridgeZtvOutputViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ValidateModelDelegate = ZtvCurveValidator.ValidateViewModel;
            CorrectModelDelegate = ZtvCurveValidator.ValidateViewModelEntry;
            InitializeParameterDictionary();
            base.Copy(model);
        }

        #endregion

        #region Properties
        public Parameter<byte> ZtvCurveSelection
        {
            get { return (Parameter<byte>)Parameters[Utility.FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection]; }
        }

        public int MaxNumberOfUserSpecifiedCurves
        {
            get { return MAX_NR_OF_USER_SPECIFIED_CURVES; }
        }

        public ContainerParameter<UserSpecifiedCurve> UserSpecifiedCurves
        {
            get { return (ContainerParameter<UserSpecifiedCurve>)Parameters[Utility.FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves]; }
        }
        #endregion

        #region Methods

        public override object Clone()
        {
            return new SrBridgeZtvOutputViewModelData(this);
        }

        public override void Copy(FeatureViewModel model)
        {
            // A model of any other type is rejected with ArgumentException before anything is
            // copied.
            var data = model as SrBridgeZtvOutputViewModelData;
            if (data == null)
                throw new ArgumentException("Model is not derived from feature view model.");

            base.Copy(model);

            // Fires the change notification after the copy is complete, even if no value actually
            // differed.
            InvokeViewModelChanged(forceFireEvent: true);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var otherFeature = other as SrBridgeZtvOutputViewModelData;
            if (otherFeature == null)
                throw new ArgumentException("Model is not derived from feature view model.");

            // Only this instance's selection is checked. At 0xFF the full comparison, curves
            // included, goes to EqualsWithParams. Otherwise the curves are excluded below.
            if (((byte) ZtvCurveSelection.Value).Equals(USER_SPECIFIED_CURVE))
                return EqualsWithParams(otherFeature, compareEnable, compareConfiguration);

            var equals = HasEnabled == otherFeature.HasEnabled;
            equals &= FeatureVersion == otherFeature.FeatureVersion;
            if (compareEnable)
                equals &= FeatureEnabled == otherFeature.FeatureEnabled;

            if (compareConfiguration)
                equals &= ParametersAreEqualExcept(new List<string> { Utility.FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves }, otherFeature);

            return equals;
        }

        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                {
                    Utility.FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection,
                    new Parameter<byte>(Utility.FeatureSet.SrBridgeZtvOutput.ZtvCurveSelection, Strings.CurveSelectionName)
                },
                {
                    Utility.FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves,
                    new ContainerParameter<UserSpecifiedCurve>(Utility.FeatureSet.SrBridgeZtvOutput.UserSpecifiedCurves, "")
                }
            };
        }
        #endregion

        #region Private

        private void SetFeatureDefaultValues()
        {

            HasEnabled = true;
            // Each ZtvCurves access builds a fresh dictionary. Its keys give Min 0 and Max 0xFF.
            ZtvCurveSelection.Value = SrBridgeZtvOutputViewModelDefaults.ZtvCurves.Keys.First();
            ZtvCurveSelection.Max =SrBridgeZtvOutputViewModelDefaults.ZtvCurves.Keys.Max();
            ZtvCurveSelection.Min = SrBridgeZtvOutputViewModelDefaults.ZtvCurves.Keys.Min();

            // Each tuple goes through the internal double constructor, which stores the voltage in
            // tenths. For example, (12, 0.1) becomes dim level 12 with voltage byte 1.
            foreach (var tpl in SrBridgeZtvOutputViewModelDefaults.DefaultUserSelectedCurve)
            {
                UserSpecifiedCurves.Parameters.Add(new UserSpecifiedCurve(tpl.Item1, tpl.Item2));
            }
        }

        #endregion
    }
}
