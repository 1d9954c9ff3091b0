namespace FeaturesHandler.Scripts {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Strings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FeaturesHandler.Scripts.Strings", typeof(Strings).Assembly);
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
        
        internal static string ScriptMessage1 {
            get {
                return ResourceManager.GetString("ScriptMessage1", resourceCulture);
            }
        }
        
        internal static string ScriptMessage2 {
            get {
                return ResourceManager.GetString("ScriptMessage2", resourceCulture);
            }
        }
        
        internal static string ScriptMessage3 {
            get {
                return ResourceManager.GetString("ScriptMessage3", resourceCulture);
            }
        }
        
        internal static string ScriptMessage4 {
            get {
                return ResourceManager.GetString("ScriptMessage4", resourceCulture);
            }
        }
        
        internal static string ScriptMessage5 {
            get {
                return ResourceManager.GetString("ScriptMessage5", resourceCulture);
            }
        }
        
        internal static string ScriptMessage6 {
            get {
                return ResourceManager.GetString("ScriptMessage6", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string.
        /// </summary>
        internal static string RangeZeroToX {
            get {
                return ResourceManager.GetString("RangeZeroToX", resourceCulture);
            }
        }
}
}
