/// <summary>
/// Where the counter lies: whole hours, 4 bytes big-endian, in BANK1; minutes, 3 bytes least
/// significant first, in BANK2, which also takes the counter's command entry.
/// </summary>
abstract partial class WorkingHoursScriptBase
{
    protected const ushort BANK1 = 0x00D0;
    protected const byte WorkingHoursAddress = 3;
    protected const byte WorkingHoursLength = 4;

    protected const ushort BANK2 = 0x00D1;
    protected const byte WorkingHour145 = 3;
    protected const byte WorkingHour145Length = 3;
    protected const byte WorkingHoursAddressXeb180 = 0x40;
}
