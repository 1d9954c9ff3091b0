namespace DatabaseHandler {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceStore {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(StringResolver.LookupString(36314), typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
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
                return ResourceStore.GetString(StringResolver.LookupString(36338), resourceCulture);
            }
        }
        
        internal static string ResourceText02 {
            get {
                return ResourceStore.GetString(StringResolver.LookupString(36099), resourceCulture);
            }
        }
        
        internal static string ResourceText03 {
            get {
                return ResourceStore.GetString(StringResolver.LookupString(36120), resourceCulture);
            }
        }
        
        internal static string ResourceText04 {
            get {
                return ResourceStore.GetString(StringResolver.LookupString(36144), resourceCulture);
            }
        }
        
        internal static string ResourceText05 {
            get {
                return ResourceStore.GetString(StringResolver.LookupString(36169), resourceCulture);
            }
        }
        
        internal static string ResourceText06 {
            get {
                return ResourceStore.GetString(StringResolver.LookupString(36192), resourceCulture);
            }
        }
        
        internal static string ResourceText07 {
            get {
                return ResourceStore.GetString(StringResolver.LookupString(36213), resourceCulture);
            }
        }
        
        internal static string ResourceText08 {
            get {
                return ResourceStore.GetString(StringResolver.LookupString(35980), resourceCulture);
            }
        }
        
        internal static string ResourceText09 {
            get {
                return ResourceStore.GetString(StringResolver.LookupString(36001), resourceCulture);
            }
        }
        
        internal static string ResourceText10 {
            get {
                return ResourceStore.GetString(StringResolver.LookupString(36016), resourceCulture);
            }
        }
    }
}
