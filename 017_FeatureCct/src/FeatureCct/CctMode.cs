namespace FeatureCct
{
    /// <summary>
    /// Normal: the driver offers a list of colour temperatures to choose from; Custom: it does not.
    /// </summary>
    public enum CctMode
    {
        Normal,
        Custom
    }
}
