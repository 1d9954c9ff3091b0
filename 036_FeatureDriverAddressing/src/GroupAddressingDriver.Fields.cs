internal partial class GroupAddressingDriver
{
	/// <summary>
	/// Group size read from the device, kept until the group address reply arrives.
	/// </summary>
	private int _groupSize;
}
