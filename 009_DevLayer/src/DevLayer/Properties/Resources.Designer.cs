namespace DevLayer.Properties {
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Resources {

        private static System.Resources.ResourceManager resourceMan;

        private static System.Globalization.CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager {
            get {
                while (true) {
                    System.Resources.ResourceManager o = default;
                    System.Resources.ResourceManager x = resourceMan;
                    if (x == null) {
                        o = new System.Resources.ResourceManager(ResourceKeys.hf(20696), typeof(Resources).Assembly);
                        resourceMan = o;
                    }
                    return resourceMan;
                }
            }
        }

        [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string LocalizedTextOne {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20734), resourceCulture);
            }
        }

        internal static string LocalizedTextTwo {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20721), resourceCulture);
            }
        }

        internal static string LocalizedTextThree {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20765), resourceCulture);
            }
        }

        internal static string LocalizedTextFour {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20775), resourceCulture);
            }
        }

        internal static string LocalizedTextFive {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20785), resourceCulture);
            }
        }

        internal static string LocalizedTextSix {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20828), resourceCulture);
            }
        }

        internal static string DevLayer_LoadFailed_Failed_loading_device {
            get {
                return ResourceManager.GetString("DevLayer_LoadFailed_Failed_loading_device", resourceCulture);
            }
        }

        internal static string AlarmModuleIsNotSupported {
            get {
                return ResourceManager.GetString("AlarmModuleIsNotSupported", resourceCulture);
            }
        }

        internal static string ActivityNameIdentifyDevice {
            get {
                return ResourceManager.GetString("ActivityNameIdentifyDevice", resourceCulture);
            }
        }

        internal static string LogMsgCheckTargetDevice {
            get {
                return ResourceManager.GetString("LogMsgCheckTargetDevice", resourceCulture);
            }
        }

        internal static string LogMsgCommError {
            get {
                return ResourceManager.GetString("LogMsgCommError", resourceCulture);
            }
        }

        internal static string LogMsgCommunicationManagerIsNull {
            get {
                return ResourceManager.GetString("LogMsgCommunicationManagerIsNull", resourceCulture);
            }
        }

        internal static string LogMsgDeviceLayerIsNull {
            get {
                return ResourceManager.GetString("LogMsgDeviceLayerIsNull", resourceCulture);
            }
        }

        internal static string LogMsgDeviceVersionNotSupported {
            get {
                return ResourceManager.GetString("LogMsgDeviceVersionNotSupported", resourceCulture);
            }
        }

        internal static string LogMsgIdentifyDevicesNoDevices {
            get {
                return ResourceManager.GetString("LogMsgIdentifyDevicesNoDevices", resourceCulture);
            }
        }

        internal static string LogMsgResetAddresses {
            get {
                return ResourceManager.GetString("LogMsgResetAddresses", resourceCulture);
            }
        }

        internal static string LogMsgRootNodeIsNull {
            get {
                return ResourceManager.GetString("LogMsgRootNodeIsNull", resourceCulture);
            }
        }

        internal static string LogMsgTargetDevice {
            get {
                return ResourceManager.GetString("LogMsgTargetDevice", resourceCulture);
            }
        }

        internal static string LogMsgTargetDeviceNotSupportedDetected {
            get {
                return ResourceManager.GetString("LogMsgTargetDeviceNotSupportedDetected", resourceCulture);
            }
        }

        internal static string LogMsgTooManyDevices {
            get {
                return ResourceManager.GetString("LogMsgTooManyDevices", resourceCulture);
            }
        }

        internal static string LogMsgWaitForAnswer {
            get {
                return ResourceManager.GetString("LogMsgWaitForAnswer", resourceCulture);
            }
        }

        internal static string LogMsgWriteProtectionError {
            get {
                return ResourceManager.GetString("LogMsgWriteProtectionError", resourceCulture);
            }
        }
    }
}
