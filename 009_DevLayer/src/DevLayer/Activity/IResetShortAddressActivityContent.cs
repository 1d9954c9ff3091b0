using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;
using System;

namespace DevLayer.Activity
{
    /// <summary>
    /// The ResetShortAddressActivityContent class is the base class for all ResetShortAddressActivityContent classes.
    /// It acts as placeholder for the base functionality.
    /// </summary>
    public interface IResetShortAddressActivityContent : IActivityContent
    {
        /// <summary>
        /// Get or set the communication Manager property. <see cref="CommLayer.ICommunicationManager"/>
        /// </summary>
        ICommunicationManager CommunicationManager { get; set; }

        /// <summary>
        /// Get or set the read device property. <see cref="IDevice"/>
        /// </summary>
        IDevice ReadDevice { get; set; }

        /// <summary>
        /// Get the commission all property
        /// </summary>
        bool CommissionAll { get; }

        /// <summary>
        /// Set the step and GUI message with a tuple. The tuple item1 is the Step and item2 is the GUI string.
        /// </summary>
        Tuple<string, string> StepAndGuiMessage { set; }

        /// <summary>
        /// Set the exit code of the last failure.
        /// </summary>
        ExitCode LastExitCode { set; }

        /// <summary>
        /// Set the current step event handler from the activity to this wrapper
        /// </summary>
        /// <param name="step">The current step property</param>
        void SetCurrentStep(string step);
    }
}
