namespace DevLayer.Activity
{
	/// <summary>
	/// An enumeration with the current step.
	/// </summary>
	public enum LogDevicePropertiesActivityStep
    {
		/// <summary>
		/// Only step of this activity; each step has an associated step in the step handler.
		/// </summary>
		LogDeviceProperties,

		/// <summary>Same step as LogDeviceProperties.</summary>
		LogProperties = LogDeviceProperties,
	}
}
