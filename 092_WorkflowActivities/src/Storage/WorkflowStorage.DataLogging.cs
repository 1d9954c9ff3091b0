using System.Collections.Generic;
using System.Linq;
using FeatureGenerics.ViewModel;

namespace WorkflowActivities.Storage
{
    /// <summary>
    /// What the data logging, CalmeVio export and CityTouch client steps read and leave behind.
    /// </summary>
    public partial class WorkflowStorage
    {
        /// <summary>
        /// The folder the data logging file of each device is written to.
        /// </summary>
        public string DataLoggingFolder { get; set; }

        /// <summary>
        /// The feature view models of the device, serialized for the CityTouch client.
        /// </summary>
        public List<SerializedFeatureItemData> CityTouchClientViewModelData { get; set; }

        /// <summary>
        /// The features of the device handled (the first in DeviceFeatures, as the read and write
        /// steps take it), serialized from their view models.
        /// </summary>
        internal List<SerializedFeatureItemData> SerializeDeviceFeatures()
        {
            return DeviceFeatures.Values.Take(1)
                .SelectMany(handlers => handlers)
                .SelectMany(handler => handler.FeatureInfos)
                .Where(featureInfo => featureInfo.ViewModel != null)
                .SelectMany(featureInfo => featureInfo.ViewModel.Serialize())
                .ToList();
        }
    }
}
