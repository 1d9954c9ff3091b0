/*
 * SR bridge relay keys come from v.dq, along with a script id and bi, a static lookup from one int
 * to another. ScriptId is a property returning its own name, not a const as in
 * SrBridgeLoadSpecificationFeatures. Its value is therefore read at run time rather than copied
 * into callers.
 */
namespace Utility
{
    public class SrBridgeRelaySwitchedOutputFeature : IFeatures
    {
        /// <summary>
        /// FeatureId, LongName and ShortName each pass a distinct number.
        /// </summary>
        public string FeatureId { get { return v.dq(4563); } }
        public string LongName { get { return v.dq(4607); } }
        public string ShortName { get { return v.dq(4481); } }
        public string RelayBehavior { get { return v.dq(4485); } }
        /// <summary>
        /// The script id the device's feature description names.
        /// </summary>
        public string ScriptId { get { return nameof(ScriptId); } }

        /// <summary>
        /// bi maps its input through one chain of conditional tests with no loops or state. It
        /// takes the difference between value and a fixed offset, returns a constant for each of
        /// fourteen listed differences, and returns the final constant otherwise.
        /// </summary>
        internal static int bi(int value)
        {
            int a = value;
            // The tested differences are all distinct, so the order of the tests changes no
            // result. Any unlisted difference falls to the last line, including negatives and 3,
            // 4, 9, 10 and 16. The unchecked blocks let the constant arithmetic wrap instead of
            // failing to compile; the subtraction from value sits outside them.
            return
                a - unchecked(~290015946 + 290016097) == 1 ? unchecked(~(297322808 + 115265467) + 412588286) :
                a - unchecked(~290015946 + 290016097) == 2 ? unchecked(-((1348167056 >> 1) + -674083509)) :
                a - unchecked(~290015946 + 290016097) == 6 ? unchecked((-~(-2019751496 >> 3) >> 3) - -31558607) :
                a - unchecked(~290015946 + 290016097) == 8 ? 443344337 ^ -443344352 :
                a - unchecked(~290015946 + 290016097) == 0 ? unchecked(-(518442520 - 518442448)) >> 3 :
                a - unchecked(~290015946 + 290016097) == 5 ? ~unchecked(691190990 + -691190986) :
                a - unchecked(~290015946 + 290016097) == 7 ? unchecked(~-(-317076995) + 317076992) :
                a - unchecked(~290015946 + 290016097) == 15 ? ~unchecked(-649352350 - -649352337) :
                a - unchecked(~290015946 + 290016097) == 13 ? unchecked(~(-1320589855 - -267012516 ^ -479539533) - -576282871) :
                a - unchecked(~290015946 + 290016097) == 18 ? unchecked((~-(1999065649) >> 4) + -124941654) :
                a - unchecked(~290015946 + 290016097) == 12 ? unchecked(-552889835 - -552889773) :
                a - unchecked(~290015946 + 290016097) == 17 ? unchecked(~-163008289 + -263242202) ^ 100233856 :
                a - unchecked(~290015946 + 290016097) == 11 ? unchecked(-~-(58)) :
                a - unchecked(~290015946 + 290016097) == 14 ? ~unchecked(-(-147213011) + -371736092) ^ 224523123 :
                                          unchecked(-((504477987 ^ -254250849) + 288765509));
        }
    }
}
