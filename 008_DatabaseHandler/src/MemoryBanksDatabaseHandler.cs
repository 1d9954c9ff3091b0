/*
 * Answers memory bank lookups against the database.db3 file in the resources folder through one
 * shared instance. ValidateDatabaseConnection must run first to open the connection that every
 * query method checks; Dispose closes it and clears the instance, so the next Instance access
 * yields a fresh, unopened handler. The support check and both parameter lookups each pick a minor
 * version per bank and major version through a MAX subquery, bind every value as a parameter, read
 * only the first row and close the reader after reading.
 */
namespace DatabaseHandler
{
	using System;
	using System.Data;
	using System.Data.Common;
	using System.Data.SQLite;
	using System.IO;
	using System.Text;
	using System.Globalization;
	using System.Diagnostics.CodeAnalysis;

	/// <summary>
	/// MemoryBanksDatabaseHandler
	/// 
	/// This is a singleton class, you cannot create a new instance, use instead the singleton 
	/// instance property: MemoryBanksDatabaseHandler.Instance
	/// </summary>
	/// <impl>
	/// Also implements IDisposable to release the database connection.
	/// </impl>
	public sealed class MemoryBanksDatabaseHandler : DatabaseHandlerBase, IDisposable, IMemoryBanksDatabaseHandler
	{
		#region Fields
		private const string DATABASE = "database.db3";
		/// <summary>
		/// Created lazily by Instance and reset to null by Dispose.
		/// </summary>
		private static MemoryBanksDatabaseHandler _instance;
		private SQLiteConnection _connection;
		#endregion

		#region Methods

		#region Constructors
		/// <summary>
		/// Prevent instantiation from ouside.
		/// </summary>
		private MemoryBanksDatabaseHandler() { }
		#endregion

		/// <summary>
		/// Get the singleton instance.
		/// </summary>
		/// <value>The instance.</value>
		public static IMemoryBanksDatabaseHandler Instance
		{
			get
			{
				if (_instance == null)
				{
					_instance = new MemoryBanksDatabaseHandler();
				}
				return _instance;
			}
		}

		public void ValidateDatabaseConnection()
		{
			// A missing file throws FileNotFoundException, the case that
			// DatabaseHandler.ValidateDatabaseConnections turns into false.
			string database = ResourcePath + DATABASE;
			if (!File.Exists(database))
			{
				throw new FileNotFoundException(Strings.ResourceText09, database);
			}

			// Only the data source and SQLite format 3 reach the connection string; the opened
			// connection is kept for all later queries.
			string connString = string.Format(CultureInfo.InvariantCulture, "Data Source={0};Version=3;", database, DBPASS);
			_connection = this.OpenDbConnection(connString);
		}

		public void Dispose()
		{
			// Close is skipped when the connection is already Closed, but disposing still runs.
			if (_connection.State != ConnectionState.Closed)
			{
				_connection.Close();
			}

			_connection.Dispose();
			_instance = null;
		}

		/// <summary>
		/// True when the bank has a version row whose minor number equals the highest minor
		/// recorded for the requested major and does not exceed the requested minor, and the bank
		/// has no Map_MemoryBank_Module row. Example: major 2 with minors 0, 3 and 5; asking for
		/// minor 6 gives true, while asking for minor 4 gives false because the newest minor, 5, is
		/// above it.
		/// </summary>
		public bool CheckIfMemoryBankIsSupported(int memoryBankId, int memoryBankMajorVersion, int memoryBankMinorVersion)
		{
			CheckDatabaseConnection(_connection);

			var queryBuilder = new StringBuilder();
			queryBuilder.Append("SELECT MB.ID FROM MemoryBank MB ");
			queryBuilder.Append("INNER JOIN Map_MemoryBank_Version MBV ON MB.ID = MBV.MemoryBankId ");
			queryBuilder.Append("WHERE MB.Id = @MemoryBankId AND MBV.MemoryBankMinorVersion <= @MemoryBankMinorVersion ");
			queryBuilder.Append("AND MBV.MemoryBankMinorVersion in (select MAX(MBV.MemoryBankMinorVersion) ");
			queryBuilder.Append("from MemoryBank MB INNER JOIN Map_MemoryBank_Version MBV ON ");
			queryBuilder.Append("MB.ID = MBV.MemoryBankId WHERE MB.Id = @MemoryBankId AND ");
			queryBuilder.Append("MBV.MemoryBankMajorVersion = @MemoryBankMajorVersion) ");
			queryBuilder.Append("AND MB.Id not in (select distinct MemoryBankId from Map_MemoryBank_Module)");

			var command = new SQLiteCommand(queryBuilder.ToString(), _connection);
			command.Parameters.Add("@MemoryBankId", DbType.Int32).Value = memoryBankId;
			command.Parameters.Add("@MemoryBankMinorVersion", DbType.Int32).Value = memoryBankMinorVersion;
			command.Parameters.Add("@MemoryBankMajorVersion", DbType.Int32).Value = memoryBankMajorVersion;

			var sqlDataReader = command.ExecuteReader();

			var supportingVersion = false;
			// No row means unsupported, and a NULL Id is treated the same way.
			if (sqlDataReader.Read() && !sqlDataReader["Id"].Equals(DBNull.Value))
			{
				supportingVersion = true;
			}
			sqlDataReader.Close();

			return supportingVersion;
		}

