namespace FeaturesHandler.ViewModel {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class StringsViewModelDefaults {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal StringsViewModelDefaults() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("FeaturesHandler.ViewModel.StringsViewModelDefaults", typeof(StringsViewModelDefaults).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A wrong view model type is passed to the converter: {0} was expected..
        /// </summary>
        internal static string WrongViewModelTypeIsPassedToTheConverter {
            get {
                return ResourceManager.GetString("WrongViewModelTypeIsPassedToTheConverter", resourceCulture);
            }
        }
    }
}
