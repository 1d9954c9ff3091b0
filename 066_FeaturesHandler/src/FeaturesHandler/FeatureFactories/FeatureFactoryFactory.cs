using Utility;

namespace FeaturesHandler.FeatureFactories
{
    public static class FeatureFactoryFactory
    {
        public static IFeatureFactory GetFeatureFactory(ApplicationProfile applicationProfile = ApplicationProfile.LightDesigner)
        {
            // Every profile gets a factory (callers use it without a check): the expert one for the
            // profile matched below, the advanced one for LightDesigner and any other.
            IFeatureFactory factory = new AdvancedFeatureFactory();

            if ((int)applicationProfile == ResourceReader.GetInt(4))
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
