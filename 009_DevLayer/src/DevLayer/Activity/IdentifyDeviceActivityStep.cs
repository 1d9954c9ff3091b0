namespace DevLayer.Activity
{
	/// <summary>
	/// An enumeration with the steps of the IdentifyDeviceActivity. Each step has an associated <see cref="Steps.step"/> in the step handler.
	/// </summary>
	public enum IdentifyDeviceActivityStep
	{
		/// <summary>
		/// Identify the device using dali macro's
		/// </summary>
		IdentifyDevice,

        ///<summary>
        ///An error method that adds an error to the transform activity object containing 
        ///the Error type as No Devices and a connection error gui error string
        /// </summary>
        IdentificationErrorNoDevices,

		///<summary>
		///An error method that adds an error to the transform activity object containing 
		///the Error type as Multiple Devices and a connection error gui error string
		/// </summary>
		IdentificationErrorMultipleDevices,

		///<summary>
		///An error method that adds an error to the transform activity object containing 
		///the Error type as Unsupported Devices and a connection error gui error string
		/// </summary>
		IdentificationErrorUnsupportedDevice,

		///<summary>
		///<para>This error can occur if you identify the device with connect. Connect assigns a short address. However, you 
		///don't know if the short address was already there. There is no way to find out in this case.</para>
		///<para>Just be sure to not connect a device that has already been identified. (so the identified flag should be not set)
		///or use a database that contains all the devices.</para>
		/// </summary>
		IdentificationCollisionOnShortAddress,

		///<summary>
		///In this case all the short addresses are going to be reset until no other devices are present.
		/// </summary>
		IdentificationResettingAddresses,

		///<summary>
		///In this case the identified device has been sent to the product and hence IdentificationDone is set in the method.
		/// </summary>
		IdentificationDone,

		///<summary>
		///If the device is not added to the product specifications in the database its unsupported. 
		///Then ResetAddress is called and a colored msg indicating that the device is unsupported is added.
		///</summary>
		IdentificationUnsupportedDevice,

        ///<summary>
        ///An error method that shows an error and informs the user to connect with supported devices only
        /// </summary>
        IdentificationSupportedDevicesOnly,

		///<summary>
		///Step to resolve an issue in the database.
		/// </summary>
		DatabaseError,

		/// <summary>Start of the identification (same step as IdentifyDevice).</summary>
		Start = IdentifyDevice,

		/// <summary>Loading the found devices from the database (same step as DatabaseError).</summary>
		Prepare = DatabaseError,

		/// <summary>A found node has a temporary address (same step as IdentificationCollisionOnShortAddress).</summary>
		UsedTemp = IdentificationCollisionOnShortAddress,

		/// <summary>The user chose to reset the addresses (same step as IdentificationResettingAddresses).</summary>
		WaitForUserSelection = IdentificationResettingAddresses,

		/// <summary>The target device is chosen (same step as IdentificationDone).</summary>
		CheckTempUsed = IdentificationDone,

		/// <summary>Communication or the number of found devices failed the check.</summary>
		CheckCommunication,

		/// <summary>A found device is not supported or not writable.</summary>
		FindTargetDevices
	}

}
