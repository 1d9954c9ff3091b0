using System.Linq;
using Utility.Types;

namespace FeatureLineSwitch
{
    /// <summary>
    /// View Model class for LineSwitch
    /// </summary>
    public sealed partial class LineSwitchViewModel: LineSwitchViewModelData
    {
        #region Constructors

        public LineSwitchViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            // Events are subscribed at creation so model changes are tracked from the start.
            SubscribeEvents();
        }

        #endregion

        #region Overriden methods
        /// <summary>
        /// Method to copy model from existing data
        /// </summary>
        /// <param name="model"></param>
        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Events are detached while copying so base.Copy raises no change handling mid-copy,
            // then one change notification is sent and events are attached again.
            UnsubscribeEvents();
            base.Copy(model);
            InvokeViewModelChanged(false);
            SubscribeEvents();
        }

        #endregion
    }
}
