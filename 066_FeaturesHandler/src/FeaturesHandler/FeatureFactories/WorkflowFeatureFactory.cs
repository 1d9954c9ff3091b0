namespace FeaturesHandler.FeatureFactories
{
    /// <summary>
    ///     Factory for Workflow feature profiles
    /// </summary>
    public class WorkflowFeatureFactory : ExpertFeatureFactory
    {
        /// <summary>
        /// Only the profile differs from the expert factory; the feature set is built by the base
        /// class.
        /// </summary>
        protected override Utility.ApplicationProfile GetApplicationProfile()
        {
            return Utility.ApplicationProfile.Workflow;
        }
    }
}
