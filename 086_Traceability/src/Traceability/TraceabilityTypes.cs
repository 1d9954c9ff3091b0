namespace Traceability
{
    /// <summary>
    /// The tool that programmed a device, as its id is written in the log. Dynamic6Programmer is
    /// the last id a log record may hold.
    /// </summary>
    public enum TraceabilityProgrammerType
    {
        Unknown = 0,
        ExpertOrderingSoftware,
        ProgramOTP,
        Dynamic6Programmer
    }

    /// <summary>
    /// The interface a device was programmed through, as its id is written in the log. Other is the
    /// last id a log record may hold.
    /// </summary>
    public enum TraceabilityInterfaceType
    {
        Unknown = 0,
        Bootloader,
        MAC,
        I2C,
        LIN,
        ETH,
        XCPOnLIN,
        XCP,
        USB,
        Other
    }

    /// <summary>
    /// What a started session reports: a session written, a session written and verified, or, for
    /// a device without traceability, the record that stands for it.
    /// </summary>
    public enum TraceabilitySessionMode
    {
        StartSession,
        VerifySessionData,
        EmptySession,
        KnownSession
    }
}
