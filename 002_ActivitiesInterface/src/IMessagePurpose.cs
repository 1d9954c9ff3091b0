namespace ActivitiesInterface
{
    /// <summary>
    /// Marker for how a step ended; the purposes are told apart by type.
    /// </summary>
    public interface IMessagePurpose
    {
    }
}
