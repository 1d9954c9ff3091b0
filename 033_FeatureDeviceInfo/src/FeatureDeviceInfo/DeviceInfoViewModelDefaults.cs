using FeatureGenerics;
using FeatureGenerics.ViewModel;
using Utility;
using Parameter=FeatureGenerics.ViewModel.Parameter;

namespace FeatureDeviceInfo
{
	/// <summary>
	/// Defining values used as defaults in viewmodels, datahandlers and unit-tests.
	/// This makes it easy to determine the default values used, adjust them when they are changed
	/// and use them in unit-tests.
	/// </summary>
	public static class DeviceInfoViewModelDefaults
	{
		/// <summary>
		/// Order code starting value, kept equal to the value set in the view model constructor.
		/// </summary>
		public static string OrderCode => "N/A";
	}
}
