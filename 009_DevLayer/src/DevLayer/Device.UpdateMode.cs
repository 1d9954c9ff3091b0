using NetworkLayout;

namespace DevLayer
{
    public partial class Device
    {
        /// <summary>
        /// A device is in update mode while its node is.
        /// </summary>
        public bool IsInUpdateMode => (Node as DeviceNode)?.IsInUpdateMode ?? false;
    }
}
