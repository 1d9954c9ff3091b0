/*
 * Connects the MTP indoor feature to the generic feature framework. It reports the feature id,
 * builds the view model with its validator delegates and fills it from device properties through
 * the property mapper. It also creates the data handler for a view model and picks the device
 * script class for a requested script id. The class has no fields, so the framework can call each
 * member on its own without any shared state.
 */
using CommLayer;
using DeviceLayerInterface;
using FeatureGenerics.DataHandler;
using FeatureGenerics.Interfaces;
using FeatureGenerics.Scripts;
using static FeatureGenerics.Validator.ViewModelValidator;
using FeatureGenerics.ViewModel;
using NetworkLayout;
using Utility;

namespace FeatureMtpIndoor
{
    public class FeatureMtpIndoor : IFeaturePlugin
    {
        public string FeatureId
        {
            get
            {
                return FeatureSet.MtpIndoor.FeatureId;
            }
        }

        public FeatureDataHandlerBase GetDataHandler(FeatureViewModel viewModel, IFeatures featureSet, PrivilegesData privilegesData = null)
        {
            // A null feature set falls back to the MtpIndoor set. The view model is cast with as,
            // so a view model of another type reaches the handler as null.
            var MyFeatureSet = featureSet ?? FeatureSet.MtpIndoor;
            return new MtpIndoorDataHandler(viewModel as MTPIndoorViewModel, MyFeatureSet);
        }

        public FeatureScript GetScript(string scriptId, ICommunicationManager commManager)
        {
            // Each known script id maps to exactly one script class, and an id that matches none
            // of them yields null.
            if (scriptId == ScriptNames.ScriptId_Read_MtpIndoor)
            {
                return new DimmerTypeA(commManager);
            }
            else if (scriptId == ScriptNames.ScriptId_Read_MtpIndoor_notes)
            {
                return new DimmerTypeB(commManager);
            }
            else if (scriptId == ScriptNames.ScriptId_Write_MtpIndoor_HW)
            {
                return new ResistanceFeature(commManager);
            }
            else if (scriptId == ScriptNames.ScriptId_Write_MtpIndoor_SW)
            {
                return new EnabledFeature(commManager);
            }
            else if (scriptId == ScriptNames.ScriptId_Write_MtpIndoor_SW_notes)
            {
                return new NtcSettingFeature(commManager);
            }

            return null;
        }

        public FeatureViewModel GetViewModel(int featureVersion, string featureId, string readableName)
        {
            // The id and short name come from the MtpIndoor set and the version from
            // featureVersion. The two delegates send validation and correction to the schedule
            // validator.
            return new MTPIndoorViewModel(FeatureSet.MtpIndoor.FeatureId,
                                   FeatureSet.MtpIndoor.ShortName,
                                   new ValidateModel(MtpIndoorScheduleValidator.ValidateViewModel),
                                   new CorrectModel(MtpIndoorScheduleValidator.ValidateAndApplyViewModel), featureVersion);
        }

        public void InitializeViewModel(IDeviceProperties properties, FeatureViewModel viewModel, NetworkNode readNode = null)
        {
            MtpIndoorPropertyMapper.ApplyProperties(properties, viewModel);
        }
    }
}
