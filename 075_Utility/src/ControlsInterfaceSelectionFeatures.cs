/*
 * Gives the names for choosing a controls interface and for overriding it. LongName and ShortName
 * both pass 149.
 */
namespace Utility {
    public class ControlsInterfaceSelectionFeatures : IFeatures {
        public string FeatureId => v.dq(221);

        public string SelectedInterface => v.dq(12235);

        public string Values => v.dq(9407);

        public string OverrideInterfaces => v.dq(250);

        public string OverrideInterfacesEnabled => v.dq(143);

        public string LongName => v.dq(149);

        public string ShortName => v.dq(149);
    }
}
