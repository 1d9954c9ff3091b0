/// <summary>
/// A run of bytes in a memory bank that holds the value of one parameter.
/// </summary>
internal class PropertyEntry : BankEntry
{
    internal PropertyEntry(ConfigParameter property, int address, int length)
        : base(address, length)
    {
        Property = property;
    }

    internal ConfigParameter Property { get; private set; }
}
