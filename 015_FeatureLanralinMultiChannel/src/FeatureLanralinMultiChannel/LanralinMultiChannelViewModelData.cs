/*
 * Holds the settings for up to six channels: an active-channel count bounded from 1 to 6, a
 * container of per-channel LanralinChannel items, and overall sum limits. The count and the
 * channels live in the Parameters dictionary, while SumMinValue and SumMaxValue are plain
 * properties. Serialize, Copy and the equality methods each treat the sum limits separately. Clone
 * goes through a private copy constructor that rebuilds the dictionary and copies the parameters
 * from the source.
 */
using FeatureGenerics.ViewModel;
using System.Collections.Generic;
using System;
using FeatureGenerics.Validator;
using Utility;

namespace FeatureLanralinMultiChannel
{
    public class LanralinMultiChannelViewModelData : FeatureViewModel
    {
        private const int MIN_NUMBER_CHANNELS_SUPPORTED = 1;
        private const int MAX_NUMBER_CHANNELS_SUPPORTED = 6;
        private const int DEFAULT_MAX_NUMBER_ACTIVE_CHANNELS = 2;

        private const int DEFAULT_SUM_MIN_VALUE = 150;
        private const int DEFAULT_SUM_MAX_VALUE = 2000;
        private const int DEFAULT_MIN_VALUE = 150;
        private const int DEFAULT_MAX_VALUE = 2000;
        private const bool DEFAULT_FEATURE_ENABLED = false;

        #region Constructor
        public LanralinMultiChannelViewModelData(string featureId,
            string readableName,
            int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            InitializeParameterDictionary();

            CorrectModelDelegate = ChannelLimitRules.NormalizeChannels;
            ValidateModelDelegate = ChannelLimitRules.ValidateActiveChannels;

            // CorrectModel appends channels to Currents, so it runs only once, right after the
            // dictionary has been freshly built.
            CorrectModel();
        }

        #endregion

        #region Copy Constructor
        /// <summary>
        /// This constructor does not call CorrectModel, so Currents holds only what is copied from
        /// the source model and no default channels are added.
        /// </summary>
        private LanralinMultiChannelViewModelData(LanralinMultiChannelViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            InitializeParameterDictionary();
            (NumberOfActiveChannels as Parameter).Copy(model.NumberOfActiveChannels as Parameter);
            (Currents as Parameter).Copy(model.Currents as Parameter);

            SumMinValue = model.SumMinValue;
            SumMaxValue = model.SumMaxValue;

            CorrectModelDelegate = ChannelLimitRules.NormalizeChannels;
            ValidateModelDelegate = ChannelLimitRules.ValidateActiveChannels;

            base.Copy(model);

        }
        #endregion

        #region Parameters
        public int SumMaxValue { get; set; }
        public int SumMinValue { get; set; }

        /// <summary>
        /// Has no storage of its own; it reads and writes the Max of NumberOfActiveChannels.
        /// </summary>
        public int MaxNumberOfChannels {
            get { return NumberOfActiveChannels.Max; }
            set { NumberOfActiveChannels.Max = value; } 
        }

        public Parameter<int> NumberOfActiveChannels
        {
            get { return (Parameter<int>)Parameters[LanralinMultiChannelParameters.NumberOfActiveChannels]; }

        }

        public ContainerParameter<LanralinChannel> Currents
        {
            get { return (ContainerParameter<LanralinChannel>)Parameters[LanralinMultiChannelParameters.LanralinChannels]; }

        }



        #endregion

        #region SubModels
        #endregion

        #region IFeature Implementation

        /// <summary>
        /// Produces a single top-level item named after ReadableName, with an empty value. Its
        /// children are the enabled flag as "True" or "False", followed by each parameter in
        /// dictionary enumeration order. SumMinValue and SumMaxValue are not included.
        /// </summary>
        public override List<SerializedFeatureItemData> Serialize()
        {
            List<SerializedFeatureItemData> featuresData = new List<SerializedFeatureItemData>();

            SerializedFeatureItemData featureData = new SerializedFeatureItemData(ReadableName, "");

            featureData.ItemValues.Add(new SerializedFeatureItemData(Utility.FeatureSet.LanralinMultiChannel.Enabled, FeatureEnabled.ToString()));

            foreach (var pair in Parameters)
            {
                featureData.ItemValues.Add(pair.Value.Serialize());
            }

            featuresData.Add(featureData);

            return featuresData;
        }

