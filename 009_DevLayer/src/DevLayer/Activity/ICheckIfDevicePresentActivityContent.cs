using System;
using ActivitiesInterface;
using CommLayer;

namespace DevLayer.Activity
{
    /// <summary>
    /// The content the CheckIfDevicePresentActivity reads and fills.
    /// </summary>
    public interface ICheckIfDevicePresentActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        ExitCode LastExitCode { get; set; }

        Tuple<string, string> StepAndGuiMessage { get; set; }

        void SetCurrentStep(string step);
    }
}
