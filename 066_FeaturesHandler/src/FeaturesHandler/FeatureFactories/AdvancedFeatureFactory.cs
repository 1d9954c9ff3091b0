/*
 * Builds the CalmeVio platform feature into a list the caller supplies. A link view model is
 * wrapped by a link data handler, and a script data handler wraps that together with the
 * privileges and this factory's profile; all of them go into one FeatureInfo. The settings-based
 * hook adds nothing here, and subclasses override it and the profile.
 */
using FeaturesHandler.DataHandler;
using FeaturesHandler.ViewModel;
using FeaturesHandler.ViewModelDefaults.DeviceSpecificDefaults;
using System.Collections.Generic;
using Utility;

namespace FeaturesHandler.FeatureFactories
{
    public class AdvancedFeatureFactory : AbstractFeatureFactory
    {
        internal override void AddPlatformFeatures(List<IFeatureInfo> featureListToBuild, DevicePrivileges privileges)
        {
            FactoryLinkViewModel viewModel = new FactoryLinkViewModel(FeatureSet.CalmeVio.FeatureId, FeatureSet.CalmeVio.ShortName, ResourceReader.GetInt(4), default(int?));
            FactoryLinkDataHandler dataHandler = new FactoryLinkDataHandler(viewModel);
            // Virtual call, so a subclass instance passes its own profile here.
            IScriptDataHandler scriptDataHandler = new ScriptDataHandler(dataHandler, privileges, GetApplicationProfile(), ResourceReader.GetInt(0) != 0);
            featureListToBuild.Add(new FeatureInfo(scriptDataHandler, dataHandler, FeatureSet.CalmeVio, viewModel, viewModel.FeatureVersion, privileges, default(int?), ResourceReader.GetInt(4) != 0, (FeatureType)ResourceReader.GetInt(0)));
        }

        internal override void AddPlatformFeaturesWithSettings(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
        }

        protected override ApplicationProfile GetApplicationProfile()
        {
            return (ApplicationProfile)ResourceReader.GetInt(0);
        }
    }
}
