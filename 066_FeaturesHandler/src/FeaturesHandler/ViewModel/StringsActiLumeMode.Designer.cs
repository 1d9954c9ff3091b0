namespace FeaturesHandler.ViewModel {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringsActiLumeMode {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal StringsActiLumeMode() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FeaturesHandler.ViewModel.StringsActiLumeMode", typeof(StringsActiLumeMode).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Occupancy mode.
        /// </summary>
        internal static string OccupancyMode {
            get {
                return ResourceManager.GetString("OccupancyMode", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Daylight offset.
        /// </summary>
        internal static string DaylightOffset {
            get {
                return ResourceManager.GetString("DaylightOffset", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Daylight override.
        /// </summary>
        internal static string DaylightOverride {
            get {
                return ResourceManager.GetString("DaylightOverride", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Daylight switching.
        /// </summary>
        internal static string DaylightSwitching {
            get {
                return ResourceManager.GetString("DaylightSwitching", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Daylight regulation.
        /// </summary>
        internal static string DaylightRegulation {
            get {
                return ResourceManager.GetString("DaylightRegulation", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Activate daylight regulation.
        /// </summary>
        internal static string ActivateDaylightRegulation {
            get {
                return ResourceManager.GetString("ActivateDaylightRegulation", resourceCulture);
            }
        }
    }
}
