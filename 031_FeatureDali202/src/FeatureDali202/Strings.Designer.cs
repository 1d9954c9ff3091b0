namespace FeatureDali202 {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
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
                    resourceMan = new global::System.Resources.ResourceManager("FeatureDali202.Strings", typeof(Strings).Assembly);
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

        internal static string LocalizedStringOne {
            get {
                return ResourceManager.GetString("LocalizedStringOne", resourceCulture);
            }
        }

        internal static string LocalizedStringTwo {
            get {
                return ResourceManager.GetString("LocalizedStringTwo", resourceCulture);
            }
        }

        internal static string LocalizedStringThree {
            get {
                return ResourceManager.GetString("LocalizedStringThree", resourceCulture);
            }
        }

        internal static string LocalizedStringFour {
            get {
                return ResourceManager.GetString("LocalizedStringFour", resourceCulture);
            }
        }

        internal static string LocalizedStringFive {
            get {
                return ResourceManager.GetString("LocalizedStringFive", resourceCulture);
            }
        }

        internal static string LocalizedStringSix {
            get {
                return ResourceManager.GetString("LocalizedStringSix", resourceCulture);
            }
        }

        internal static string LocalizedStringSeven {
            get {
                return ResourceManager.GetString("LocalizedStringSeven", resourceCulture);
            }
        }
    }
}
