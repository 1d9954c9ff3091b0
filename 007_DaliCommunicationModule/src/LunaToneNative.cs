using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Defines the functions
/// exported by the LunaToneWrapperWin32.dll
/// </summary>
internal static class LunaToneNative
{
    internal const string IMPORT_LIBRARY = "LunaToneWrapperWin32.dll";

    #region Generic DLL Functions

    ///<summary>
    ///Returns the version of the LunaToneWrapper.dll
    ///</summary>
    [DllImport(IMPORT_LIBRARY, EntryPoint = "GetDLLVersionString", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void GetDLLVersionString(StringBuilder stringReply);

    #endregion

    #region LunaTone API

    [DllImport(IMPORT_LIBRARY, EntryPoint = "OpenDevice", CallingConvention = CallingConvention.Cdecl)]
    internal static extern bool OpenDevice(string serialNumber);

    /// <returns>True - when closed</returns>
    [DllImport(IMPORT_LIBRARY, EntryPoint = "CloseDevice", CallingConvention = CallingConvention.Cdecl)]
    internal static extern bool CloseDevice();

    ///<summary>
    ///Sends a DALI command.
    ///</summary>
    [DllImport(IMPORT_LIBRARY, EntryPoint = "SendData", CallingConvention = CallingConvention.Cdecl)]
    internal static extern int SendData(uint command, uint data, ushort address, bool sendTwice);

    ///<summary>
    ///Toggle the power supply to a DALI bus.
    ///</summary>
    [DllImport(IMPORT_LIBRARY, EntryPoint = "SetBusPower", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void SetBusPower(bool on);

    ///<summary>
    ///Returns the current device name and manufacturer.
    ///</summary>
    [DllImport(IMPORT_LIBRARY, EntryPoint = "GetDeviceInformation", CallingConvention = CallingConvention.Cdecl)]
    internal static extern void GetDeviceInformation(StringBuilder deviceName, StringBuilder manufacturer);

    #region LunaToneFirmware v0.7+

    ///<summary>
    ///Scans for all connected LunaTone devices.
    ///</summary>
    [DllImport(IMPORT_LIBRARY, EntryPoint = "Scan", CallingConvention = CallingConvention.Cdecl)]
    private static extern IntPtr Scan();

    ///<summary>
    ///Must be called to free device list returned from the Scan function
    ///</summary>
    [DllImport(IMPORT_LIBRARY, EntryPoint = "FreeFoundDevicesWin32", CallingConvention = CallingConvention.Cdecl)]
    private static extern void FreeFoundDevicesWin32(IntPtr properties);
    #endregion

    #endregion

    /// <summary>
    /// Returns a list of found devices serial numbers
    /// </summary>
    /// <returns></returns>
    /// <exception cref="System.ContextMarshalException"></exception>
    internal static List<string> ScanSerialNumbers()
    {
        // The native list must be released by GetSerialNumbers; calling Scan elsewhere without
        // FreeFoundDevicesWin32 leaks it.
        var pointer = Scan();
        return GetSerialNumbers(pointer);
    }

    /// <summary>
    /// Frees the native list on every exit path, including both failure throws, so the pointer must
    /// not be used after this returns.
    /// </summary>
    private static List<string> GetSerialNumbers(IntPtr pointer)
    {
        var obj = Marshal.PtrToStructure(pointer, typeof(DeviceList));

        if (obj == null)
        {
            FreeFoundDevicesWin32(pointer);
            throw new System.ContextMarshalException("Unable to read from LunaToneWrapper.dll");
        }

        var info = (DeviceList)obj;

        // DeviceInfos points to a contiguous array of NumberOfDevices SerialNumberHolder entries;
        // a count of zero returns an empty list.
        var size = info.NumberOfDevices;
        var device = info.DeviceInfos;

        var serialNumbers = new List<string>();

        for (var i = 0; i < size; i++)
        {
            var entry = Marshal.PtrToStructure(device, typeof(SerialNumberHolder));

            if (entry == null)
            {
                FreeFoundDevicesWin32(pointer);
                throw new ContextMarshalException("Unable to read from LunaToneWrapper.dll");
            }

            var deviceInfo = (SerialNumberHolder)entry;
            serialNumbers.Add(deviceInfo.SerialNumber);
            // Steps by the marshalled struct size, so SerialNumberHolder's layout must match the
            // native entry exactly or later serial numbers are read from wrong offsets. With a
            // size of 16, entry 2 starts 32 bytes after the first.
            device = (IntPtr)(device.ToInt64() + Marshal.SizeOf(typeof(SerialNumberHolder)));
        }

        // Serial numbers are already copied into managed strings here, so freeing the native list
        // does not affect the returned values.
        FreeFoundDevicesWin32(pointer);
        return serialNumbers;
    }
}
