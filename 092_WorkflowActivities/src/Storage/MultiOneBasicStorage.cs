namespace WorkflowActivities.Storage
{
    /// <summary>
    /// The storage of the Basic flow: the user's choice between reading a device and writing it, and
    /// whether the reader is connected.
    /// </summary>
    public class MultiOneBasicStorage : WorkflowStorage
    {
        public BasicUserAction BasicUserAction { get; set; }

        /// <summary>
        /// Whether a supported interface (an NFC reader) is connected, as the preparation last
        /// found it.
        /// </summary>
        public bool DeviceConnected { get; set; }
    }
}
