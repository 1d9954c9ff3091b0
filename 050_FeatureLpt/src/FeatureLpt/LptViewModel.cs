using System.Linq;
using FeatureGenerics;
using FeatureGenerics.ViewModel;
using Utility;

namespace FeatureLpt
{
    /// <summary>
    /// This is the Lpt ViewModel that will be bound to the UI
    /// It is the concrete class containing the properties/parameters
    /// representing the LPT feature. It extends the LptViewModelData
    /// </summary>
    public sealed class LptViewModel : LptViewModelData
    {
        /// <summary>
        /// Constructor for the class
        /// </summary>
        /// <param name="featureId"></param>
        /// <param name="readableName"></param>
        /// <param name="featureVersion"></param>
        /// <param name="featureIdExtension"></param>
        public LptViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        /// <summary>
        /// Copy method for LPT ViewModel. It will copy all the parameters and lists from model to this ViewModel
        /// </summary>
        /// <param name="model"></param>
        public override void Copy(FeatureViewModel model)
        {
            // Handlers are detached while base.Copy writes the parameters so that per-property
            // events do not fire mid-copy.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            // A single change notification goes out once the copy is complete.
            InvokeViewModelChanged();
        }
    }
}
