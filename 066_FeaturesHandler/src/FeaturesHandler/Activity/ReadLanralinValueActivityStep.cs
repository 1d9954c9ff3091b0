namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of reading the Lanralin value of a device.
    /// </summary>
    public enum ReadLanralinValueActivityStep
    {
        InitializeAndReadLanralinValue,
        AwaitUserToAcknowledgeError,
        LanralinValueSuccessfullyRead
    }
}
