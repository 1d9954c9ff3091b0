// Placeholder for the emergency plug-in's hidden text table (script id, resource names): the real
// texts are not in the source, so each read gives back the member's name and the number asked for.
internal static class MessageCatalog
{
    internal static string cq(int index)
    {
        return nameof(cq) + index;
    }
}
