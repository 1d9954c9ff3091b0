/*
 * Abstract base for feature view models that adds a settable FullFunctionality flag and requires
 * each subclass to supply its own Clone and device comparison.
 */
namespace FeaturesHandler.ViewModel
{
    using FeatureGenerics.ViewModel;

    public abstract class FeatureViewModelWithFullFunctionality : FeatureViewModel
    {
        public bool FullFunctionality { get; set; }

        /// <summary>
        /// Redeclared abstract so every concrete subclass must implement its own copy.
        /// </summary>
        public abstract override object Clone();

        public abstract override bool EqualsViewModelFromDevice(FeatureViewModel other, 
                                                                bool compareEnable, 
                                                                bool compareConfiguration);

        /// <summary>
        /// Forwards its arguments; version defaults to 1 and the extension to null.
        /// </summary>
        protected FeatureViewModelWithFullFunctionality(string featureId, 
                                                        string readableName,
                                                       int featureVersion = 1, 
                                                       int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
        }
    }
}
