using System;
using System.Data;
using System.Linq;

namespace Utility
{
	public static class Validation
	{
		/// <summary>
		/// Clips an int value to min an max
		/// </summary>
		/// <param name="value"> Value to Clip</param>
		/// <param name="min"> Min Value</param>
		/// <param name="max"> Max Value </param>
		/// <returns></returns>
		public static int Clip(int value, int min, int max)
		{
			if(min > max)
				throw new ArgumentOutOfRangeException("min", "MinimumValue should be smaller or equal to Max Value");
			// With min equal to max, the result is always that value.
			return Math.Min(max, Math.Max(min, value));
		}

		/// <summary>
		/// Clips an decimal value to min an max
		/// </summary>
		/// <param name="value"> Value to Clip</param>
		/// <param name="min"> Min Value</param>
		/// <param name="max"> Max Value </param>
		/// <returns></returns>
		public static decimal Clip(decimal value, decimal min, decimal max)
		{
			if(min > max)
				throw new ArgumentOutOfRangeException("min", "MinimumValue should be smaller or equal to Max Value");
			return Math.Min(max, Math.Max(min, value));
		}

		/// <summary>
		/// Clips an double value to min an max
		/// </summary>
		/// <param name="value"> Value to Clip</param>
		/// <param name="min"> Min Value</param>
		/// <param name="max"> Max Value </param>
		/// <returns></returns>
		public static double Clip(double value, double min, double max)
		{
			if(min > max)
				throw new ArgumentOutOfRangeException("min", "MinimumValue should be smaller or equal to Max Value");
			// A NaN value is passed on through Math.Max and Math.Min, so NaN comes back.
			return Math.Min(max, Math.Max(min, value));
		}

		/// <summary>
		/// Compares two DataTables for Equality
		/// </summary>
		/// <param name="dataTable1"> DataTable 1 </param>
		/// <param name="dataTable2"> DataTable 2 </param>
		/// <returns></returns>
		public static bool DataTablesEqual(DataTable dataTable1, DataTable dataTable2)
		{
			// Only row and column counts and cell values are compared, in row order; column names
			// and types are not compared.
			if (dataTable1.Rows.Count != dataTable2.Rows.Count) return false;
			if (dataTable1.Columns.Count != dataTable2.Columns.Count) return false;

			// Cells are compared with object.Equals, so 1 stored as int and 1 stored as long count
			// as different.
			for (var index = 0; index < dataTable1.Rows.Count; ++index)
				if (!dataTable1.Rows[index].ItemArray.SequenceEqual(dataTable2.Rows[index].ItemArray))
					return false;
			return true;
		}
	}
}
