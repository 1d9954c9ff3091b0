/*
 * The scene keys come from v.dq: one SceneValues key and one settings key for each of four
 * coloured scenes.
 */
namespace Utility
{
    public class Lcu2071Features : IFeatures
    {
        /// <summary>
        /// FeatureId and ShortName share 2814, while LongName uses 2806.
        /// </summary>
        public string FeatureId { get { return v.dq(2814); } }
        public string LongName { get { return v.dq(2806); } }
        public string ShortName { get { return v.dq(2814); } }
        public string SceneValues { get { return v.dq(12814); } }
        public string RedSceneSettings { get { return v.dq(12825); } }
        public string PurpleSceneSettings { get { return v.dq(12846); } }
        public string GreenSceneSettings { get { return v.dq(12848); } }
        public string YellowSceneSettings { get { return v.dq(13019); } }
    }
}
