/// <summary>
/// The action a <see cref="HighLevelLoggingEventArgs"/> reports on.
/// </summary>
public enum CommunicationState
{
    Reading,
    Writing,
    Resetting
}
