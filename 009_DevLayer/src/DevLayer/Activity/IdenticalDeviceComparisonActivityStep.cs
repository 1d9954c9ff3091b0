namespace DevLayer.Activity
{
	/// <summary>
	/// An enumeration with the steps of the IdenticalDeviceComparisonActivity. Each step has an associated <see cref="Steps.step"/> in the step handler.
	/// </summary>
	public enum IdenticalDeviceComparisonActivityStep
	{
		/// <summary>
		///	Compare the transformed device vs activity device object to see if they refer to the same device.
		/// </summary>
		CheckIfDevicesAreTheSame,

        ///<summary>
        ///An error in that situation, forms an error popup and adds it to the error list.
        /// </summary>
        DevicesNotMatchingError,

		///<summary>
		///In this case no device was there for transform hence, a small text is added that should be replaced.
		/// </summary>
		IdentificationErrorNoDevices,

		/// <summary>Same step as CheckIfDevicesAreTheSame.</summary>
		IdenticalDeviceComparison = CheckIfDevicesAreTheSame,

		/// <summary>Same step as DevicesNotMatchingError.</summary>
		DevicesNotTheSame = DevicesNotMatchingError,

		/// <summary>Same step as IdentificationErrorNoDevices.</summary>
		DevicesNotFound = IdentificationErrorNoDevices
	}
}
