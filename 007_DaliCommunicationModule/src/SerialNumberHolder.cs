/*
 * Holds one serial-number string that interop marshals as an ANSI pointer.
 */
using System.Runtime.InteropServices;

internal struct SerialNumberHolder
{
    [MarshalAs(UnmanagedType.LPStr)]
    public string SerialNumber;
}
