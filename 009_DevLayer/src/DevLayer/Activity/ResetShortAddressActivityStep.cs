namespace DevLayer.Activity
{
	/// <summary>
	/// An enumeration with the current step.
	/// </summary>
	public enum ResetShortAddressActivityStep
    {
		/// <summary>
		/// Only step of this activity; resetting short addresses happens in this single step.
		/// </summary>
		ResetShortAddress,

		/// <summary>Same step as ResetShortAddress.</summary>
		StartResetShortAddress = ResetShortAddress,
	}
}
