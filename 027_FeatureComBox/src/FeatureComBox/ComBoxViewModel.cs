using FeatureGenerics.ViewModel;

namespace FeatureComBox
{
	/// <summary>
	/// The ComBox settings as the views bind them: the parameter data with its events hooked up.
	/// </summary>
	public sealed class ComBoxViewModel : ComBoxViewModelData
	{
		public ComBoxViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
		{
			SubscribeEvents();
		}

		/// <summary>
		/// Events are unsubscribed while the values are copied; the base raises one change
		/// notification for the whole copy.
		/// </summary>
		public override void Copy(FeatureViewModel model)
		{
			UnsubscribeEvents();
			base.Copy(model);
			SubscribeEvents();
		}
	}
}
