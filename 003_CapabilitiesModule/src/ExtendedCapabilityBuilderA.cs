/*
 * Keeps the inherited fill step empty, so the inherited getter still returns an empty list.
 */
using System.Collections.Generic;

internal class ExtendedCapabilityBuilderA : IntermediateCapabilityBuilder
{
    protected override void FillCapabilityBytes(List<CapabilityEntry> capabilityBytes)
    {
    }
}
