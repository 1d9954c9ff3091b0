/// <summary>
///   A strongly-typed resource class, for looking up localized strings, etc.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
[global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
internal class StringResources {
    
    private static global::System.Resources.ResourceManager resourceMan;
    
    private static global::System.Globalization.CultureInfo resourceCulture;
    
    internal StringResources() {
    }
    
    /// <summary>
    ///   Returns the cached ResourceManager instance used by this class.
    /// </summary>
    internal static global::System.Resources.ResourceManager ResourceManager {
        get {
            if (object.ReferenceEquals(resourceMan, null)) {
                resourceMan = new global::System.Resources.ResourceManager("StringResources", typeof(StringResources).Assembly);
            }
            return resourceMan;
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to The start temperature must be below the stop temperature..
    /// </summary>
    internal static string TempStartDimInvalid {
        get {
            return ResourceManager.GetString("TempStartDimInvalid", resourceCulture);
        }
    }

    /// <summary>
    ///   Looks up a localized string similar to The value is too small; the least difference is .
    /// </summary>
    internal static string ValueToSmall {
        get {
            return ResourceManager.GetString("ValueToSmall", resourceCulture);
        }
    }
}
