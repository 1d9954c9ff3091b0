namespace WorkflowActivities.Storage
{
    /// <summary>
    /// The storage of the Basic flow: the user's choice between reading a device and writing it.
    /// </summary>
    public class MultiOneBasicStorage : WorkflowStorage
    {
        public BasicUserAction BasicUserAction { get; set; }
    }
}
