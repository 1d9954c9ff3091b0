using System.Collections.Generic;
using System.Linq;
using CapabilitiesModule;

/// <summary>
/// Turns the capabilities a device reports into the sub-capabilities whose versions are read
/// next. A capability stands for the sub-capability of the same number.
/// </summary>
internal static class CapabilityMapper
{
    internal static List<SubCapability> ExpandCapabilities(List<Capability> capabilities)
    {
        return capabilities.Select(capability => (SubCapability)(int)capability).Distinct().ToList();
    }
}
