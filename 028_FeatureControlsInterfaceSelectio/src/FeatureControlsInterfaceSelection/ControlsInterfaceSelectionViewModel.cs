/*
 * Holds the parameter key strings for the controls interface selection feature and the view model
 * for that feature. Each key property returns a constant string equal to its own name. The view
 * model subscribes to events on construction and detaches them while copying another model's
 * state, raising one change notification before subscribing again.
 */
namespace FeatureControlsInterfaceSelection
{
    public static class ControlsInterfaceSelectionParameters
    {
        public static string SelectedInterface
        {
            get
            {
                return "SelectedInterface";
            }
        }

        public static string AvailableInterfaces
        {
            get
            {
                return "AvailableInterfaces";
            }
        }

        public static string OverrideInterfaces
        {
            get
            {
                return "OverrideInterfaces";
            }
        }

        public static string OverrideInterfacesEnabled
        {
            get
            {
                return "OverrideInterfacesEnabled";
            }
        }
    }

    public sealed class ControlsInterfaceSelectionViewModel : ControlsInterfaceSelectionViewModelData
    {
        public ControlsInterfaceSelectionViewModel(string featureId, string readableName, int featureVersion = 1, int? featureIdExtension = null)
            : base(featureId, readableName, featureVersion, featureIdExtension)
        {
            SubscribeEvents();
        }

        public override void Copy(FeatureGenerics.ViewModel.FeatureViewModel model)
        {
            // Unsubscribing first and resubscribing last keeps SubscribeEvents and
            // UnsubscribeEvents calls paired across a Copy, matching the single subscription made
            // in the constructor.
            UnsubscribeEvents();
            base.Copy(model);
            InvokeViewModelChanged(false);
            SubscribeEvents();
        }
    }
}
