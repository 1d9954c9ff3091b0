using System.Collections.Generic;
using FeatureGenerics;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Scripts;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureAloMin
{
    #region ViewModel
    /// <summary>
    /// AloMin View Model class
    /// </summary>
    public sealed class AloMinViewModel : AloMinViewModelData
    {
        #region Constructors
        /// <summary>
        /// Constructor for AloMin View Model
        /// </summary>
        /// <param name="featureId">FeatureID of AloMin Feature</param>
        /// <param name="readableName">Name of Feature</param>
        /// <param name="featureVersion">Feature Version of AloMin Feature</param>
        /// <param name="featureIdExtension">Extension for updating feature version of AloMin Feature</param>
        public AloMinViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Subscribes in the constructor so that parameter changes raise events from the moment
            // the object exists.
            SubscribeEvents();
        }
        #endregion

        #region Public method
        /// <summary>
        /// Copy an <see cref="AloMinViewModel"/>.
        /// </summary>
        /// <param name="model">AloMinViewModel to be copied.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Events are turned off during the copy so that each parameter assignment does not
            // raise its own change; the Data base then raises a single InvokeViewModelChanged.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
        }
        #endregion
    }

    /// <summary>
    /// AloMin View Model Data class (name suffix 'Data' is necessary since several framework copy methods work with that name suffix).
    /// </summary>
    public class AloMinViewModelData : FeatureViewModel
    {
        #region Constructors
        /// <summary>
        /// Constructor for AloMin View Model
        /// </summary>
        /// <param name="featureId">FeatureID of AloMin Feature</param>
        /// <param name="readableName">Name of Feature</param>
        /// <param name="featureVersion">Feature Version of AloMin Feature</param>
        /// <param name="featureIdExtension">Extension for updating feature version of AloMin Feature</param>
        public AloMinViewModelData(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null) :
            base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // The dictionary must exist before the limits below are set, because they are reached
            // through Parameters.
            InitializeParameterDictionary();

            ((Parameter<int>)Parameters[ParameterNames.ValueKey]).Min = 0;
            ((Parameter<int>)Parameters[ParameterNames.ValueKey]).Max = FeatureSet.AloMin.AloMinValueMax;
            ((Parameter<int>)Parameters[ParameterNames.ValueKey]).Value = 0;
        }

        /// <summary>
        /// Private constructor for creation of Clone
        /// </summary>
        /// <param name="model">Model to be cloned</param>
        private AloMinViewModelData(AloMinViewModelData model) :
            base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            // A fresh dictionary is built for the clone so that it does not share Parameter
            // instances with the source. Only values come across through base.Copy, and this
            // subclass does not subscribe to events.
            InitializeParameterDictionary();

            // This calls the framework Copy directly, skipping this class's override, so cloning
            // does not raise InvokeViewModelChanged.
            base.Copy(model);
        }
        #endregion

        #region Public Property
        /// <summary>
        /// Gets or sets the AloMin value.
        /// </summary>
        public Parameter<int> AloMinValue
        { get { return (Parameter<int>)Parameters[ParameterNames.ValueKey]; } }
        #endregion

        #region Public Methods
        /// <summary>
        /// Clone method.
        /// </summary>
        /// <returns>Copy of the model</returns>
        public override object Clone()
        {
            // The clone is always the Data type, never AloMinViewModel, even when this instance is
            // an AloMinViewModel.
            return new AloMinViewModelData(this);
        }

        /// <summary>
        /// Compares Model read from device with another AloMin model.
        /// </summary>
        /// <param name="other">Other AloMin model</param>
        /// <param name="compareEnable">True to include parameter enable in compariosn</param>
        /// <param name="compareConfiguration">True to include parameter with IsOnlyForConfiguration set as true and
        /// that parameter is used to compare the configuration</param>
        /// <returns></returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            AloMinViewModelData otherModel = other as AloMinViewModelData;
            if (otherModel == null)
            {
                return false;
            }

            // The type check comes first so that a model of another feature counts as unequal
            // rather than being compared parameter by parameter.
            return EqualsWithParams(other, compareEnable, compareConfiguration);
        }

        /// <summary>
        /// Copy an <see cref="AloMinViewModelData"/>.
        /// </summary>
        /// <param name="model">AloMinViewModel to be copied.</param>
        public override void Copy(FeatureViewModel model)
        {
            // Change notification follows the copy, so listeners see the values that were copied
            // in.
            base.Copy(model);
            InvokeViewModelChanged(false);
        }
        #endregion

        #region Protected Methods
        /// <summary>
        /// Handles Parameter Changed in any Parameter in Paramter Dictionary.
        /// </summary>
        /// <param name="sender">Object that raised event</param>
        /// <param name="eventArgs">Event arguments</param>
        protected override void ParameterChanged(object sender, ParameterChangedEventArgs eventArgs)
        {
            // Change events are passed on only while FireEvents is set.
            if (FireEvents)
            {
                base.ParameterChanged(sender, eventArgs);
            }
        }

        /// <summary>
        /// Sealed because both constructors call it; an override would run before the derived
        /// constructor had finished.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            Dictionary<string, Parameter> parameterDict = new Dictionary<string, Parameter>();

            parameterDict.Add(ParameterNames.ValueKey, new Parameter<int>(ParameterNames.ValueKey, Strings.ValueLabel)
            {
                Unit = FeatureGenericStrings.ViewModel_Percentage,
            });

            Parameters = parameterDict;
        }
        #endregion

        /// <summary>
        /// The key is used both in the dictionary and by the AloMinValue property, so changing it
        /// in one place affects both.
        /// </summary>
        private static class ParameterNames
        {
            public static string ValueKey
            {
                get { return "AloMinValue"; }
            }
        }
    }
    #endregion

    #region Feature implementation
    /// <summary>
    /// AloMin Feature implementation class.
    /// </summary>
    public class FeatureAloMin : FeatureGenerics.Interfaces.IFeaturePlugin
    {
        #region IFeaturePlugin members
        /// <summary>
        /// Returns the FeatureId for this instance.
        /// </summary>
        public string FeatureId { get { return FeatureSet.AloMin.FeatureId; } }

        /// <summary>
        /// Returns the script for the given feature id.
        /// </summary>
        /// <param name="scriptId">FeatureId of feature for which to return matching script.</param>
        /// <param name="commManager">Communication manager of this device.</param>
        /// <returns>Script of this feature, or null if the id does not match.</returns>
        public FeatureScript GetScript(string scriptId, CommLayer.ICommunicationManager commManager)
        {
            if (scriptId == FeatureSet.AloMin.FeatureId)
            {
                return new AloMinDeviceScript(commManager);
            }

            return null;
        }

        /// <summary>
        /// Gets a ViewModel instance for this Feature.
        /// </summary>
        /// <returns>AloMinViewModel instance that implements FeatureViewModel class.</returns>
        public FeatureViewModel GetViewModel(int featureVersion, string featureId = null, string readableName = null)
        {
            // The featureId and readableName arguments are ignored; the feature's own id and short
            // name are always used.
            return new AloMinViewModel(FeatureSet.AloMin.FeatureId,
                                        FeatureSet.AloMin.ShortName,
                                        featureVersion);
        }

        /// <summary>
        /// Does nothing for this feature.
        /// </summary>
        /// <param name="properties">Properties of device</param>
        /// <param name="viewModel">ViewModel used to initialize</param>
        /// <param name="readNode"><see cref="NetworkNode"/> to use for reading and writing.</param>
        public void InitializeViewModel(DeviceLayerInterface.IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {

        }

        /// <summary>
        /// Returns an DataHandler instance of this Feature that uses the provided ViewModel instance.
        /// </summary>
        /// <param name="viewModel">ViewModel that the DataHandler must use to update its data from and save its data to.</param>
        /// <param name="featureSet">Optional feature list to be passed to <see cref="FeatureDataHandlerBase"/>.</param>
        /// <param name="privilegesData">Optional privilege data to be passed to <see cref="FeatureDataHandlerBase"/>.</param>
        /// <returns></returns>                               
        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet = null, PrivilegesData privilegesData = null)
        {
            // With "as", a model of any other type is passed to the handler as null.
            return new AloMinDataHandler(viewModel as AloMinViewModel);
        }
        #endregion
    }
    #endregion
}
