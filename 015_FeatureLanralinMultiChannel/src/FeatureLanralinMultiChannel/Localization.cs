namespace FeatureLanralinMultiChannel
{
    /// <summary>
    /// Messages of this feature that are not labels of the view.
    /// </summary>
    internal static class Localization
    {
        internal static string ArgumentIsNull => Strings.ResourceManager.GetString("ArgumentIsNull", Strings.Culture);
    }
}
