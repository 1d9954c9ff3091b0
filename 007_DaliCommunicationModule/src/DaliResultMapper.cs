using DaliCommunicationModule;
using IOLab.Dali;

/// <summary>
/// Turns the SDK's result of an exchange into the module's: no backward frame is NoDataAvail, an
/// interface or frame error is Fail.
/// </summary>
internal static class DaliResultMapper
{
    internal static CommunicationResult ToCommunicationResult(DaliResults result)
    {
        switch (result)
        {
            case DaliResults.Success:
                return CommunicationResult.Success;
            case DaliResults.NoDataAvail:
                return CommunicationResult.NoDataAvail;
            case DaliResults.Collision:
                return CommunicationResult.Collision;
            default:
                return CommunicationResult.Fail;
        }
    }
}
