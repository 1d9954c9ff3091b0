/*
 * A bank entry whose IndexMap getter returns its own dictionary, so callers such as LayoutBuilder
 * fill it in place.
 */
using System.Collections.Generic;

internal class BitFieldRegister : BankEntry
{
    private readonly Dictionary<int, ConfigParameter> _indexMap = new Dictionary<int, ConfigParameter>();

    internal BitFieldRegister(int address)
            : base(address, 1)
    {
    }

    internal Dictionary<int, ConfigParameter> IndexMap
    {
        get
        {
            return _indexMap;
        }
    }
}
