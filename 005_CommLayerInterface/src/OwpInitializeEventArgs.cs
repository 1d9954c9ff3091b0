/*
 * Passes the result and cancellation flag to StatusEventArgs and adds an optional FeatureResult,
 * which is null unless given.
 */
using NetworkLayout;

namespace CommLayerInterface
{
    public class OwpInitializeEventArgs : StatusEventArgs
    {
        public OwpInitializeEventArgs(bool result, FeatureResult featureResult = null, bool cancelled = false) : 
            base(result, cancelled)
        {
            FeatureResult = featureResult;
        }

        public FeatureResult FeatureResult { get; set; }
    }
}
