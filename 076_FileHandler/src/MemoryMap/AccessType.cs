namespace FileHandler.MemoryMap
{
    /// <summary>
    /// Access of a memory bank entry, as read from its Access text.
    /// </summary>
    public enum AccessType
    {
        ReadOnly,
        Writable
    }
}
