/// <summary>
/// Texts the lamp selection shows for values it cannot name.
/// </summary>
internal static class CommonStrings
{
    internal static string NotAvailable => FeatureLampSelection.Strings.ResourceManagerInstance.GetString("NotAvailable");
}
