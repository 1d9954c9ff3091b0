/*
 * Lumen selection keys come from v.dq on each read.
 */
namespace Utility
{
    public class LumenSelectionFeatures : IFeatures
    {
        public string LumenCorrectionEnabled { get { return v.dq(10897); } }
        public string MinLumen { get { return v.dq(2531); } }
        public string MaxLumen { get { return v.dq(2554); } }
        public string LumenLevel { get { return v.dq(10561); } }
        public string LuminaireOutputRatio { get { return v.dq(10602); } }
        public string StepSize { get { return v.dq(2545); } }
        /// <summary>
        /// FeatureId passes 10561, the same number as LumenLevel, so both properties ask v.dq for
        /// one key.
        /// </summary>
        public string FeatureId { get { return v.dq(10561); } }
        public string LongName { get { return v.dq(2440); } }
        /// <summary>
        /// ShortName passes 2436 and LongName 2440, so the two differ.
        /// </summary>
        public string ShortName { get { return v.dq(2436); } }
    }
}
