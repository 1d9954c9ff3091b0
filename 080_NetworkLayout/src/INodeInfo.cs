/*
 * Contract for a node's descriptive data: a properties table, display strings for its versions,
 * code, type, identifier and release level, and a settable PropertiesRead flag.
 */
using System.Data;
using Utility;

namespace NetworkLayout
{
    public interface INodeInfo
    {
        bool PropertiesRead { get; set; }

        string DeviceIdentifier { get; }

        DataTable GetProperties();

        string GetDisplayableHardwareVersion();

        string GetDisplayableFirmwareVersion();

        string GetDisplayableTwelveNumberedCode();

        string GetDisplayableDeviceType();

        string GetDisplayableDeviceIdentifier();

        string GetDisplayableFirmwareReleaseLevel();
    }
}
