using WorkflowDataHandler;

namespace WorkflowActivities.Storage
{
    public partial class WorkflowStorage
    {
        /// <summary>
        /// The number of devices the user entered for the batch; BatchProgress counts the devices
        /// finished in it.
        /// </summary>
        public uint BatchSize { get; set; }

        /// <summary>
        /// The outcome of the current device for its log entry; a device counts as failed until
        /// its configuration result is assigned.
        /// </summary>
        public ConfigurationResult ConfigurationResult { get; set; } = ConfigurationResult.Failure;
    }
}
