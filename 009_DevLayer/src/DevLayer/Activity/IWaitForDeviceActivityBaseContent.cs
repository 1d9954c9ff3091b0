using ActivitiesInterface;
using CommLayer;
using CommLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The WaitForDeviceActivityBaseContent class is the base class for all WaitDeviceActivity classes.
    /// It acts as placeholder for the base functionality.
    /// </summary>
    public interface IWaitForDeviceActivityBaseContent : IActivityContent
    {
        /// <summary>
        /// Get or set the CommunicationType
        /// </summary>
        CommType CommunicationType { get; set; }

        /// <summary>
        /// Get or set the communication Manager property. <see cref="ICommunicationManager"/>
        /// </summary>
        ICommunicationManager CommunicationManager { get; set; }

        /// <summary>
        /// Set the current step event handler from the activity to this wrapper
        /// </summary>
        /// <param name="step">The current step property</param>
        void SetCurrentStep(string step);
    }
}
