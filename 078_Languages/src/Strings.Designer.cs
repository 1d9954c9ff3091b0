namespace Languages {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Languages.Strings", typeof(Strings).Assembly);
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
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The data cannot be saved..
        /// </summary>
        public static string Error_CanNotSave_AlertMessage {
            get {
                return ResourceManager.GetString("Error_CanNotSave_AlertMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Feature {0} ({1}) version {2}.
        /// </summary>
        public static string Feature_Id0__IdExt1_Version2 {
            get {
                return ResourceManager.GetString("Feature_Id0__IdExt1_Version2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to  from feature {0} ({1}) version {2}.
        /// </summary>
        public static string SourceFeature_Id0__IdExt1_Version2 {
            get {
                return ResourceManager.GetString("SourceFeature_Id0__IdExt1_Version2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Device {0}. .
        /// </summary>
        public static string DeviceId0__device_Type1__OperatingMode2 {
            get {
                return ResourceManager.GetString("DeviceId0__device_Type1__OperatingMode2", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Features: {0}.
        /// </summary>
        public static string FeaturesAndMessages0 {
            get {
                return ResourceManager.GetString("FeaturesAndMessages0", resourceCulture);
            }
        }
    }
}
