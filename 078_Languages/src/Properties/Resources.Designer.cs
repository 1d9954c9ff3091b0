namespace Languages.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Languages.Properties.Resources", typeof(Resources).Assembly);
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
        ///   Looks up a localized string similar to Please give a valid file path..
        /// </summary>
        public static string EXCEPTION_VALIDFILEPATH {
            get {
                return ResourceManager.GetString("EXCEPTION_VALIDFILEPATH", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to .xml.
        /// </summary>
        public static string EXPORT_DEVICE_FILEEXTENSION {
            get {
                return ResourceManager.GetString("EXPORT_DEVICE_FILEEXTENSION", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Minimum dim level.
        /// </summary>
        public static string EXPORT_DEVICE_MINDIMVALUE_NAME {
            get {
                return ResourceManager.GetString("EXPORT_DEVICE_MINDIMVALUE_NAME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Minimum dim level from schedule.
        /// </summary>
        public static string MINDIMLEVELONETOTENVOLT_ALO_MINDIMLEVEL_FROM_SCHEDULE {
            get {
                return ResourceManager.GetString("MINDIMLEVELONETOTENVOLT_ALO_MINDIMLEVEL_FROM_SCHEDULE", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 1-10V minimum dim level.
        /// </summary>
        public static string PROFILE_CHECK_MINDIMLEVEL1TO10VIMPORTED {
            get {
                return ResourceManager.GetString("PROFILE_CHECK_MINDIMLEVEL1TO10VIMPORTED", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to ActiLume.
        /// </summary>
        public static string XMLTAG_ACTILUME {
            get {
                return ResourceManager.GetString("XMLTAG_ACTILUME", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to _0.
        /// </summary>
        public static string _0 {
            get {
                return ResourceManager.GetString("_0", resourceCulture);
            }
        }
    }
}
