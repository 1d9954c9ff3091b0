namespace FeaturesHandler.Export
{
    /// <summary>
    /// Shows which device is being exported.
    /// </summary>
    public delegate void UpdateDeviceLabelDelegate(string label);
}
