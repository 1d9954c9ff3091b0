/*
 * Abstract contract for traceability scripts. FindRecord starts a timestamp search that reports
 * through DeterminedRecordIndex, and ReadRecord starts reading a record into RecordData.
 */
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using FeaturesHandler.Scripts.Traceability;
using NetworkLayout;

internal abstract class TraceabilityScriptBase : FeatureScript
{
    internal TraceabilityScriptBase(ICommunicationManager commManager) : base(commManager)
    {
    }

    internal abstract int? DeterminedRecordIndex { get; }
    internal abstract TraceabilityRecordData RecordData { get; }

    internal abstract void FindRecord(int timeStamp, bool reversedSearch, NetworkNode node);
    internal abstract void ReadRecord(int recordIndex, NetworkNode node);
}
