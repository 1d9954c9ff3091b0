namespace DatabaseHandler
{
	using System;

	/// <summary>
	/// Exceptions caused by the database.
	/// </summary>
	/// <seealso cref="System.Exception"/>
	public class DatabaseException : System.Exception
	{
		/// <summary>
		/// Keeps the underlying exception as the inner exception so a caller can tell what failed
		/// in the database layer.
		/// </summary>
		public DatabaseException(string message, System.Exception inner) : base(message, inner)
		{ }
	}
}
