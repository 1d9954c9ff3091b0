/*
 * Holds a feature's lamp-selection settings as two entries in the inherited Parameters dictionary:
 * a container of LampSelection items and an integer index into it. The data class wires the
 * validator's delegates, builds the dictionary and bounds the index. The sealed subclass adds
 * event subscription around copying. Clone rebuilds a fresh dictionary before copying values, and
 * device comparison checks the enable flag and, on request, the configuration.
 */
using System.Linq;
using CommLayerInterface;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using FeatureGenerics.Validator;

namespace FeatureLampSelection
{
    public sealed class LampSelectionViewModel : LampSelectionViewModelData
    {
        public LampSelectionViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        /// <summary>
        /// Subscriptions are dropped before base.Copy and restored after it, so events raised while
        /// values are overwritten are not handled here. The change notification is then raised once
        /// with false.
        /// </summary>
        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            InvokeViewModelChanged(false);
        }
    }

    public class LampSelectionViewModelData : FeatureViewModel
    {
        /// <summary>
        /// With the single default lamp added by InitializeParameterDictionary, Max becomes 1 - 1 =
        /// 0, leaving 0 as the only index in range.
        /// </summary>
        public LampSelectionViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            ValidateModelDelegate = LampSelectionModelValidator.ValidateViewModel;
            CorrectModelDelegate = LampSelectionModelValidator.ValidateFeatureViewModel;
            InitializeParameterDictionary();

            //This causes the selected lamps to be limited by the length of the selectable lamps list
            //Finds the maximum value for the parameter by subtracting 1 from the max to account for there only 
            //Being an int limit as the index for the list instead of highest number

            ((Parameter<int>) Parameters["SelectedLampIndex"]).Max = (((ContainerParameter<LampSelection>) Parameters["SelectableLamps"]).Parameters.Count - 1);
            ((Parameter<int>)Parameters["SelectedLampIndex"]).Min = 0;
            ((Parameter<int>)Parameters["SelectedLampIndex"]).Value = 0;


        }

        //Lamp Selection
        private LampSelectionViewModelData(LampSelectionViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // The delegates and a new dictionary are set up before base.Copy, so the clone has its
            // own parameter objects to copy into. This constructor does not set the index bounds
            // itself.
            ValidateModelDelegate = LampSelectionModelValidator.ValidateViewModel;
            CorrectModelDelegate = LampSelectionModelValidator.ValidateFeatureViewModel;
            InitializeParameterDictionary();
            base.Copy(model);

        }

        public Parameter<int> SelectedLampIndex
        {
            get { return (Parameters["SelectedLampIndex"] as Parameter<int>); }
        }
        public ContainerParameter<LampSelection> SelectableLamps
        {
            get { return (Parameters["SelectableLamps"] as ContainerParameter<LampSelection>); }
        }

        /// <summary>
        /// Combines the base result with every container entry's IsValid using &amp;=, so one
        /// invalid lamp makes the whole model invalid. With no lamps, only the base result counts.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                bool returnValue = base.IsValid;
                foreach (LampSelection selectableLamp in (Parameters["SelectableLamps"] as ContainerParameter<LampSelection>).Parameters)
                {
                    returnValue &= selectableLamp.IsValid;
                }
                return returnValue;
            }
        }

        public override object Clone()
        {
            return new LampSelectionViewModelData(this);
        }

        /// <summary>
        /// Returns false for any model that is not a LampSelectionViewModelData. Otherwise the
        /// enable flag is always compared. With compareConfiguration, the index, the feature
        /// version and the lamp ids are compared as well.
        /// </summary>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {

            LampSelectionViewModelData otherData = other as LampSelectionViewModelData;

            if (otherData == null)
            {
                return false;
            }

            // "Default proved equal" to ensure that at least one evaluation is done
            bool returnValue = HasEnabled == otherData.HasEnabled;

            if(compareConfiguration)
            {
                returnValue &= SelectedLampIndex.Value == otherData.SelectedLampIndex.Value;
                returnValue &= FeatureVersion == otherData.FeatureVersion;

                // Check that every selectable lamp id is present in the other model
                foreach (LampSelection selectableLamp in SelectableLamps.Parameters)
                {
                    // The check runs one way only: each lamp id here must appear in the other
                    // model, but lamps found only in the other model do not change the result.
                    returnValue &= otherData.SelectableLamps.Parameters.Any(x => x.Id.Value == selectableLamp.Id.Value);
                }
            }
           


            return returnValue;
        }

        public override void Copy(FeatureViewModel model)
        {
            base.Copy(model);
            InvokeViewModelChanged(false);

        }

        /// <summary>
        /// Replaces the whole dictionary, so earlier parameters are discarded. The key strings must
        /// match those that the properties and constructors use to cast entries by name.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            ContainerParameter<LampSelection> lampSelectionContainer = new ContainerParameter<LampSelection>("SelectableLamps", Strings.DescriptionText);
            lampSelectionContainer.Parameters.Add(new LampSelection());

            Parameters = new System.Collections.Generic.Dictionary<string, Parameter>
                {
                    { "SelectableLamps", lampSelectionContainer},
                    {"SelectedLampIndex",new Parameter<int>("SelectedLampIndex", Strings.HeaderText)}
                };
        }
    }
}
