/*
 * Holds the CLO multichannel feature configuration: three integer limits (step, maximum burning
 * hours, maximum dim level) plus a parameter dictionary with an active-channel count and six
 * per-channel scene schedules. Both constructors build the dictionary before anything reads it,
 * because NumberOfChannels and the schedule properties have no fields of their own and look their
 * values up there. Clone, Copy and the copy constructor move the three limits directly and pass
 * the parameters to base.Copy. EqualsViewModelFromDevice compares in layers: version and
 * HasEnabled always, the enabled flag on request, then limits and parameters only when
 * configuration is compared.
 */
using DeviceLayerInterface.FeatureProperties;
using FeatureClo;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using Utility;
using FeatureGenerics.Validator;

namespace FeatureCloMultiChannel
{
    public class CloMultiChannelViewModelData : FeatureViewModel
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public CloMultiChannelViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // HasEnabled is one of the values EqualsViewModelFromDevice always compares, so a
            // device model must agree on it to be equal.
            HasEnabled = false;
            this.CorrectModelDelegate = ModelValidationHandlers.CorrectModel;
            this.ValidateModelDelegate = ModelValidationHandlers.ValidateModel;
            // This has to run before the NumberOfChannels assignment below, since that setter
            // writes into the NumberOfActiveChannels parameter held in the dictionary.
            this.InitializeParameterDictionary();
            MaxBurningHours = FeatureScoopConfigurationOffchannelScheduler.MAXSCOOPTIME;
            StepValue = FeatureScoopConfigurationOffchannelScheduler.STEPVALUE;
            MaxDimLevel = FeatureScoopConfigurationOffchannelScheduler.MAXPOWERLEVEL;
            // This assigns the same constant that InitializeParameterDictionary already gave as
            // the maximum of the active-channel parameter.
            NumberOfChannels = FeatureScoopConfigurationOffchannelScheduler.MAXNUMBEROFCHANNELS;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="model">Instance to copy from.</param>
        private CloMultiChannelViewModelData(CloMultiChannelViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {            
            // NumberOfChannels is not copied here because it lives in the parameter dictionary,
            // which base.Copy handles.
            StepValue = model.StepValue;
            MaxBurningHours = model.MaxBurningHours;
            MaxDimLevel = model.MaxDimLevel;

            this.CorrectModelDelegate = ModelValidationHandlers.CorrectModel;
            this.ValidateModelDelegate = ModelValidationHandlers.ValidateModel;
            this.InitializeParameterDictionary();
            // Because this calls base.Copy and not Copy, the override in this class is skipped
            // during construction, so no change notification is raised.
            base.Copy(model);
        }

        #region Feature Specific Properties

        /// <summary>
        /// Gets or Sets the step value
        /// </summary>
        public int StepValue
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or Sets the maximum burning hours
        /// </summary>
        public int MaxBurningHours
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or Sets the maximum dim level
        /// </summary>
        public int MaxDimLevel
        {
            get;
            set;
        }                

        /// <summary>
        /// Gets or Sets the number of channels controlled
        /// </summary>
        public byte NumberOfChannels
        {
            get
            {
                // This has no backing field: the channel count is the upper bound of the
                // active-channel parameter, so setting it changes the allowed range of that
                // parameter.
                return this.NumberOfActiveChannels.Max;
            }
            set
            {
                this.NumberOfActiveChannels.Max = value;
            }
        }

        #endregion
        
        #region Static Parameter Properties

        /// <summary>
        /// Gets the number of active channels
        /// </summary>
        public Parameter<byte> NumberOfActiveChannels
        {
            // The cast works because InitializeParameterDictionary stores a Parameter<byte> under
            // this key; replacing that entry with another type would make this getter throw.
            get { return (Parameter<byte>)this.Parameters[FeatureSet.CloMultiChannel.NumberOfActiveChannels]; }
        }

        /// <summary>
        /// Gets the schedule of channel one
        /// </summary>
        public ContainerParameter<CLOScene> ChannelOneSchedule
        {
            // Each channel has its own container under its own key, so the six schedules hold
            // separate scene lists.
            get { return (ContainerParameter<CLOScene>)this.Parameters[FeatureSet.CloMultiChannel.ChannelOneSettings]; }
        }
        /// <summary>
        /// Gets the schedule of channel two
        /// </summary>
        public ContainerParameter<CLOScene> ChannelTwoSchedule
        {
            get { return (ContainerParameter<CLOScene>)this.Parameters[FeatureSet.CloMultiChannel.ChannelTwoSettings]; }
        }
        /// <summary>
        /// Gets the schedule of channel three
        /// </summary>
        public ContainerParameter<CLOScene> ChannelThreeSchedule
        {
            get { return (ContainerParameter<CLOScene>)this.Parameters[FeatureSet.CloMultiChannel.ChannelThreeSettings]; }
        }
        /// <summary>
        /// Gets the schedule of channel four
        /// </summary>
        public ContainerParameter<CLOScene> ChannelFourSchedule
        {
            get { return (ContainerParameter<CLOScene>)this.Parameters[FeatureSet.CloMultiChannel.ChannelFourSettings]; }
        }
        /// <summary>
        /// Gets the schedule of channel five
        /// </summary>
        public ContainerParameter<CLOScene> ChannelFiveSchedule
        {
            get { return (ContainerParameter<CLOScene>)this.Parameters[FeatureSet.CloMultiChannel.ChannelFiveSettings]; }
        }
        /// <summary>
        /// Gets the schedule of channel six
        /// </summary>
        public ContainerParameter<CLOScene> ChannelSixSchedule
        {
            get { return (ContainerParameter<CLOScene>)this.Parameters[FeatureSet.CloMultiChannel.ChannelSixSettings]; }
        }
        #endregion
        
        #region AbstractImplementations

        public override object Clone()
        {
            // Goes through the private copy constructor, which builds a fresh dictionary before
            // copying, so the clone does not share the dictionary object with the source.
            return new CloMultiChannelViewModelData(this);
        }

        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            var otherOccupancyFeatureVm = other as CloMultiChannelViewModelData;

            // Any model of another type, or null, is treated as unequal and does not throw.
            if (otherOccupancyFeatureVm == null)
            {
                return (false);
            }
            var equality = ((this.HasEnabled == otherOccupancyFeatureVm.HasEnabled) && (this.FeatureVersion == otherOccupancyFeatureVm.FeatureVersion));
            if (compareEnable == true)
            {
                equality &= (this.FeatureEnabled == otherOccupancyFeatureVm.FeatureEnabled);
            }
            // With configuration excluded, only HasEnabled, version and optionally the enabled
            // flag decide the result.
            if (compareConfiguration == false)
            {
                return equality;
            }
            equality &= (this.StepValue == otherOccupancyFeatureVm.StepValue);
            equality &= (this.MaxBurningHours == otherOccupancyFeatureVm.MaxBurningHours);
            equality &= (this.MaxDimLevel == otherOccupancyFeatureVm.MaxDimLevel);
            // Parameters are compared last, and only when the scalar checks have already passed.
            return (equality && this.EqualsWithParams(otherOccupancyFeatureVm, compareEnable, compareConfiguration));
        }

