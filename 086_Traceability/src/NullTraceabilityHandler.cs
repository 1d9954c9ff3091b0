/*
 * Stands in for a real traceability programmer: it contacts no device, reports every request as an
 * immediate success through the ProgrammerBase callbacks and offers no form data.
 */
using CommLayer;
using FeaturesHandler;
using NetworkLayout;
using Traceability;
using Utility;

internal class NullTraceabilityHandler : ProgrammerBase
{
    #region Properties
    
    internal override TraceabilityFormData FormData
    {
        // Returns null, not an empty object, so callers of FormData must handle a missing result.
        get { return null; }
    }
    
    #endregion
    
    #region ProgrammerBase methods
    
    internal override void StartProgramming(ICommunicationManager commManager, NetworkNode node,
                                            TraceabilityProgrammerType programmerType,
                                            TraceabilityInterfaceType interfaceType, SimpleVersion programmerVersion,
                                            string orderString, bool verifySessionData)
    {
        // Only verifySessionData is used, to pick the reported mode; the event fires before this
        // method returns.
        OnSessionStarted(verifySessionData
                             ? TraceabilitySessionMode.VerifySessionData
                             : TraceabilitySessionMode.StartSession, true);
    }

    internal override void ReadTraceabilityLog(ICommunicationManager commManager, NetworkNode node)
    {
        OnTraceabilityLogRead(new TraceabilityEventArgs(true));
    }

    #endregion
}
