/*
 * Adds the coded-light injector and PWM features, built from the device settings, after the
 * inherited hook. It also reports a different profile, which the inherited CalmeVio script handler
 * receives as well.
 */
using System.Collections.Generic;
using Utility;

namespace FeaturesHandler.FeatureFactories
{
    public class ExpertFeatureFactory : AdvancedFeatureFactory
    {
        internal override void AddPlatformFeaturesWithSettings(List<IFeatureInfo> featureListToBuild, List<IFeatureSettings> deviceFeatures, DevicePrivileges privileges)
        {
            base.AddPlatformFeaturesWithSettings(featureListToBuild, deviceFeatures, privileges);
            List<IFeatures> featuresToAdd = new List<IFeatures>()
    {
        FeatureSet.CodedLightInjector,
            FeatureSet.CodedLightPwm
    };
            // Inherited builder; the list is passed by ref.
            BuildFeatures(featuresToAdd, ref featureListToBuild, deviceFeatures, privileges);
        }

        protected override ApplicationProfile GetApplicationProfile()
        {
            return (ApplicationProfile)ResourceReader.GetInt(4);
        }
    }
}
