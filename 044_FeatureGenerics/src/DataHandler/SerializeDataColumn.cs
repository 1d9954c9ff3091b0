/*
 * Describes one table column by its name and by a type name string, with a copy constructor that
 * duplicates both.
 */
namespace FeatureGenerics.DataHandler
{
	public class SerializeDataColumn
	{
		#region Public Properties
		public string Name { get; set; }

		public string Type { get; set; }
		#endregion // Public Properties

		#region Methods
		public SerializeDataColumn()
		{ }

		public SerializeDataColumn(SerializeDataColumn serializeDataColumn)
		{
			Name = serializeDataColumn.Name;
			Type = serializeDataColumn.Type;
		}
		#endregion // Methods
	}
}
