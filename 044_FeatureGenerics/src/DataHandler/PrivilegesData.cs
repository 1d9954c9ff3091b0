/*
 * Bundles four flags that allow reading or writing an enabled state and a configuration. The type
 * is marked obsolete, so every use of it draws a warning.
 */
using System;

namespace FeatureGenerics.DataHandler
{
	[Obsolete("We should handle the privileges different for the classes that now use this container")]
	public class PrivilegesData
	{
		#region Public Properties
		public bool AllowEnabledRead { get; set; }

		public bool AllowEnabledWrite { get; set; }

		public bool AllowConfigurationRead { get; set; }

		public bool AllowConfigurationWrite { get; set; }
		#endregion // Public Properties

		#region Type Constructor
		public PrivilegesData()
		{ }
		#endregion // Type Constructor
	}
}
