/*
 * Holds the ALO feature's state as one integer parameter, limited by default to 0–3 and starting
 * at 3, plus the enabled flag from FeatureViewModel. The parameter lives in the Parameters
 * dictionary and AloValue is a typed view onto it, so InitializeParameterDictionary must run
 * before any access. Clone goes through a private constructor that builds its own dictionary
 * before copying.
 */
using DeviceLayerInterface.FeatureProperties;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System.Collections.Generic;
using Utility;

namespace FeatureAlo
{
    /// <summary>
    /// View model for the ALO feature
    /// </summary>
    public class AloViewModelData : FeatureViewModel
    {
        public AloViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();
            _enabled = false;
            Parameters[ParameterKeys.ValueParameterName].Min = 0;
            Parameters[ParameterKeys.ValueParameterName].Max = 3;
            Parameters[ParameterKeys.ValueParameterName].Value = 3;
        }

        private AloViewModelData(AloViewModelData model) : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            // The base Copy is called directly rather than the override, so cloning raises no
            // view-model-changed event.
            base.Copy(model);
        }

        #region Helper functions

        public override object Clone()
        {
            return new AloViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // Any other view model type compares unequal; matching types are compared on their
            // parameters by EqualsWithParams, limited by the two flags.
            var compareTo = other as AloViewModelData;
            if (compareTo == null)
                return false;

            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            // Listeners are notified only after the base copy has finished overwriting the values.
            InvokeViewModelChanged(false);
        }

        public sealed override void InitializeParameterDictionary()
        {
            // A new dictionary replaces Parameters wholesale, so calling this again discards the
            // earlier parameter and its limits.
            Dictionary<string, Parameter> parameters = new Dictionary<string, Parameter>();

            parameters.Add(ParameterKeys.ValueParameterName, new Parameter<int>(ParameterKeys.ValueParameterName, Strings.LocalizedText) { Unit = FeatureGenericStrings.ViewModel_Percentage });

            Parameters = parameters;
        }

        protected override void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            // With FireEvents off, parameter changes stop here and never reach the base handler.
            if (!FireEvents)
                return;

            base.ParameterChanged(sender, eventArgs);
        }

        #endregion Helper functions


        #region Parameter Properties

        public Parameter<int> AloValue => (Parameter<int>)Parameters[ParameterKeys.ValueParameterName];

        #endregion Parameter Properties

        private static class ParameterKeys
        {
            public static string ValueParameterName => "AloValue";
        }
    }
}
