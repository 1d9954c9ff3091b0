namespace FeatureGenerics
{
    /// <summary>
    /// Outcome of a feature action as reported in <see cref="ResultEventArgs"/>; callers use several
    /// names for each outcome, and names of one outcome share its value.
    /// </summary>
    public enum Success
    {
        OK,
        Ok = OK,
        Success = OK,
        Successful = OK,
        Passed = OK,
        Yes = OK,

        Warning,

        Incomplete,

        Error,
        Failed = Error,
        Fail = Error,
        Failure = Error,
        No = Error,
        CommunicationDeviceError = Error
    }
}
