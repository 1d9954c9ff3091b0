using System;
using System.Collections.Generic;
using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The content the initialize and finalize communication activities read and fill.
    /// </summary>
    public interface IInitializeFinalizeCommunicationActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        CommType CommunicationType { get; set; }

        IDevice WriteDevice { get; set; }

        /// <summary>
        /// The identifiers of the devices finalized so far.
        /// </summary>
        List<string> UniqueDeviceIds { get; }

        /// <summary>
        /// The number of devices finalized so far.
        /// </summary>
        uint BatchProgress { get; set; }

        /// <summary>
        /// The memory banks whose dirty bits were found invalid at initialization.
        /// </summary>
        List<ushort> InvalidDirtyBitsMemoryBanks { get; set; }

        ExitCode LastExitCode { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
