namespace DeviceLayerInterface
{
    /// <summary>
    /// The unit of an emergency light level, given by number.
    /// </summary>
    public enum EmergencyLevelUnit
    {
    }
}
