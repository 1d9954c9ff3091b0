/*
 * Defines the view model for the amplitude dimming feature, which holds one values parameter plus
 * an integer minimum distance. The data class sets up the validation and normalization delegates
 * and the parameter dictionary. It also supplies cloning, copying and equality checks that take
 * the extra integer into account. The sealed subclass adds event subscription and drops it for the
 * length of a copy.
 */
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;

namespace FeatureAmpDim
{
    public class AmpDimViewModelData : FeatureViewModel
    {
        public AmpDimViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Every instance gets the same validator and normalizer from ViewModelValidator.
            ValidateModelDelegate = ViewModelValidator.ValidateViewModel;
            CorrectModelDelegate = ViewModelValidator.NormalizeViewModel;
            InitializeParameterDictionary();
            MinvaluesDistance = 0;
            _enabled = false;
        }

        /// <summary>
        /// Feature specific clone constructor
        /// </summary>
        /// <param name="model"></param>
        private AmpDimViewModelData(AmpDimViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            ValidateModelDelegate = ViewModelValidator.ValidateViewModel;
            CorrectModelDelegate = ViewModelValidator.NormalizeViewModel;
            InitializeParameterDictionary();
            // This calls base.Copy directly, not the override, so cloning does not raise
            // InvokeViewModelChanged.
            base.Copy(model);
            MinvaluesDistance = model.MinvaluesDistance;
        }

        public AmpDimValuesParameter Values
        {
            get
            {
                // The cast relies on InitializeParameterDictionary putting an
                // AmpDimValuesParameter under this key.
                return (AmpDimValuesParameter)this.Parameters[Utility.FeatureSet.AmpDimLed.Values];
            }
        }

        public int MinvaluesDistance
        {
            get;
            set;
        }

        public override object Clone()
        {
            // The private copy constructor always builds an AmpDimViewModelData. Cloning an
            // AmpDimViewModel therefore gives a base-type object with no event subscription.
            return new AmpDimViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var temp = other as AmpDimViewModelData;
            if (temp == null)
            {
                return false;
            }
            // A model of a different type is never equal. For matching types, the enable and
            // configuration flags are passed on to the shared parameter comparison.
            return this.EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        public override void Copy(FeatureViewModel model)
        {
            AmpDimViewModelData viewModel = model as AmpDimViewModelData;
            if (viewModel == null)
            {
                // Only models of this type can be copied, because MinvaluesDistance is not
                // available on other types.
                throw new System.ArgumentException("Invalid feature source model given");
            }

            this.MinvaluesDistance = viewModel.MinvaluesDistance;
            base.Copy(model);
            this.InvokeViewModelChanged(false);
        }

        public override bool ExtendedEquals(FeatureViewModel other)
        {
            AmpDimViewModelData temp = other as AmpDimViewModelData;
            if (temp == null)
            {
                return false;
            }
            // Beyond the type check, the only extra field compared is MinvaluesDistance.
            if (MinvaluesDistance != temp.MinvaluesDistance)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Sealed so that derived models cannot change the parameter set. It replaces the
        /// dictionary with a fresh one holding only the values parameter.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            this.Parameters = new System.Collections.Generic.Dictionary<string, Parameter>()
            {
                { Utility.FeatureSet.AmpDimLed.Values, new AmpDimValuesParameter() },
            };
        }
    }

    public sealed class AmpDimViewModel : AmpDimViewModelData
    {
        /// <summary>
        /// Default constructor of the feature view model
        /// </summary>
        /// <param name="featureId">Informal id of the feature</param>
        /// <param name="readableName">Human readable name of the feature displayed to end user</param>
        /// <param name="featureVersion">Version number of the feature</param>
        public AmpDimViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            this.SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            // While unsubscribed, the base Copy raises its own change notification. The call after
            // resubscribing raises it again, so that subscribed handlers see the copied state.
            this.UnsubscribeEvents();
            base.Copy(model);
            this.SubscribeEvents();
            this.InvokeViewModelChanged(false);
        }
    }
}
