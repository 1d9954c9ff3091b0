namespace DevLayer {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(ResourceKeys.hf(21851), typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo ResourceCulture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string Message01 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(21860), resourceCulture);
            }
        }
        
        internal static string Message02 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(21917), resourceCulture);
            }
        }
        
        internal static string Message03 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(21938), resourceCulture);
            }
        }
        
        internal static string Message04 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(21984), resourceCulture);
            }
        }
        
        internal static string Message05 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22032), resourceCulture);
            }
        }
        
        internal static string Message06 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22090), resourceCulture);
            }
        }
        
        internal static string Message07 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22112), resourceCulture);
            }
        }
        
        internal static string Message08 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22169), resourceCulture);
            }
        }
        
        internal static string Message09 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22193), resourceCulture);
            }
        }
        
        internal static string Message10 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22249), resourceCulture);
            }
        }
        
        internal static string Message11 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22276), resourceCulture);
            }
        }
        
        internal static string Message12 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22333), resourceCulture);
            }
        }
        
        internal static string Message13 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22354), resourceCulture);
            }
        }
        
        internal static string Message14 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22406), resourceCulture);
            }
        }
        
        internal static string Message15 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22462), resourceCulture);
            }
        }
        
        internal static string Message16 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22491), resourceCulture);
            }
        }
        
        internal static string Message17 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(22513), resourceCulture);
            }
        }
        
        internal static string Message18 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20524), resourceCulture);
            }
        }
        
        internal static string Message19 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20514), resourceCulture);
            }
        }
        
        internal static string Message20 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(23823), resourceCulture);
            }
        }
        
        internal static string Message21 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20535), resourceCulture);
            }
        }
        
        internal static string Message22 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20561), resourceCulture);
            }
        }
        
        internal static string Message23 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20623), resourceCulture);
            }
        }
        
        internal static string Message24 {
            get {
                return ResourceManager.GetString(ResourceKeys.hf(20647), resourceCulture);
            }
        }
        
        internal static string CommLayer_Activity_FinalizeNfcCommunicationActivity_MultipleMemoryBanksFound {
            get {
                return ResourceManager.GetString("CommLayer_Activity_FinalizeNfcCommunicationActivity_MultipleMemoryBanksFound", resourceCulture);
            }
        }
        
        internal static string DeviceLayer_Activity_CheckIfDevicePresentActivity {
            get {
                return ResourceManager.GetString("DeviceLayer_Activity_CheckIfDevicePresentActivity", resourceCulture);
            }
        }
        
        internal static string EngineeringAccessLevel {
            get {
                return ResourceManager.GetString("EngineeringAccessLevel", resourceCulture);
            }
        }
        
        internal static string FinalizeMemoryBanksNowBecomeReadOnlyMemoryBankIds {
            get {
                return ResourceManager.GetString("FinalizeMemoryBanksNowBecomeReadOnlyMemoryBankIds", resourceCulture);
            }
        }
        
        internal static string LogDeviceIdentifier {
            get {
                return ResourceManager.GetString("LogDeviceIdentifier", resourceCulture);
            }
        }
        
        internal static string LogDeviceVersion {
            get {
                return ResourceManager.GetString("LogDeviceVersion", resourceCulture);
            }
        }
        
        internal static string LogFYIDOSBuildNumber {
            get {
                return ResourceManager.GetString("LogFYIDOSBuildNumber", resourceCulture);
            }
        }
        
        internal static string LogFYIDOSHardwareVersion {
            get {
                return ResourceManager.GetString("LogFYIDOSHardwareVersion", resourceCulture);
            }
        }
        
        internal static string LogFYIDOSRevision {
            get {
                return ResourceManager.GetString("LogFYIDOSRevision", resourceCulture);
            }
        }
        
        internal static string LogNodeName {
            get {
                return ResourceManager.GetString("LogNodeName", resourceCulture);
            }
        }
        
        internal static string ResetShortAddressMessage {
            get {
                return ResourceManager.GetString("ResetShortAddressMessage", resourceCulture);
            }
        }
        
        internal static string WorkflowComponent_Activity_DoneAndWaitForDeviceToStart {
            get {
                return ResourceManager.GetString("WorkflowComponent_Activity_DoneAndWaitForDeviceToStart", resourceCulture);
            }
        }
        
        internal static string WorkflowComponent_Activity_IdenticalDeviceComparison {
            get {
                return ResourceManager.GetString("WorkflowComponent_Activity_IdenticalDeviceComparison", resourceCulture);
            }
        }
    }
}
