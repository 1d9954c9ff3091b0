/*
 * Opens each handler singleton's database in turn and reports whether all of their database files
 * were found.
 */
namespace DatabaseHandler
{
	using System.Data.SQLite;
	using System.IO;

	/// <summary>
	/// DatabaseHandler class.
	/// </summary>
	public static class DatabaseHandler
	{
		public static bool ValidateDatabaseConnections()
		{
			bool result;
			// Order matters: the first missing file skips the handlers after it, and any exception
			// other than FileNotFoundException still propagates.
			try
			{
				SqliteDatabaseHandler.Instance.ValidateDatabaseConnection();
				CommandDatabaseHandler.Instance.ValidateDatabaseConnection();
				MemoryBanksDatabaseHandler.Instance.ValidateDatabaseConnection();
				result = true;
			}
			catch (FileNotFoundException)
			{
				result = false;
			}
			return result;
		}
	}
}
