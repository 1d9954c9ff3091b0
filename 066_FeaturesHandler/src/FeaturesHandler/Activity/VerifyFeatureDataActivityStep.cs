namespace FeaturesHandler.Activity
{
    /// <summary>
    /// The steps of verifying the features written to a device.
    /// </summary>
    public enum VerifyFeatureDataActivityStep
    {
        Verify,
        VerificationFailed
    }
}
