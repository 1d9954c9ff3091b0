/*
 * Holds an OEM write-protection password, with a copy constructor that duplicates it.
 */
namespace FeatureGenerics.DataHandler
{
	public class OemWriteProtection
	{
		#region Public Properties
		public string Password { get; set; }
		#endregion // Public Properties

		#region Methods
		public OemWriteProtection()
		{ }

		public OemWriteProtection(OemWriteProtection oemWriteProtection)
		{
			Password = oemWriteProtection.Password;
		}
		#endregion // Methods
	}
}
