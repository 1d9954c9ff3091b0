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
        Engineering,
        LightDesigner,
        Workflow,
        Manufacturing,
        Service,
        OptimaPlus,
        Router,
        MultiOneExpress,
        PROFILE_FOR_READER,
        PROFILE_FOR_EXTERNAL_SECURITY_WRITER,
        ComConsole,
        ComGui,
        Debug,
        DeviceIdentification,
        DaliFactoryNew
    }
}
