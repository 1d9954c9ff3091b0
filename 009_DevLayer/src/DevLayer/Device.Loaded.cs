using System;

namespace DevLayer
{
    public partial class Device
    {
        /// <summary>
        /// Ends a load of the device values, from the database or from the capabilities, and tells
        /// the device layer that the next device can be loaded.
        /// </summary>
        private void LoadValuesComplete()
        {
            DeviceInitializedEvent?.Invoke(this, EventArgs.Empty);
        }
    }
}
