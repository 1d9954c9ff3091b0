using FeatureGenerics;
using FeatureGenerics.ViewModel;

namespace FeatureMinDimLevel1To10V
{
	/// <summary>
	/// Model of the shared feature minimum dim level 1 10V
	/// </summary>
	public sealed class MinDimLevel1To10VViewModel : MinDimLevel1To10VViewModelData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="MinDimLevel1To10VViewModel"/> class.
		/// </summary>
		/// <param name="featureId">The feature ID.</param>
		/// <param name="readableName">The readable name.</param>
		/// <param name="featureVersion">The feature version.</param>
		/// <param name="featureIdExtension">The a specific id for the feature. The simplest valid model is not to use this property, but when using more than one similar feature
		/// within a device this property can be used to make the feature id of each of this unique.</param>
		public MinDimLevel1To10VViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
			: base(featureId, readableName, featureVersion, featureIdExtension)
		{
			SubscribeEvents();
		}

		/// <summary>
		/// Copies the specified model.
		/// </summary>
		/// <param name="model">The model.</param>
		public override void Copy(FeatureViewModel model)
		{
			// Events are detached while the base copy runs, so that changing each parameter does
			// not raise one notification per value; a single change notice follows.
			UnsubscribeEvents();
			base.Copy(model);
			SubscribeEvents();
			InvokeViewModelChanged(true);
		}
	}
}
