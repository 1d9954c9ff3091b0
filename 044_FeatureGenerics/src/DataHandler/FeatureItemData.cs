/*
 * Keeps a feature item's table as a DataTable for use in code, and converts it to and from
 * SerializableDataTable for XML. Each read of Data builds a new serializable copy from
 * FeatureData, with column names, type names and row value arrays. Each assignment replaces
 * FeatureData with a newly built DataTable.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Serialization;

namespace FeatureGenerics.DataHandler
{
	public class FeatureItemData
	{
		public string ItemName { get; set; }

		public SerializableDataTable Data
		{
			get => Downgrade();
			set => FeatureData = Upgrade(value);
		}

		#region Non-Serialized Data
		[XmlIgnore]
		public DataTable FeatureData { get; set; }
		#endregion // Non-Serialized Data

		#region Constructors
		public FeatureItemData()
		{ }

		/// <summary>
		/// The copy goes through Data (downgrade, copy, upgrade), giving an independent DataTable;
		/// ItemName is set first because Upgrade uses it as the table name.
		/// </summary>
		public FeatureItemData(FeatureItemData featureItemData)
		{
			ItemName = featureItemData.ItemName;
			if (featureItemData.FeatureData != null)
			{
				Data = new SerializableDataTable(featureItemData.Data);
			}
		}
		#endregion // Constructors

		#region Upgrade / Downgrade Data

		#region Downgrade 
		private SerializableDataTable Downgrade()
		{
			if (FeatureData == null)
			{
				return null;
			}

			SerializableDataTable returnable = new SerializableDataTable();

			returnable.Columns = new List<SerializeDataColumn>();
			foreach (DataColumn c in FeatureData.Columns)
			{
				SerializeDataColumn newColumn = new SerializeDataColumn
				{
					Name = c.ColumnName,
					Type = c.DataType.ToString()
				};
				returnable.Columns.Add(newColumn);
			}

			foreach (DataRow r in FeatureData.Rows)
			{
				SerializeDataRow newRow = new SerializeDataRow
				{
					Values = r.ItemArray
								.Where(x => x != null)
								.ToArray()
				};
				returnable.Rows.Add(newRow);
			}

			return returnable;
		}
		#endregion // Downgrade

		#region Upgrade
		private DataTable Upgrade(SerializableDataTable dataTable)
		{
			DataTable returnable = new DataTable(ItemName);

			foreach (SerializeDataColumn dataColumn in dataTable.Columns)
			{
				DataColumn newColumn = new DataColumn(dataColumn.Name);
				// The type text comes from Type.ToString in Downgrade and carries no assembly
				// name, so Type.GetType resolves it only from the calling assembly or the core
				// library.
				newColumn.DataType = System.Type.GetType(dataColumn.Type);
				returnable.Columns.Add(newColumn);
			}

			foreach (SerializeDataRow row in dataTable.Rows)
			{
				// Values are mapped onto the columns by position, in the order Downgrade read them
				// from ItemArray.
				returnable.Rows.Add(row.Values);
			}

			return returnable;
		}
		#endregion // Upgrade

		#endregion // Upgrade / Downgrade Data
	}
}
