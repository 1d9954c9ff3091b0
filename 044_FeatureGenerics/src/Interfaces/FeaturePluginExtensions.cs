using Utility;

namespace FeatureGenerics.Interfaces
{
    public static class FeaturePluginExtensions
    {
        /// <summary>
        /// Every plug-in supports every handler: its view model serializes itself
        /// (<see cref="ViewModel.FeatureViewModel.Serialize"/>) and its data handler gives its feature data.
        /// </summary>
        public static bool IsHandlerSupported(this IFeaturePlugin plugin, HandlerType handlerType)
        {
            return true;
        }
    }
}
