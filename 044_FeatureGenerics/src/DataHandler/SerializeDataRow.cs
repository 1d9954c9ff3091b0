/*
 * Holds one table row as an object array in column order; the copy constructor builds a new array
 * but copies element references, so the values themselves are shared.
 */
namespace FeatureGenerics.DataHandler
{
	public class SerializeDataRow
	{
		#region Public Properties
		public object[] Values { get; set; }
		#endregion // Public Properties

		#region Methods
		public SerializeDataRow()
		{ }

		public SerializeDataRow(SerializeDataRow serializeDataRow)
		{
			Values = new object[serializeDataRow.Values.Length];
			serializeDataRow.Values.CopyTo(Values, 0);
		}
		#endregion // Methods
	}
}
