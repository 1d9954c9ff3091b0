using ActivitiesInterface;
using CommLayer;
using DeviceLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The content the LogDevicePropertiesActivity reads.
    /// </summary>
    public interface ILogDevicePropertiesActivityContent : IActivityContent
    {
        ICommunicationManager CommunicationManager { get; set; }

        IDeviceLayer DevLayer { get; set; }

        /// <summary>
        /// True when the workflow only identifies, so the node properties are read first.
        /// </summary>
        bool IdentifyOnly { get; }

        void SetCurrentStep(string step);
    }
}
