/// <summary>
/// A run of bytes in a memory bank: where it starts and how many bytes it has.
/// </summary>
internal class BankEntry
{
    internal BankEntry(int address, int length)
    {
        Address = address;
        Length = length;
    }

    internal int Address { get; private set; }

    internal int Length { get; private set; }
}
