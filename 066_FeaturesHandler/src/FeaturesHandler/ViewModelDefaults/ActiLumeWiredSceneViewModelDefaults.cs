using System.Collections.Generic;

namespace FeaturesHandler.ViewModelDefaults
{
    /// <summary>
    /// This class holds the default and allowed values for the ActiLume wired
    /// scene feature.
    /// </summary>
    public static class
        ActiLumeWiredSceneViewModelDefaults
    {
        /// <summary>
        /// This key is reused in DimBehaviors, so the manual dim level option always maps to 2; the
        /// rest of the code can test for manual dimming against this property instead of a literal.
        /// </summary>
        public static int
            ManualDimLevelValue
        {
            get { return 0x02; }
        }

        /// <summary>
        /// The dim level range runs from zero to the shared level maximum used by the background
        /// and switch-on levels.
        /// </summary>
        public static int MinDimLevel =>
            0x00;

        /// <summary>
        /// The keys the scene's groups and their values are kept under.
        /// </summary>
        public static string SceneGroupName => "SceneGroup";

        public static string DimLevelName => "DimLevel";

        public static string DimBehaviorName => "DimBehavior";

        public static int MaxDimLevel =>
            ResourceReader.GetInt(86);

        /// <summary>
        /// This property returns a dictionary containing the allowed values
        /// for the DimBehavior property.
        /// </summary>
        public static Dictionary<int, string>
            DimBehaviors =>
                new Dictionary<int, string>()
                    {
                        { 0, StringResolver.GetString(8091) },
                        { 1, StringResolver.GetString(7841) },
                        { ManualDimLevelValue, StringResolver.GetString(8104) }
                    };
    }
}
