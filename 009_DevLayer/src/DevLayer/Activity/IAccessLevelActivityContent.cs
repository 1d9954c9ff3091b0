using ActivitiesInterface;
using DeviceLayerInterface;

namespace DevLayer.Activity
{
    /// <summary>
    /// The content the set and reset access level activities read.
    /// </summary>
    public interface IAccessLevelActivityContent : IActivityContent
    {
        IDevice ReadDevice { get; set; }

        void SetCurrentStep(string step);
    }
}
