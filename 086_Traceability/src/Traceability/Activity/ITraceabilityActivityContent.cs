using System;
using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;

namespace Traceability.Activity
{
    /// <summary>
    /// The content the TraceabilityActivity reads and fills.
    /// </summary>
    public interface ITraceabilityActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; }

        IDeviceLayer DevLayer { get; }

        /// <summary>
        /// True when what is written is verified, and so is the recorded session.
        /// </summary>
        bool WriteAndVerify { get; }

        ExitCode LastExitCode { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
