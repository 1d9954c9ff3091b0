namespace FeatureCct.Languages
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class Strings
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                {
                    resourceMan = new global::System.Resources.ResourceManager("FeatureCct.Languages.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        ///   Looks up a localized string similar to The view model to copy from is not a colour temperature view model.
        /// </summary>
        internal static string ViewModel_CastingProblem_Copy => ResourceManager.GetString("ViewModel_CastingProblem_Copy", Culture);
    }
}
