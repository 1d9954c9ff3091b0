namespace Utility
{
    /// <summary>
    /// The program variant that is running. Its number is what the device catalogue stores in
    /// PACKAGE.APPLICATION_PROFILE to tell which packages a variant lists.
    /// </summary>
    public enum ApplicationProfile
    {
        WorksDorbelia,
        WorksVenusPump,
        Engineering
    }
}
