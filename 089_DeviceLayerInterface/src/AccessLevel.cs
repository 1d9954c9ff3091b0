namespace DeviceLayerInterface
{
    /// <summary>
    /// An access level of a device: its id, its name and the password that opens it. Custom levels
    /// are the ones a caller makes up rather than reads from the device or the settings database.
    /// </summary>
    public class AccessLevel
    {
        public AccessLevel(byte id, AccessLevelPassword password)
            : this(id, null, password, false)
        {
        }

        public AccessLevel(byte id, string name, AccessLevelPassword password, bool isCustom)
        {
            Id = id;
            Name = name;
            Password = password;
            IsCustom = isCustom;
        }

        public byte Id { get; private set; }

        public string Name { get; private set; }

        public AccessLevelPassword Password { get; private set; }

        public bool IsCustom { get; private set; }
    }
}
