/*
 * Gives the names of one feature's five values; each getter calls v.dq with a fixed number, and
 * LongName and ShortName both pass 2821.
 */
namespace Utility {
    public class CalmeVioFeatures : IFeatures {
        public string FeatureId => v.dq(2932);

        public string LongName => v.dq(2821);

        public string ShortName => v.dq(2821);

        public string Luminaire => v.dq(10325);

        public string LuminaireVersion => v.dq(2837);
    }
}
