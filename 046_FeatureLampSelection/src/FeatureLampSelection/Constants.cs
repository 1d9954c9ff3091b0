using CommLayerInterface;

namespace FeatureLampSelection
{
    internal static class Constants
    {
        internal static class ScriptStatus
        {
            /// <summary>
            /// The state the features handler gives a data handler while it writes: the lamps read
            /// then are reconciled with the selection, which is written next.
            /// </summary>
            internal const ReadWriteStatus Idle = ReadWriteStatus.Writing;
        }
    }
}
