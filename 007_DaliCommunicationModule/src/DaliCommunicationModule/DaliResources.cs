namespace DaliCommunicationModule
{
    /// <summary>
    /// Texts under scrambled resource names; each gives its own name.
    /// </summary>
    internal static class DaliResources
    {
        internal static string LocalizedMessageThree => nameof(LocalizedMessageThree);

        internal static string LocalizedMessageFour => nameof(LocalizedMessageFour);
    }
}
