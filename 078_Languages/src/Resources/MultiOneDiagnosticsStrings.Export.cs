namespace Languages.Resources {
    /// <summary>
    ///   The texts the export of a driver's diagnostics writes beside its values.
    /// </summary>
    public partial class MultiOneDiagnosticsStrings {

        /// <summary>
        ///   Looks up a localized string similar to Diagnostics version.
        /// </summary>
        public static string DiagnosticsVersion {
            get {
                return ResourceManager.GetString("DiagnosticsVersion");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to {0} h {1} min.
        /// </summary>
        public static string TimeRepresentation {
            get {
                return ResourceManager.GetString("TimeRepresentation");
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unavailable.
        /// </summary>
        public static string Unavailable {
            get {
                return ResourceManager.GetString("Unavailable");
            }
        }
    }
}
