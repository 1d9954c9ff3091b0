/*
 * Shared base for the SQLite handlers: it locates the resources folder beside the running
 * assembly, opens connections from connection strings, and runs raw SQL text or deletes every row
 * of a table over a connection the caller supplies. Subclasses keep their own connection and call
 * CheckDatabaseConnection before querying.
 */
namespace DatabaseHandler
{
	using System;
	using System.IO;
	using System.Data;
	using System.Data.Common;
	using System.Data.SQLite;
	using System.Reflection;

	/// <summary>
	/// DatabaseHandlerBase.
	/// </summary>
	public abstract class DatabaseHandlerBase
	{
		#region Properties


		#region _resourcePath propebby
		/// <summary>
		/// file system path to resources
		/// </summary>
		private static readonly string _resourcePath = Path.GetDirectoryName(
			Assembly.GetExecutingAssembly().Location)
			+ @"\resources\";

		/// <summary>
		/// Path to resources
		/// </summary>
		/// <value>file system path</value>
		protected static string ResourcePath { get { return _resourcePath; } }
		#endregion

		/// <summary>
		/// Not passed to SQLite: the bundled engine has no encryption, so every handler opens its
		/// database without a password.
		/// </summary>
		protected static readonly string DBPASS = "<database-password>";
		#endregion

		#region Methods


		/// <summary>
		/// A null or Closed connection throws a plain Exception; any other state, including Open,
		/// is accepted.
		/// </summary>
		protected static void CheckDatabaseConnection(SQLiteConnection connection)
		{
			if (connection == null || connection.State == ConnectionState.Closed)
			{
				throw new Exception(Strings.ResourceText02);
			}
		}

		protected SQLiteConnection OpenDbConnection(string connectionString)
		{
			var connection = new SQLiteConnection(connectionString);
			connection.Open();
			return connection;
		}

		protected void ClearTableData(SQLiteConnection connection, string tableName)
		{
			var command = new SQLiteCommand(connection)
			{
				CommandText = string.Format("DELETE FROM {0};", QuoteIdentifier(tableName))
			};
			command.ExecuteNonQuery();
		}

		protected int ExecuteCommandQuery(SQLiteConnection connection, string query)
		{
			var cmd = new SQLiteCommand(connection);
			cmd.CommandText = query;
			return cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// The returned reader stays open on the connection, and the caller must close it.
		/// </summary>
		protected SQLiteDataReader ExecuteCommandRead(SQLiteConnection connection, string query)
		{
			var cmd = new SQLiteCommand(connection);
			cmd.CommandText = query;
			return cmd.ExecuteReader();
		}

		/// <summary>
		/// Wraps the name in double quotes and doubles any inner quote so the whole text reads as
		/// one identifier: my"tab becomes "my""tab", and null becomes "".
		/// </summary>
		private static string QuoteIdentifier(string identifier)
		{
			return "\"" + (identifier ?? string.Empty).Replace("\"", "\"\"") + "\"";
		}
		#endregion
	}
}
