/*
 * A motor control view model that subscribes its events on construction and re-subscribes them
 * around copying from another model.
 */
using FeatureGenerics.ViewModel;

namespace FeatureMotorControl
{
    public sealed class MotorControlViewModel : MotorControlViewModelData
    {
        #region Constructor

        public MotorControlViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }
        #endregion

        public override void Copy(FeatureViewModel model)
        {
            // Events are detached while base.Copy overwrites values, then reattached, and a single
            // change notification follows with false.
            UnsubscribeEvents();
            base.Copy(model);
            SubscribeEvents();
            base.InvokeViewModelChanged(false);
        }
    }
}