        public override object Clone()
        {
            return new LanralinMultiChannelViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            LanralinMultiChannelViewModelData oOtherItem = other as LanralinMultiChannelViewModelData;

            if (oOtherItem == null)
            {
                return false;
            }

            bool res = HasEnabled == oOtherItem.HasEnabled && 
                        (FeatureVersion == oOtherItem.FeatureVersion);

            // This early return happens before res is checked. With compareEnable set and both
            // models disabled, the result is true even if HasEnabled or FeatureVersion differ.
            if (compareEnable && !FeatureEnabled && !oOtherItem.FeatureEnabled)
            {
                return true;
            }

            // The sum limits are compared only for a configuration comparison; otherwise only
            // HasEnabled, the version and the base parameter check decide.
            if (compareConfiguration)
            {
                res &= SumMaxValue == oOtherItem.SumMaxValue;
                res &= SumMinValue == oOtherItem.SumMinValue;
            }

            if (res)
            {
                return base.EqualsWithParams(oOtherItem, compareEnable, compareConfiguration);
            }

            return false;
        }

        public override void Copy(FeatureViewModel model)
        {
            // A direct cast, so a model of another type throws InvalidCastException instead of
            // producing false or null.
            LanralinMultiChannelViewModelData item = (LanralinMultiChannelViewModelData)model;

            base.Copy(item);

            SumMaxValue = item.SumMaxValue;
            SumMinValue = item.SumMinValue;

            InvokeViewModelChanged(false);
        }

        public override bool ExtendedEquals(FeatureViewModel other)
        {
            LanralinMultiChannelViewModelData oOtherItem = other as LanralinMultiChannelViewModelData;

            if (oOtherItem == null) 
            {
                return false;
            }

            // Only the Value of the count is compared, not its Min or Max.
            bool res = NumberOfActiveChannels.Value == oOtherItem.NumberOfActiveChannels.Value;
            res &= SumMaxValue == oOtherItem.SumMaxValue;
            res &= Currents.Equals(oOtherItem.Currents);
            res &= SumMinValue == oOtherItem.SumMinValue;

            return res;
        }

        #endregion

        /// <summary>
        /// Assigning a new dictionary replaces both parameters. Any earlier parameter objects, and
        /// any references to them, are no longer reached through Parameters.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Parameters = new Dictionary<string, Parameter>()
            {
                { LanralinMultiChannelParameters.NumberOfActiveChannels, new Parameter<int>(LanralinMultiChannelParameters.NumberOfActiveChannels, "") },
                { LanralinMultiChannelParameters.LanralinChannels, new ContainerParameter<LanralinChannel>(LanralinMultiChannelParameters.LanralinChannels, "") }
            };
        }

        private void CorrectModel()
        {
            // The defaults are: disabled, count minimum 1, count value 2, count maximum 6, and sum
            // limits of 150 and 2000.
            FeatureEnabled = DEFAULT_FEATURE_ENABLED;
            NumberOfActiveChannels.Min = MIN_NUMBER_CHANNELS_SUPPORTED;
            NumberOfActiveChannels.Value = DEFAULT_MAX_NUMBER_ACTIVE_CHANNELS;
            NumberOfActiveChannels.Max = MAX_NUMBER_CHANNELS_SUPPORTED;

            SumMinValue = DEFAULT_SUM_MIN_VALUE;
            SumMaxValue = DEFAULT_SUM_MAX_VALUE;

            // Adds six channels, each constructed with the arguments 150, 2000 and 150.
            for (int i=0; i < MAX_NUMBER_CHANNELS_SUPPORTED; i++)
            {
                Currents.Parameters.Add(new LanralinChannel(DEFAULT_MIN_VALUE, DEFAULT_MAX_VALUE, DEFAULT_MIN_VALUE));
            }
        }
    }
}
