using FeaturesHandler.ViewModelDefaults;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using System;
using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// Class for encapsulating ActiLume Wired Scene data.
    /// </summary>
    public class ActiLumeWiredSceneViewModelData : FeatureViewModelWithFullFunctionality
    {
        #region variables

        /// <summary>
        /// The number of groups for a Scene. The Wired Gear always has 5 groups per
        /// scene.
        /// </summary>
        protected const int NUMBER_OF_GROUPS = 5;

        /// <summary>
        /// The scene this ActiLume Wired Scene feature represents.
        /// </summary>
        private int _scene;

        #endregion

        #region constructor

        /// <summary>
        /// Initializes a new instance of the ActiLumeWiredSceneViewModelData class.
        /// </summary>
        /// <param name="featureId">The unique Id that defines this feature.</param>
        /// <param name="readableName">The name for this feature.</param>
        /// <param name="scene">The scene this Scene feature represents.</param>
        /// <param name="fullFunctionality">
        /// True if feature configuration is visible, false if not.
        /// </param>
        /// <param name="featureVersion">The version of the feature</param>
        /// <param name="featureIdExtension">The feature extension</param>
        public ActiLumeWiredSceneViewModelData(
            string featureId,
            string readableName,
            int scene,
            bool fullFunctionality,
            int featureVersion = 1,
            int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Scene features expose no enable switch, so HasEnabled stays false and is compared as
            // part of equality with other scene models.
            HasEnabled = false;

            _scene = scene;

            FullFunctionality = fullFunctionality;

            // The dictionary always holds exactly one container with NUMBER_OF_GROUPS group
            // entries, so GroupData and the indexed loops below can rely on indices 0 to 4.
            InitializeParameterDictionary();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="model">The model.</param>
        private ActiLumeWiredSceneViewModelData(ActiLumeWiredSceneViewModelData model)
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            _scene = model._scene;

            FullFunctionality = model.FullFunctionality;

            // The dictionary must exist before base.Copy runs, because the base copy fills values
            // into the parameters this call creates.
            InitializeParameterDictionary();

            base.Copy(model);
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the scene this ActiLume Wired Scene represents.
        /// </summary>
        public int Scene
        {
            get { return _scene; }
        }

        /// <summary>
        /// Gets the scene group data.
        /// </summary>
        public ContainerParameter<ActiLumeWiredSceneGroupData> GroupData
        {
            get
            {
                // The cast holds because InitializeParameterDictionary is sealed and always stores
                // a ContainerParameter under SceneGroupName.
                return (ContainerParameter<ActiLumeWiredSceneGroupData>)Parameters[ActiLumeWiredSceneViewModelDefaults.SceneGroupName];
            }
        }

        /// <summary>
        /// Sets the device specific defaults.
        /// </summary>
        public IActiLumeWiredSceneDeviceSpecificDefaults DeviceSpecificDefaults
        {
            set
            {
                // Each group takes its defaults from the scene and group index, for example scene
                // 2, group 4 reads GetDimLevel(2, 4) and GetDimBehavior(2, 4).
                for (int index = 0; index < NUMBER_OF_GROUPS; index += 1)
                {
                    ((Parameter<int>)GroupData.Parameters[index].DimLevel).Value = value.GetDimLevel(_scene, index);
                    GroupData.Parameters[index].DimBehavior.Value = value.GetDimBehavior(_scene, index);
                }
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// Clones the view model.
        /// </summary>
        /// <returns>The cloned view model.</returns>
        public override object Clone()
        {
            // The private copy constructor builds new group parameters and then copies values into
            // them, so the clone shares no group objects with this instance.
            return new ActiLumeWiredSceneViewModelData(this);
        }

        /// <summary>
        /// Equalses the view model from device.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <param name="compareEnable">if set to <c>true</c> [compare enable].</param>
        /// <param name="compareConfiguration">if set to <c>true</c> [compare configuration].</param>
        /// <returns></returns>
        public override bool EqualsViewModelFromDevice(
            FeatureViewModel other,
            bool compareEnable,
            bool compareConfiguration)
        {
            ActiLumeWiredSceneViewModelData otherViewModel = other as ActiLumeWiredSceneViewModelData;
            ActiLumeWiredSceneGroupData otherGroup;
            bool result;

            if (otherViewModel == null)
            {
                return false;
            }

            // The identity and flag checks are folded into one result with &= and do not return
            // early, so the group comparison still runs when they differ.
            result = FeatureVersion == otherViewModel.FeatureVersion
                && FeatureIdExtension == otherViewModel.FeatureIdExtension;

            result &= HasEnabled == otherViewModel.HasEnabled;

            result &= FullFunctionality == otherViewModel.FullFunctionality;
            result &= Scene == otherViewModel.Scene;

            if (compareConfiguration == true)
            {
                if (GroupData.Parameters.Count != otherViewModel.GroupData.Parameters.Count)
                {
                    return false;
                }
                // Without full functionality, only
                // FeaturesViewModelHandler.IndoorFullFunctionality groups are required to exist.
                // The loop below still compares every group that is present.
                int count = FullFunctionality == true
                    ? NUMBER_OF_GROUPS
                    : FeaturesViewModelHandler.IndoorFullFunctionality;

                if (GroupData.Parameters.Count < count)
                {
                    return false;
                }

                for (int index = 0; index < GroupData.Parameters.Count; index++)
                {
                    ActiLumeWiredSceneGroupData control = GroupData.Parameters[index];
                    otherGroup = otherViewModel.GroupData.Parameters[index];

                    result &= (control.DimBehavior.Equals(otherGroup.DimBehavior));

                    // The dim level only counts when the behaviour is the manual dim level value.
                    // With any other behaviour, two groups with different levels still compare as
                    // equal.
                    if (control.DimBehavior.Value == ActiLumeWiredSceneViewModelDefaults.ManualDimLevelValue)
                    {
                        result &= (control.DimLevel.Equals(otherGroup.DimLevel));
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies the specified model.
        /// </summary>
        /// <param name="model">The model.</param>
        /// <exception cref="System.ArgumentException">
        /// The 'model' does not match the type of 'ManualDimViewModel'
        /// </exception>
        public override void Copy(FeatureViewModel model)
        {
            ActiLumeWiredSceneViewModelData viewModel = model as ActiLumeWiredSceneViewModelData;

            if (viewModel == null)
            {
                // The message names a different type than the one checked. It is kept as is
                // because callers may match on the text.
                throw new ArgumentException("The 'model' does not match the type of 'ManualDimViewModel'");
            }

            // The scene number is copied as well, so after Copy this instance stands for the
            // source's scene.
            _scene = viewModel.Scene;

            FullFunctionality = viewModel.FullFunctionality;

            // The scene and the flag are set before base.Copy, so the change notification raised
            // afterwards reports the final state.
            base.Copy(viewModel);

            InvokeViewModelChanged(false);
        }

        /// <summary>
        /// Equalses the model to device.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns></returns>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            ActiLumeWiredSceneViewModelData otherViewModel = other as ActiLumeWiredSceneViewModelData;

            if (otherViewModel == null)
            {
                return false;
            }

            // This check covers only the flag and the scene. Group values are compared in
            // EqualsViewModelFromDevice.
            if (FullFunctionality != otherViewModel.FullFunctionality)
            {
                return false;
            }

            return Scene == otherViewModel.Scene;
        }

        /// <summary>
        /// Initializes the parameter dictionary.
        /// </summary>
        public sealed override void InitializeParameterDictionary()
        {
            // The container starts with exactly NUMBER_OF_GROUPS fresh groups. The other methods
            // index into it by position.
            ContainerParameter<ActiLumeWiredSceneGroupData> sceneGroup =
                new ContainerParameter<ActiLumeWiredSceneGroupData>(ActiLumeWiredSceneViewModelDefaults.SceneGroupName);
            for (int index = 0; index < NUMBER_OF_GROUPS; index += 1)
            {
                sceneGroup.Parameters.Add(new ActiLumeWiredSceneGroupData());
            }

            // This replaces the whole dictionary, so any parameters that existed before this call
            // are dropped.
            Parameters = new Dictionary<string, Parameter>
            {
                { ActiLumeWiredSceneViewModelDefaults.SceneGroupName, sceneGroup },
            };
        }

        #endregion
    }
}
