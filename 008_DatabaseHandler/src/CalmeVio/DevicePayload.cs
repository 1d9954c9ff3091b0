/*
 * Plain holder of device data: firmware version parts, revision, device type and linked fixture
 * id.
 */
namespace DatabaseHandler.CalmeVio
{
    public class DevicePayload
    {
        public int FirmwareMajorVersion { get; set; }
        public int FirmwareMinorVersion { get; set; }
        public int SvnRevision { get; set; }
        public string DeviceTypeId { get; set; }
        public string AssociatedFixtureId { get; set; }
    }
}