		/// <summary>
		/// Finds the parameter at the highest minor version not above the requested one for this
		/// bank and major. The subquery takes that minor over all parameters of the bank, not only
		/// the named one, so if minors 0 and 3 exist and 4 is asked for, only minor 3 is searched
		/// and a name absent there yields null.
		/// </summary>
		public MemoryBanksDatabaseHandler.ParameterValues GetParameterValues(int memoryBankId, int memoryBankMajorVersion, int memoryBankMinorVersion, string parameterName)
		{
			CheckDatabaseConnection(_connection);

			var queryBuilder = new StringBuilder();
			queryBuilder.Append("SELECT MBP.Offset, MBP.BytesToRead FROM Map_Version_MemBankParam MBP ");
			queryBuilder.Append("INNER JOIN Map_MemoryBank_Version MBV ON MBP.MemoryBankVersionId = MBV.Id ");
			queryBuilder.Append("WHERE MBV.MemoryBankId = @MemoryBankId AND MBP.Name = @ParameterName AND MBV.MemoryBankMajorVersion = @MajorVersion AND ");
			queryBuilder.Append("MBV.MemoryBankMinorVersion = (SELECT MAX(MBV.MemoryBankMinorVersion) ");
			queryBuilder.Append("FROM Map_Version_MemBankParam MBP INNER JOIN Map_MemoryBank_Version MBV ON MBP.MemoryBankVersionId = MBV.Id ");
			queryBuilder.Append("WHERE MBV.MemoryBankMinorVersion <= @MinorVersion AND MBV.MemoryBankId = @SubQueryMemoryBankId AND MBV.MemoryBankMajorVersion = @MajorVersion) ");

			var command = new SQLiteCommand(queryBuilder.ToString(), _connection);
			command.Parameters.Add("@MemoryBankId", DbType.Int32).Value = memoryBankId;
			// The bank id is bound a second time under its own name for the subquery.
			command.Parameters.Add("@SubQueryMemoryBankId", DbType.Int32).Value = memoryBankId;
			command.Parameters.Add("@MajorVersion", DbType.Int32).Value = memoryBankMajorVersion;
			command.Parameters.Add("@MinorVersion", DbType.Int32).Value = memoryBankMinorVersion;
			command.Parameters.Add("@ParameterName", DbType.String).Value = parameterName;

			var reader = command.ExecuteReader();
			MemoryBanksDatabaseHandler.ParameterValues parameterValues = null;
			// Null is returned when no row matches or when Offset or BytesToRead is NULL.
			if (reader.Read() && !reader["Offset"].Equals(DBNull.Value) && !reader["BytesToRead"].Equals(DBNull.Value))
			{
				parameterValues = new MemoryBanksDatabaseHandler.ParameterValues(
						Convert.ToInt32(reader["Offset"]),
						Convert.ToInt32(reader["BytesToRead"]));
			}
			reader.Close();

			return parameterValues;
		}

		/// <summary>
		/// Same lookup without a minor cap: only the newest minor recorded for the bank and major
		/// is searched, so with minors 0 and 3 only minor 3 rows can match.
		/// </summary>
		public MemoryBanksDatabaseHandler.ParameterValues GetParameterValues(int memoryBankId, int memoryBankMajorVersion, string parameterName)
		{
			CheckDatabaseConnection(_connection);

			var queryBuilder = new StringBuilder();
			queryBuilder.Append("SELECT MBP.Offset, MBP.BytesToRead FROM Map_Version_MemBankParam MBP ");
			queryBuilder.Append("INNER JOIN Map_MemoryBank_Version MBV ON MBP.MemoryBankVersionId = MBV.Id ");
			queryBuilder.Append("WHERE MBV.MemoryBankId = @MemoryBankId AND MBP.Name = @ParameterName AND MBV.MemoryBankMajorVersion = @MajorVersion AND ");
			queryBuilder.Append("MBV.MemoryBankMinorVersion = (SELECT MAX(MBV.MemoryBankMinorVersion) ");
			queryBuilder.Append("FROM Map_Version_MemBankParam MBP INNER JOIN Map_MemoryBank_Version MBV ON MBP.MemoryBankVersionId = MBV.Id ");
			queryBuilder.Append("WHERE MBV.MemoryBankId = @SubQueryMemoryBankId AND MBV.MemoryBankMajorVersion = @MajorVersion) ");

			var command = new SQLiteCommand(queryBuilder.ToString(), _connection);
			command.Parameters.Add("@MemoryBankId", DbType.Int32).Value = memoryBankId;
			command.Parameters.Add("@SubQueryMemoryBankId", DbType.Int32).Value = memoryBankId;
			command.Parameters.Add("@MajorVersion", DbType.Int32).Value = memoryBankMajorVersion;
			command.Parameters.Add("@ParameterName", DbType.String).Value = parameterName;

			MemoryBanksDatabaseHandler.ParameterValues parameterValues = null;
			var reader = command.ExecuteReader();
			if (reader.Read() && !reader["Offset"].Equals(DBNull.Value) && !reader["BytesToRead"].Equals(DBNull.Value))
			{
				parameterValues = new MemoryBanksDatabaseHandler.ParameterValues(
					Convert.ToInt32(reader["Offset"]),
					Convert.ToInt32(reader["BytesToRead"]));
			}
			reader.Close();

			return parameterValues;
		}
		#endregion

		/// <summary>
		/// Class to prove the values of offset and bytes to read of a memory parameter in the memory bank
		/// </summary>
		public class ParameterValues
		{
			/// <summary>
			/// Holds a parameter's position as read from the database; Offset and BytesToRead are
			/// fixed once constructed.
			/// </summary>
			public ParameterValues(int offset, int bytesToRead)
			{
				this.Offset = offset;
				this.BytesToRead = bytesToRead;
			}

			public int Offset { get; private set; }

			public int BytesToRead { get; private set; }
		}
	}
}
