/// <summary>
/// The DALI USB interface; it can sniff the bus and switch bus power. It serves every selection
/// that is not RS232, and is the one in use while nothing is selected.
/// </summary>
internal class DaliQueryCommand : DaliInterfaceHandler
{
    internal DaliQueryCommand() : base("DALI USB", true, true)
    {
    }

    public override bool IsEnabled => SelectedInterfaceName != DaliSetCommand.RS232;
}
