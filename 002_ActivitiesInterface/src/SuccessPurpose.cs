/*
 * Empty marker types for IMessagePurpose. Receivers tell outcomes apart only by the concrete type,
 * as InvokeDone does with its type checks.
 */
namespace ActivitiesInterface
{

    public class FailurePurpose : IMessagePurpose
    {
    }

    public class SuccessPurpose : IMessagePurpose
    {
    }

    public class SkipPurpose : IMessagePurpose
    {
    }

    public class RetryPurpose : IMessagePurpose
    {
    }

    public class CancelPurpose : IMessagePurpose
    {
    }

    public class TerminatedPurpose : IMessagePurpose
    {
    }


}
