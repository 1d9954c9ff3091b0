namespace FeatureGenerics
{
    /// <summary>
    /// The action on the device that a <see cref="ResultEventArgs"/> reports on.
    /// </summary>
    public enum CommunicationAction
    {
        Read,
        Write,
        Reset,
        Verify,
        VerifyAfterWrite,
        WriteAndVerify
    }
}
