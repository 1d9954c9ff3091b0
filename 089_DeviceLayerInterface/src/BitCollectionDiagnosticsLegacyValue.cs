using System.Collections.Generic;

namespace DeviceLayerInterface
{
    /// <summary>
    /// A diagnostics value whose bits are shown one by one.
    /// </summary>
    public class BitCollectionDiagnosticsLegacyValue : DiagnosticsLegacyValue
    {
        public List<BitSingleDiagnosticsLegacyValue> BitValues { get; set; }
    }
}
