namespace FeatureLumiStep
{
    /// <summary>
    /// The LumiStep defaults of a kind of device.
    /// </summary>
    public interface ILumiStepDeviceSpecificDefaults
    {
        bool Enabled { get; }
    }
}
