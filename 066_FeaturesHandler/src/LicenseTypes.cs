using System;
using System.Runtime.InteropServices;

// Types the native licence library PrivilegesWin32.dll exchanges with LicenseManager. Their members
// are the library's own and are not in the source; nothing in the program names one.

/// <summary>
/// A plug-in the licence grants rights on.
/// </summary>
internal enum Plugin
{
}

/// <summary>
/// What may be done with a plug-in.
/// </summary>
internal enum PluginOperation
{
}

/// <summary>
/// The outcome of handing the licence library new proxy settings.
/// </summary>
internal enum ProxyUpdateResult
{
}

/// <summary>
/// The outcome of the licence library's check that the licence is genuine.
/// </summary>
internal enum LicenseGenuineResult
{
}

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
