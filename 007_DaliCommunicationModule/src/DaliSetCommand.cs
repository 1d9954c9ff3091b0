/// <summary>
/// The DALI RS232 interface.
/// </summary>
internal class DaliSetCommand : DaliInterfaceHandler
{
    internal const string RS232 = "RS232";

    internal DaliSetCommand() : base(RS232, false, false)
    {
    }
}
