/*
 * Event data carrying a success flag with an optional message and exception; both default to null
 * and only the constructor assigns them.
 */
#region Using Directives

using System;

#endregion

namespace Utility.EventArgs
	{
	public class ResultEventArgs : System.EventArgs
		{
		public ResultEventArgs(bool result, string message = null, Exception exception = null)
			{
			Result    = result;
			Message   = message;
			Exception = exception;
			}

		public bool Result    { get; private set; }
		public string Message { get; private set; }
		public Exception Exception { get; private set; }
		}
	}
