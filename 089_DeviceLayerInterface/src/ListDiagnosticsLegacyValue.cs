using System.Collections.Generic;

namespace DeviceLayerInterface
{
    /// <summary>
    /// A diagnostics value read as a list of equally long numbers.
    /// </summary>
    public class ListDiagnosticsLegacyValue : DiagnosticsLegacyValue
    {
        public List<DiagnosticsLegacyValueListItem> ListItems { get; set; }
    }
}
