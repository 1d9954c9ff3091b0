using System;
using ActivitiesInterface;
using DeviceLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The content the IdenticalDeviceComparisonActivity reads and fills.
    /// </summary>
    public interface IIdenticalDeviceComparisonActivityContent : IActivityContent
    {
        IDeviceLayer DevLayer { get; set; }

        bool CommissionAll { get; }

        bool MultipleDeviceConfiguring { get; }

        bool WriteAndVerify { get; }

        ExitCode LastExitCode { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
