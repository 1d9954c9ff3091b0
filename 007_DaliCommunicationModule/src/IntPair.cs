/// <summary>
/// Holds two int values as public fields, with no behaviour.
/// </summary>
internal struct IntPair
{
    public int FirstValue;
    public int SecondValue;
}
