/*
 * A bank reader whose priority and memory bank version come from the value table; its node
 * processing ignores the node, manager and token and calls the parameterless ProcessNode overload.
 */
using CapabilitiesModule;
using CommLayer;
using NetworkLayout;
using Utility.Types;

internal class DefaultCapabilities : BankReader
{
    internal override ushort Priority =>
        (ushort)ValueTable.qb(2);

    internal override MemoryBankVersion BankVersion =>
        new MemoryBankVersion(
            ValueTable.qb(2),
            ValueTable.qb(2));

    internal override void ProcessNode(
        NetworkNode node,
        ICommunicationManager commManager,
        CancellationToken cancellationToken)
    {
        ProcessNode();
    }
}
