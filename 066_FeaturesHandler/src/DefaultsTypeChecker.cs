/// <summary>
/// Lets derived resolvers check a type name against one string from StringResolver.
/// </summary>
internal class DefaultsTypeChecker
{
    protected static bool IsZentevikTypeName(string typeName)
    {
        return typeName == StringResolver.GetString(7314);
    }
}
