/*
 * Base class for device details read from a node. It has properties for firmware and identity,
 * plus display helpers that turn each missing or unknown value into Strings.UNDEFINED. Subclasses
 * supply the property table.
 */
using System.Data;
using Utility;

namespace NetworkLayout
{
    public abstract class NodeInfo : INodeInfo
    {
        public bool PropertiesRead { get; set; }

        public int? FirmwareRevision { get; set; }

        public int? FamilyType { get; set; }

        public byte[] TwelveNumberedCode { get; set; }

        public DeviceType DeviceType { get; set; }

        public string DeviceIdentifier { get; set; }

        public string FirmwareReleaseLevel { get; set; }

        public abstract DataTable GetProperties();

        public virtual string GetDisplayableHardwareVersion()
        {
            return Strings.UNDEFINED;
        }

        public string GetDisplayableFirmwareVersion()
        {
            string version = Strings.UNDEFINED;

            // A null revision shows as undefined; otherwise the integer is printed, so 12 becomes
            // "12".
            if (FirmwareRevision != null)
            {
                version = FirmwareRevision.ToString();
            }

            return version;
        }

        public string GetDisplayableTwelveNumberedCode()
        {
            string code = Strings.UNDEFINED;

            // A null array and a zero-length array both show as undefined, so only non-empty codes
            // are converted to hex text.
            if ((TwelveNumberedCode != null) && (TwelveNumberedCode.Length != 0))
            {
                code = Conversion.ParseByteArrayToHexString(TwelveNumberedCode);
            }

            return code;
        }

        public string GetDisplayableDeviceType()
        {
            // A DeviceType value outside the enum's defined members, such as a cast integer, shows
            // as undefined rather than as a number.
            if (System.Enum.IsDefined(typeof(DeviceType), DeviceType))
            {
                return System.Enum.GetName(typeof(DeviceType), DeviceType);
            }

            return Strings.UNDEFINED;
        }

        public string GetDisplayableDeviceIdentifier()
        {
            if (string.IsNullOrEmpty(DeviceIdentifier))
            {
                return Strings.UNDEFINED;
            }

            return DeviceIdentifier;
        }

        public string GetDisplayableFirmwareReleaseLevel()
        {
            // Unlike the identifier check, whitespace-only text also counts as missing here.
            if (string.IsNullOrWhiteSpace(FirmwareReleaseLevel))
            {
                return Strings.UNDEFINED;
            }

            return FirmwareReleaseLevel;
        }
    }
}
