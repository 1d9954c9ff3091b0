using System;
using DeviceLayerInterface;
using FeaturesHandler;

namespace Traceability
{
    /// <summary>
    /// Records a programming session in a device's traceability log and reads the log back.
    /// </summary>
    public interface ITraceabilityController
    {
        event EventHandler<TraceabilitySessionEventArgs> SessionStarted;

        event EventHandler<TraceabilityEventArgs> LogRead;

        TraceabilityFormData TraceabilityData { get; }

        void StartSession(IDevice device, TraceabilityProgrammerType programmerType, bool verifySessionData);

        void ReadTraceabilityLog(IDevice device);
    }
}
