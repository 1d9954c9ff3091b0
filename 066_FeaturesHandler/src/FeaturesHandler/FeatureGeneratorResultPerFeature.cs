/*
 * Records whether one feature, identified by its id, succeeded, along with any error message.
 */
namespace FeaturesHandler
{
    public class FeatureGeneratorResultPerFeature
    {
        /// <summary>
        /// Chains to the three-argument constructor with an empty message, so ErrorMessage is empty
        /// here rather than null.
        /// </summary>
        internal FeatureGeneratorResultPerFeature(string featureId, bool succeeded)
            :this(featureId,succeeded,string.Empty)
        {
        }

        internal FeatureGeneratorResultPerFeature(string featureId, bool succeeded, string errorMessage)
        {
            FeatureId = featureId;
            Succeeded = succeeded;
            ErrorMessage = errorMessage;
        }

        public string FeatureId { get; internal set; }
        public bool Succeeded { get; internal set; }
        public string ErrorMessage { get; internal set; }
    }
}
