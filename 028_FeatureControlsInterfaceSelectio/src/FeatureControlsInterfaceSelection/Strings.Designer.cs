namespace FeatureControlsInterfaceSelection
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FeatureControlsInterfaceSelection.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Available interfaces.
        /// </summary>
        internal static string LocalizedTextOne {
            get {
                return ResourceManager.GetString("LocalizedTextOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Override interfaces enabled.
        /// </summary>
        internal static string LocalizedTextTwo {
            get {
                return ResourceManager.GetString("LocalizedTextTwo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Override interfaces.
        /// </summary>
        internal static string LocalizedTextThree {
            get {
                return ResourceManager.GetString("LocalizedTextThree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Selected interface.
        /// </summary>
        internal static string LocalizedTextFour {
            get {
                return ResourceManager.GetString("LocalizedTextFour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected interface is not one of the available interfaces.
        /// </summary>
        internal static string LocalizedTextFive {
            get {
                return ResourceManager.GetString("LocalizedTextFive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No interface is available.
        /// </summary>
        internal static string LocalizedTextSix {
            get {
                return ResourceManager.GetString("LocalizedTextSix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The interfaces read from the device do not match the available interfaces.
        /// </summary>
        internal static string LocalizedTextSeven {
            get {
                return ResourceManager.GetString("LocalizedTextSeven", resourceCulture);
            }
        }
    }
}