        public override void Copy(FeatureViewModel model)
        {
            var copyModel = model as CloMultiChannelViewModelData;
            // A null model or a model of another feature type gives an ArgumentException, so mixed
            // feature types are never copied.
            if (copyModel == null)
            {
                throw (new ArgumentException(FeatureGenericStrings.Validator_ViewModelIsNull));
            }
            this.StepValue = copyModel.StepValue;
            this.MaxBurningHours = copyModel.MaxBurningHours;
            this.MaxDimLevel = copyModel.MaxDimLevel;
            // The change notification is raised only after both the limits and the parameters have
            // been copied, so listeners see the complete new state.
            base.Copy(copyModel);
            this.InvokeViewModelChanged(true);
        }

        /// <summary>
        /// Sealed, so the call from both constructors cannot reach an override in a derived class
        /// that has not finished construction.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // This replaces the whole dictionary, so any parameter objects and schedule entries
            // held before are dropped rather than cleared.
            this.Parameters = new Dictionary<string, Parameter>
                                          {
                                              {FeatureSet.CloMultiChannel.NumberOfActiveChannels , new Parameter<byte>(FeatureSet.CloMultiChannel.NumberOfActiveChannels, "")},
                                              {FeatureSet.CloMultiChannel.ChannelOneSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelOneSettings,"") }, 
                                              { FeatureSet.CloMultiChannel.ChannelTwoSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelTwoSettings, "") },
                                              { FeatureSet.CloMultiChannel.ChannelThreeSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelThreeSettings, "") }, 
                                              { FeatureSet.CloMultiChannel.ChannelFourSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelFourSettings, "") }, 
                                              { FeatureSet.CloMultiChannel.ChannelFiveSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelFiveSettings, "") }, 
                                              { FeatureSet.CloMultiChannel.ChannelSixSettings, new ContainerParameter<CLOScene>(FeatureSet.CloMultiChannel.ChannelSixSettings, "") },

                                           };
            // The count starts with a minimum, a default value and a maximum; the constructor's
            // NumberOfChannels assignment and the initializer later write to this same Max.
            NumberOfActiveChannels.Min = FeatureScoopScripts.MINVALUENUMBEROFACTIVESCHEDULERS;
            NumberOfActiveChannels.Value = FeatureScoopScripts.DEFAULTNUMBEROFACTIVESCHEDULERS;
            NumberOfActiveChannels.Max = FeatureScoopConfigurationOffchannelScheduler.MAXNUMBEROFCHANNELS;
        }

        #endregion
    }
}
