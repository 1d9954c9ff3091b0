namespace DevLayer.Activity
{
	/// <summary>
	/// The steps of the CheckIfDevicePresentActivity.
	/// </summary>
	public enum CheckIfDevicePresentActivityStep
	{
		/// <summary>Sending the broadcast ping over the protocol.</summary>
		GetProtocol,

		/// <summary>No device answered the ping.</summary>
		CheckIfDevicePresent
	}
}
