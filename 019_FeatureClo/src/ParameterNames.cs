/// <summary>
/// The ParameterNames are stored in an internal class.
/// The names can be changed as long as they are initilized in the constructor after these changes.
/// </summary>
internal static class ParameterNames
{
    /// <summary>
    /// The maximum working hours is one of the parameters that is send as metadata to the device
    /// </summary>
    public static string MaximumWorkingHoursKey
    {
        // This key is also used when the data is sent to the device, so renaming it changes what
        // the device receives.
        get { return "MaximumWorkingHours"; }
    }

    /// <summary>
    /// The initial power level is one of the parameters that is send as metadata to the device
    /// </summary>
    public static string InitialPowerLevelKey
    {
        // This key is also used when the data is sent to the device, so renaming it changes what
        // the device receives.
        get { return "InitialPowerLevel"; }
    }
}
