using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;

namespace FeaturesHandler.ViewModel
{
    /// <summary>
    /// Settings of one scene, held as a single container of five luminaire groups under the group
    /// data key; the scene number is fixed per instance and only changes through Copy.
    /// </summary>
    public class ActiLumeSceneViewModelData : FeatureViewModelWithFullFunctionality
    {
        #region Constants

        /// <summary>
        /// Fixes how many groups are created, given defaults and compared; a model without full
        /// functionality compares only the first four.
        /// </summary>
        protected const int NUMBER_OF_GROUPS = 5;

        #endregion

        #region Fields

        private int _scene;

        #endregion

        #region Constructors

        public ActiLumeSceneViewModelData(string featureId, string readableName, int scene, bool fullFunctionality, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            HasEnabled = false;
            FullFunctionality = fullFunctionality;
            _scene = scene;
            InitializeParameterDictionary();
        }

        /// <summary>
        /// Copy constructor for Clone: the dictionary has to exist before base.Copy so there are
        /// group parameters to copy into.
        /// </summary>
        private ActiLumeSceneViewModelData(ActiLumeSceneViewModelData model) 
            : base(model.FeatureId, model.ReadableName, model.FeatureVersion, model.FeatureIdExtension)
        {
            _scene = model.Scene;
            FullFunctionality = model.FullFunctionality;
            InitializeParameterDictionary();
            base.Copy(model);
        }

        #endregion

        #region Properties

        /// <summary>
        /// The scene.
        /// </summary>
        public int Scene => _scene;

        /// <summary>
        /// The group data models.
        /// </summary>
        public ContainerParameter<ActiLumeSceneGroupData> GroupData => (ContainerParameter<ActiLumeSceneGroupData>)Parameters[Constants.ActiLume.ActiLumeSceneViewModelDataKeys.GROUP_DATA];

        /// <summary>
        /// Default values for Enable Daylight and Override Daylight based on device type
        /// </summary>
        public IActiLumeSceneDeviceSpecificDefaults DeviceSpecificDefaults
        {
            // Write-only; overwrites all five groups with the defaults for this scene, so it must
            // be set after the scene number is known and replaces any values already entered.
            set
            {
                for (int i = 0; i < NUMBER_OF_GROUPS; i++)
                {
                    GroupData.Parameters[i].EnableDaylight.Value = value.GetEnableDaylight(_scene, i);
                    GroupData.Parameters[i].OverrideDaylight.Value = value.GetOverrideDaylight(_scene, i);
                    GroupData.Parameters[i].DimLevel.Value = value.GetDimLevel(_scene, i);
                }
            }
        }

        #endregion
 
        #region Methods
        
        #region ViewModelGeneric
        
        /// <summary>
        /// Clone method for the object
        /// </summary>
        /// <returns>A new copy of the object.</returns>
        public override object Clone() => new ActiLumeSceneViewModelData(this);

        /// <summary>
        /// Compares if this object is equal to another given ViewModelData item.
        /// </summary>
        /// <param name="other">
        /// The object to compare to.
        /// </param>
        /// <param name="compareEnable">
        /// if the enable state should be evaluated or not.
        /// </param>
        /// <param name="compareConfiguration">
        /// If the configuration values should be evaluated or not.
        /// </param>
        /// <returns>
        /// True if the two objects are identical or not.
        /// </returns>
        public override bool EqualsViewModelFromDevice(FeatureViewModel other, bool compareEnable, bool compareConfiguration)
        {
            // A model of another type is never equal, even when the group values match.
            ActiLumeSceneViewModelData o = other as ActiLumeSceneViewModelData;
            if (o == null)
            {
                return false;
            }
            
            bool retVal = HasEnabled == o.HasEnabled;
            retVal &= FeatureVersion == o.FeatureVersion;
            retVal &= Scene == o.Scene;
            retVal &= FullFunctionality == o.FullFunctionality;

            //The equality between parameters in the individual models will check childs
            //if the compareEnable/compareConfiguration is not correctly set up false can be return
            //from the child comparision despite it actually be the same.
            if (compareEnable)
            {
                retVal &= FeatureEnabled == o.FeatureEnabled;
            }
            if(compareConfiguration)
            {
                // Lists of different lengths count as unequal before any group is looked at.
                if (GroupData.Parameters.Count != o.GroupData.Parameters.Count)
                {
                    return false;
                }
                // Without full functionality the last group is left out of the comparison, e.g.
                // only groups 0 to 3 of 5.
                int numberOfGroups = FullFunctionality ? NUMBER_OF_GROUPS : NUMBER_OF_GROUPS - 1;
                //Is there enough parameter data to satisfy the number of groups
                if (GroupData.Parameters.Count < numberOfGroups)
                {
                    return false;
                }
                for (int i = 0; i < numberOfGroups; i++)
                {
                    ActiLumeSceneGroupData t = GroupData.Parameters[i];
                    ActiLumeSceneGroupData m = o.GroupData.Parameters[i];

                    // Group equality covers all three values whatever compareEnable says, so a
                    // caller must pass the flags that match what the device reports.
                    retVal &= t.DimLevel.Equals(m.DimLevel);
                    retVal &= t.OverrideDaylight.Equals(m.OverrideDaylight);
                    retVal &= t.EnableDaylight.Equals(m.EnableDaylight);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Copy from generic viewModel to this
        /// </summary>
        /// <param name="model">Medel to copy from</param>
        /// <exception cref="ArgumentException">If the view model types do not match</exception>
        public override void Copy(FeatureViewModel model)
        {
            // Only another scene model can be copied; any other type throws instead of copying
            // part of it.
            ActiLumeSceneViewModelData vm = model as ActiLumeSceneViewModelData;
            if(vm == null)
            {
                throw new ArgumentException(Constants.ActiLume.ActiLumeSceneViewModelDataKeys.INVALID_VIEWMODEL);
            }
            // Scene and full functionality are set before the base copy so listeners raised by the
            // change see the new values.
            _scene = vm.Scene;
            
            FullFunctionality = vm.FullFunctionality;

            base.Copy(vm);
            InvokeViewModelChanged(false);
        }

        /// <inheritdoc/>
        public override bool ExtendedEquals(FeatureViewModel other)
        {
            ActiLumeSceneViewModelData o = other as ActiLumeSceneViewModelData;
            if (o == null)
            {
                return false;
            }
            
            // Two models are the same feature only when they share both the functionality level
            // and the scene number; group values are not compared here.
            if (FullFunctionality == o.FullFunctionality)
            {
                return Scene == o.Scene;
            }
            else
            {
                return false;
            }
        }

        /// <inheritdoc />
        public sealed override void InitializeParameterDictionary()
        {
            // 5 groups
            ContainerParameter<ActiLumeSceneGroupData> groupData =
                new ContainerParameter<ActiLumeSceneGroupData>(Constants.ActiLume.ActiLumeSceneViewModelDataKeys.GROUP_DATA, string.Empty);
            // Always builds five fresh groups and replaces the whole dictionary, which drops any
            // earlier group objects.
            for (int i = 0; i < NUMBER_OF_GROUPS; i++)
            {
                groupData.Parameters.Add(new ActiLumeSceneGroupData());
            }
            Parameters = new Dictionary<string, Parameter>()
            {
                {Constants.ActiLume.ActiLumeSceneViewModelDataKeys.GROUP_DATA, groupData}
            };
        }
        #endregion ViewModelGeneric
        #endregion
    }
}
