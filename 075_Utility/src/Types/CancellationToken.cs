using System;

namespace Utility.Types
{
	/// <summary>
	/// Class to Handle Thread Cancellation
	/// </summary>
	public class CancellationToken
	{
		/// <summary>
		/// Constructor
		/// </summary>
		public CancellationToken()
		{
			IsCancellationRequested = false;
		}

		/// <summary>
		/// Returns if the Thread has been requested to cancel
		/// </summary>
		public bool IsCancellationRequested
		{
			get { return _isCancellationRequested; }
			set
			{
				var oldValue = _isCancellationRequested;
				_isCancellationRequested = value;
				// The event fires only on an actual change, so setting the same value again raises
				// nothing.
				if(_isCancellationRequested == oldValue) return;
				// The handler is copied to a local first, so another thread unsubscribing between
				// the null check and the call cannot cause a null reference.
				var handler = ValueChanged;
				if (handler == null) return;
				handler(this, new System.EventArgs());
			}
		}

        #region PrivateFields
        private bool _isCancellationRequested;
		#endregion PrivateFields

		#region Events
		/// <summary>
		/// Cancellation Request Event
		/// </summary>
		public event EventHandler ValueChanged;
		#endregion Events
	}
}
