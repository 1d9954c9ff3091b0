/*
 * Adds event wiring to the data model: it subscribes on construction, and Copy detaches handlers
 * while base state is overwritten, reattaches them, then raises a change notification.
 */
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.ViewModel
{
	public sealed partial class ActiLumeGeneralViewModel : ActiLumeGeneralViewModelData
	{
		public ActiLumeGeneralViewModel(string featureId, string readableName, bool fullFunctionality, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, fullFunctionality, featureVersion, featureIdExtension)
		{
			SubscribeEvents();
		}

		public override void Copy(FeatureViewModel model)
		{
			UnsubscribeEvents();
			base.Copy(model);
			SubscribeEvents();
			InvokeViewModelChanged(false);
		}
	}
}
