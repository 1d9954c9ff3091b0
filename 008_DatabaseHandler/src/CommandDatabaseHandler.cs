namespace DatabaseHandler
{
	using System.Data.SQLite;
	using System.Globalization;
	using System.IO;

	/// <summary>
	/// The command side of the device catalogue (devices and their command scripts), kept in the
	/// same file as the rest of the catalogue.
	/// </summary>
	public sealed class CommandDatabaseHandler : DatabaseHandlerBase
	{
		private const string DATABASE = "database.db3";
		private static CommandDatabaseHandler _instance;
		private SQLiteConnection _connection;

		private CommandDatabaseHandler() { }

		public static CommandDatabaseHandler Instance
		{
			get { return _instance ?? (_instance = new CommandDatabaseHandler()); }
		}

		/// <summary>
		/// A missing file gives FileNotFoundException, which DatabaseHandler reports as false.
		/// </summary>
		public void ValidateDatabaseConnection()
		{
			string database = ResourcePath + DATABASE;
			if (!File.Exists(database))
			{
				throw new FileNotFoundException(Strings.ResourceText09, database);
			}

			_connection = OpenDbConnection(string.Format(CultureInfo.InvariantCulture, "Data Source={0};Version=3;", database));
		}
	}
}
