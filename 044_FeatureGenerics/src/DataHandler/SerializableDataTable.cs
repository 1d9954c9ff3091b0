/*
 * Gives a DataTable's schema and contents a form that XmlSerializer can handle: a list of column
 * name and type pairs, and a list of rows of raw values. The copy constructor copies both lists
 * element by element, so the copy shares no column or row objects with the source.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

namespace FeatureGenerics.DataHandler
{
	public class SerializableDataTable
	{
		#region Public Properties

		public List<SerializeDataColumn> Columns { get; set; }

		public List<SerializeDataRow> Rows { get; set; }
		#endregion // Public Properties

		#region Methods
		public SerializableDataTable()
		{
			Columns = new List<SerializeDataColumn>();
			Rows = new List<SerializeDataRow>();
		}

		public SerializableDataTable(SerializableDataTable serializableDataTable) : this()
		{
			Columns.AddRange(serializableDataTable.Columns.Select(c => new SerializeDataColumn(c)));
			Rows.AddRange(serializableDataTable.Rows.Select(r => new SerializeDataRow(r)));
		}
		#endregion // Methods
	}
}
