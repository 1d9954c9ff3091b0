namespace Languages.Resources {
    public partial class ComponentStrings {

        /// <summary>
        ///   Looks up a localized string similar to Features {0} of device {1} will be verified. .
        /// </summary>
        public static string FeaturesHandler_Activity_VerifyFeatureDataActivity_DeviceWillBeVerified {
            get {
                return ResourceManager.GetString("FeaturesHandler_Activity_VerifyFeatureDataActivity_DeviceWillBeVerified", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device {0} of {1}..
        /// </summary>
        public static string FeaturesHandler_Activity_VerifyFeatureDataActivity_AccordingAddressRowWasFoundInProject {
            get {
                return ResourceManager.GetString("FeaturesHandler_Activity_VerifyFeatureDataActivity_AccordingAddressRowWasFoundInProject", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  ({0}).
        /// </summary>
        public static string FeaturesHandler_Activity_VerifyFeatureDataActivity_nodeName {
            get {
                return ResourceManager.GetString("FeaturesHandler_Activity_VerifyFeatureDataActivity_nodeName", resourceCulture);
            }
        }
    }
}
