/*
 * Sits between BaseCapabilityBuilder and ExtendedCapabilityBuilderA and leaves the fill step
 * empty.
 */
using System.Collections.Generic;

internal class IntermediateCapabilityBuilder : BaseCapabilityBuilder
{
    protected override void FillCapabilityBytes(List<CapabilityEntry> capabilityBytes)
    {
    }
}
