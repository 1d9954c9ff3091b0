namespace FeatureSelfContainedEmergency {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal partial class Strings {
        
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
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(MessageCatalog.cq(8804), typeof(Strings).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string ResourceText01 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8706), resourceCulture);
            }
        }
        
        internal static string ResourceText02 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8722), resourceCulture);
            }
        }
        
        internal static string ResourceText03 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8756), resourceCulture);
            }
        }
        
        internal static string ResourceText04 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8905), resourceCulture);
            }
        }
        
        internal static string ResourceText05 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8942), resourceCulture);
            }
        }
        
        internal static string ResourceText06 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8835), resourceCulture);
            }
        }
        
        internal static string ResourceText07 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8865), resourceCulture);
            }
        }
        
        internal static string ResourceText08 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8519), resourceCulture);
            }
        }
        
        internal static string ResourceText09 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8549), resourceCulture);
            }
        }
        
        internal static string ResourceText10 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8570), resourceCulture);
            }
        }
        
        internal static string ResourceText11 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8479), resourceCulture);
            }
        }
        
        internal static string ResourceText12 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8494), resourceCulture);
            }
        }
        
        internal static string ResourceText13 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8510), resourceCulture);
            }
        }
        
        internal static string ResourceText14 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8653), resourceCulture);
            }
        }
        
        internal static string ResourceText15 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8658), resourceCulture);
            }
        }
        
        internal static string ResourceText16 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8683), resourceCulture);
            }
        }
        
        internal static string ResourceText17 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8591), resourceCulture);
            }
        }
        
        internal static string ResourceText18 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8621), resourceCulture);
            }
        }
        
        internal static string ResourceText19 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8270), resourceCulture);
            }
        }
        
        internal static string ResourceText20 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8303), resourceCulture);
            }
        }
        
        internal static string ResourceText21 {
            get {
                return ResourceManager.GetString(MessageCatalog.cq(8316), resourceCulture);
            }
        }
    }
}
