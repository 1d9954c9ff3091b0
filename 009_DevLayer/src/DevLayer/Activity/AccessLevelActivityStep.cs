namespace DevLayer.Activity
{
	/// <summary>
	/// The steps of the SetAccessLevelActivity and the ResetAccessLevelActivity.
	/// </summary>
	public enum AccessLevelActivityStep
	{
		/// <summary>Setting the engineering access level on the read device.</summary>
		StartSetAccessLevel,

		/// <summary>Resetting the access level of the read device.</summary>
		StartResetAccessLevel
	}
}
