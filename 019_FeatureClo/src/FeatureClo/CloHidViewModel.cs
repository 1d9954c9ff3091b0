using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureClo
{
    /// <summary>
    /// View model for the CLO-HID feature: the enable state and a request to reset the counter.
    /// </summary>
    public class CloHidViewModelData : FeatureViewModel
    {
        public CloHidViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();
            _enabled = false;
            Reset.Value = false;
        }

        private CloHidViewModelData(CloHidViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            base.Copy(model);
        }

        public Parameter<bool> Reset => (Parameter<bool>)Parameters[FeatureSet.CloHid.ResetEnabled];

        public override object Clone()
        {
            return new CloHidViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            return other is CloHidViewModelData && EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>
            {
                { FeatureSet.CloHid.ResetEnabled, new Parameter<bool>(FeatureSet.CloHid.ResetEnabled, Strings.CloHidResetReadableName) }
            };
        }
    }

    public sealed class CloHidViewModel : CloHidViewModelData
    {
        public CloHidViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();

            InvokeViewModelChanged(true);
        }
    }
}
