using System;

/// <summary>
/// Status codes from the bus: every value is negative except DaliYes at 255.
/// </summary>
internal enum DaliStatus
{
    DaliSwitchtoDsi = -8,
    DaliSwitchtoDali = -7,
    DaliBusok = -6,
    DaliBusshort = -5,
    DaliError = -4,
    DaliTrash = -3,
    DaliNo = -2,
    DaliOk = -1,
    DaliYes = 255,
}

/// <summary>
/// This structure stores data about the devices identified on the Dali Bus
/// </summary>
internal struct DeviceList
{
    /// <summary>
    /// Native pointer to the device records; NumberOfDevices gives how many there are.
    /// </summary>
    public IntPtr DeviceInfos;
    public int NumberOfDevices;
}
