/*
 * A sealed view model that subscribes its events when constructed. When copying from another
 * model, it detaches them for the duration of base.Copy, raises a change notification with true,
 * and then reattaches them.
 */
using FeatureGenerics.ViewModel;
using Task = System.Threading.Tasks.Task;

namespace FeatureCodedMains
{
    /// <summary>
    /// General Coded_Mains class
    /// </summary>
    public sealed class CodedMainsViewModel : CodedMainsViewModelData
    {
        public CodedMainsViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureViewModel model)
        {
            UnsubscribeEvents();
            base.Copy(model);
            InvokeViewModelChanged(true);
            SubscribeEvents();
        }
    }
}
