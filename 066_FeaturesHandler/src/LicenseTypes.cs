using System;
using System.Runtime.InteropServices;

// The structures the native licence library PrivilegesWin32.dll hands LicenseManager.

/// <summary>
/// The header of a native list of displayable details: the count and the first of the entries
/// that follow each other in memory.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct NativeDetailsList
{
    public int NumberOfDetails;
    public IntPtr Details;
}

/// <summary>
/// One displayable detail of the licence: a name and its text, both native ANSI strings.
/// </summary>
[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
internal struct NativeDetailEntry
{
    [MarshalAs(UnmanagedType.LPStr)]
    public string Name;

    [MarshalAs(UnmanagedType.LPStr)]
    public string Details;
}
