/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
internal class FeatureHandlerStrings {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal FeatureHandlerStrings() {
    }
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                resourceMan = new global::System.Resources.ResourceManager("FeatureHandlerStrings", typeof(FeatureHandlerStrings).Assembly);
            }
            return resourceMan;
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to The data is not valid for saving..
    /// </summary>
    internal static string invalidDataForSave {
        get {
            return ResourceManager.GetString("invalidDataForSave", resourceCulture);
        }
    }
}
