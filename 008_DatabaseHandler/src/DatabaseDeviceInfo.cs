namespace DatabaseHandler
{
	using System;

	/// <summary>
	/// Device information extracted from command database.
	/// </summary>
	public class DatabaseDeviceInfo
	{
		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>
		/// The name.
		/// </value>
		public string Name { get; set; }

		/// <summary>
		/// Gets or sets the version.
		/// </summary>
		/// <value>
		/// The version.
		/// </value>
		public string Version { get; set; }

		/// <summary>
		/// Gets or sets the protocol.
		/// </summary>
		/// <value>
		/// The protocol.
		/// </value>
		public string Protocol { get; set; }
	}
}
