namespace FeaturesHandler.Export
{
    /// <summary>
    /// Where the export of a device stands. Names that mean the same share one value.
    /// </summary>
    public enum ExportProcessState
    {
        Ready,
        InQueue,
        PleaseRetryLater,
        Processing,
        Done,
        ExportSuccessful = Done,
        Failed,
        ExportFailed = Failed
    }
}
