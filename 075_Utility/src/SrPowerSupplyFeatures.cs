/*
 * SR power supply keys come from v.dq, along with two script ids and bh, a static int lookup. The
 * script id properties return their own names through nameof, so renaming either property changes
 * the string it hands out.
 */
namespace Utility
{
    public class SrPowerSupplyFeatures : IFeatures
    {
        /// <summary>
        /// Enabled and Values pass the shared numbers 9432 and 9407.
        /// </summary>
        public string Enabled { get { return v.dq(9432); } }
        public string FeatureId { get { return v.dq(4451); } }
        public string LongName { get { return v.dq(4477); } }
        public string ShortName { get { return v.dq(4365); } }
        public string Values { get { return v.dq(9407); } }
        public string SrPsuCurrentSelect { get { return v.dq(4358); } }
        public string SrPsuAutoDisable { get { return v.dq(4392); } }
        public string SrPsuHeartBeat { get { return v.dq(4413); } }
        public string SrPsuLastGasp { get { return v.dq(4556); } }
        /// <summary>
        /// Script ids the device's feature description names: view and update the settings.
        /// </summary>
        public string ScriptViewPowerSupplySettings { get { return nameof(ScriptViewPowerSupplySettings); } }
        /// <summary>
        /// Like its partner above, this is a property rather than a const, so its value is read at
        /// run time and not copied into callers.
        /// </summary>
        public string ScriptUpdatePowerSupplySettings { get { return nameof(ScriptUpdatePowerSupplySettings); } }

        /// <summary>
        /// bh is a single chain of conditional tests. The first compares value itself with a
        /// constant. The rest compare value minus a fixed offset with 0, 5, 6, 8 and 11 to 15, each
        /// returning its own constant, and anything else gets the last one.
        /// </summary>
        internal static int bh(int value)
        {
            int a = value;
            // Because it comes first, the direct test wins over any later test that the same value
            // would also meet. The unchecked blocks let the constant arithmetic wrap instead of
            // failing to compile.
            return
                a == (-415490620 ^ -415490340) >> 3 ? ~unchecked((809400837 - -102320511 ^ -715568929) + 485586075) :
                a - ~(-481085305 ^ 481085215) == 0 ? unchecked(-((914655888 >> 2) + -228663909)) :
                a - ~(-481085305 ^ 481085215) == 5 ? unchecked(-~1) :
                a - ~(-481085305 ^ 481085215) == 6 ? unchecked((-445939146 ^ 292912744) + 199295875) :
                a - ~(-481085305 ^ 481085215) == 8 ? unchecked(~-(502867946) - 502867972) :
                a - ~(-481085305 ^ 481085215) == 11 ? -56 << 1 >> 2 :
                a - ~(-481085305 ^ 481085215) == 12 ? unchecked(-(-842653056 >> 4)) ^ 52665796 :
                a - ~(-481085305 ^ 481085215) == 13 ? unchecked(-~29) :
                a - ~(-481085305 ^ 481085215) == 14 ? unchecked(-~(-54 >> 1)) :
                a - ~(-481085305 ^ 481085215) == 15 ? unchecked(-581615586 - -581615606) >> 2 :
                                          unchecked((-(-518163850) ^ -65818763) + 487513344);
        }
    }
}
