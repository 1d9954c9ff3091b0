/*
 * Holds the coded light feature's state, an enabled flag that the public constructor sets to true,
 * and supports cloning, copying and device comparison through the generic feature view model base.
 */
using FeatureGenerics.ViewModel;

namespace FeatureCodedLight
{
    public class CodedLightViewModelData : FeatureViewModel
    {
        public CodedLightViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this._enabled = true;
        }

        /// <summary>
        /// Used by Clone: passes the identity fields to the base constructor, then copies the
        /// remaining state from the source model.
        /// </summary>
        private CodedLightViewModelData(CodedLightViewModelData model)
            : base(
                model.FeatureId,
                model.ReadableName,
                model.FeatureVersion,
                model.FeatureIdExtension)
        {
            base.Copy(model);
        }

        public override object Clone()
        {
            return new CodedLightViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A model of any other type is never treated as equal.
            if (!(other is CodedLightViewModelData model))
            {
                return false;
            }

            return base.EqualsWithParams(model, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            // Listeners are notified only after the copy has finished.
            this.InvokeViewModelChanged(false);
        }

        public override void InitializeParameterDictionary()
        {

        }
    }
}
