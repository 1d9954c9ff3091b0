/*
 * Same wiring pattern for the factory link model: subscribe on construction, and on Copy
 * unsubscribe, copy base state, resubscribe, then invoke ViewModelChanged with false.
 */
using FeatureGenerics.ViewModel;

namespace FeaturesHandler.ViewModel
{
	public sealed partial class FactoryLinkViewModel : FactoryLinkViewModelData
	{
		public FactoryLinkViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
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
