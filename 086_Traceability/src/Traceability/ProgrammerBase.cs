using System;
using CommLayer;
using FeaturesHandler;
using NetworkLayout;
using Utility;

namespace Traceability
{
    /// <summary>
    /// A way of writing and reading the traceability log of a node; each operation ends with one
    /// of the two events.
    /// </summary>
    internal abstract class ProgrammerBase
    {
        internal event EventHandler<TraceabilitySessionEventArgs> SessionStartedEvent;

        internal event EventHandler<TraceabilityEventArgs> TraceabilityLogReadEvent;

        internal abstract TraceabilityFormData FormData { get; }

        internal abstract void StartProgramming(ICommunicationManager commManager, NetworkNode node,
                                                TraceabilityProgrammerType programmerType,
                                                TraceabilityInterfaceType interfaceType, SimpleVersion programmerVersion,
                                                string orderString, bool verifySessionData);

        internal abstract void ReadTraceabilityLog(ICommunicationManager commManager, NetworkNode node);

        protected void OnSessionStarted(TraceabilitySessionMode sessionMode, bool success)
        {
            SessionStartedEvent?.Invoke(this, new TraceabilitySessionEventArgs(sessionMode, success));
        }

        protected void OnTraceabilityLogRead(TraceabilityEventArgs traceabilityEventArgs)
        {
            TraceabilityLogReadEvent?.Invoke(this, traceabilityEventArgs);
        }
    }
}
