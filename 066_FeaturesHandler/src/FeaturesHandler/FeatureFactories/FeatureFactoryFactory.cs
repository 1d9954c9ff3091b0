using Utility;

namespace FeaturesHandler.FeatureFactories
{
    public static class FeatureFactoryFactory
    {
        public static IFeatureFactory GetFeatureFactory(ApplicationProfile applicationProfile = ApplicationProfile.LightDesigner)
        {
            // Any profile other than the two matched below leaves this null, so callers must check
            // the result.
            IFeatureFactory factory = null;

            if (applicationProfile == ApplicationProfile.LightDesigner)
            {
                factory = new AdvancedFeatureFactory();
            }
            else if ((int)applicationProfile == ResourceReader.GetInt(4))
            {
                factory = new ExpertFeatureFactory();
            }

            return factory;
        }

        public static IFeatureFactory GetWorkflowFeatureFactory()
        {
            return new WorkflowFeatureFactory();
        }
    }
}
