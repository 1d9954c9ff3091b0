namespace Languages.Resources {
    /// <summary>
    ///   The texts of the diagnostics values, looked up by the keys the diagnostics scripts give
    ///   their values.
    /// </summary>
    public class MultiOneDiagnosticsStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal MultiOneDiagnosticsStrings() {
        }
        
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Languages.Resources.MultiOneDiagnosticsStrings", typeof(MultiOneDiagnosticsStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
    }
}
