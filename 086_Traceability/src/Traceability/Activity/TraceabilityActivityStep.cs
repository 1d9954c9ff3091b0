namespace Traceability.Activity
{
    /// <summary>
    /// The steps of the TraceabilityActivity.
    /// </summary>
    public enum TraceabilityActivityStep
    {
        /// <summary>Recording the programming session in the selected device.</summary>
        StartSession
    }
}
