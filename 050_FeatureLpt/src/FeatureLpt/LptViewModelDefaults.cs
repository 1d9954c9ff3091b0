/*
 * Supplies the byte-code-to-text tables for execution state and test result. Each property builds
 * a new dictionary on every read, so changing a returned table leaves later reads unchanged. The
 * view model takes each parameter's Min, Max and default Value from these keys.
 */
using System.Collections.Generic;

namespace FeatureLpt
{
    public static class LptViewModelDefaults
    {
        /// <summary>
        /// Gets the Execution_State default values.
        /// </summary>
        public static Dictionary<byte, string> ExecutionStateDefaults
        {
            get
            {
                // Keys span 0x00 to 0x02, so the range is 0 to 2, and 0x01 falls inside it with no
                // text.
                Dictionary<byte, string> defaults = new Dictionary<byte, string>()
                {
                    {(0x00), Strings.ExecutionStateIdleText},
                    {(0x02), Strings.ExecutionStateRunningText}
                };
                return defaults;
            }
        }

        /// <summary>
        /// Gets the Test_Result default values.
        /// </summary>
        public static Dictionary<byte, string> TestResultDefaults
        {
            get
            {
                // Key order does not matter: Min() gives 0x00 and Max() gives 0x03.
                Dictionary<byte, string> defaults = new Dictionary<byte, string>()
                {
                    {(0x00), Strings.TestResultFailText},
                    {(0x02), Strings.TestResultSkippedText},
                    {(0x03), Strings.TestResultPassText},
                    {(0x01), Strings.TestResultUnknownText}
                };
                return defaults;
            }
        }
    }
}
