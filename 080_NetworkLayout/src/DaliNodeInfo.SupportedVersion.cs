using Landevan.RecordingStorage;

namespace NetworkLayout
{
    public partial class DaliNodeInfo
    {
        /// <summary>
        /// Protocol specific supported DALI version for CSV output
        /// </summary>
        /// <returns>Supported DALI version as major.minor, or the empty string when not read</returns>
        public string GetDisplayableSupportedDaliVersion()
        {
            string result = Strings.EMPTY_STRING;

            if (SupportedDaliVersionMajor != null && SupportedDaliVersionMinor != null)
            {
                result = SupportedDaliVersionMajor + Resources.POINT_DELIMITER + SupportedDaliVersionMinor;
            }

            return result;
        }
    }
}
