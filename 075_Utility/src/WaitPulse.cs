using System.Threading;

namespace Utility
{
    /// <summary>
    /// Works like an auto-reset event. A Pulse sent before Wait is kept in _eventRaised, so it is
    /// not lost, and each Wait uses it up.
    /// </summary>
    public class WaitPulse
    {
        private readonly object _waitObject;
        private bool _eventRaised;

        public WaitPulse()
        {
            _waitObject = new object();
        }

        //Call below method if you want your thread to wait for a event.
        public void Wait()
        {
            // The check and the Wait happen under the same lock, so a Pulse cannot slip in between
            // them.
            Monitor.Enter(_waitObject);
            while (!_eventRaised)
            {
                Monitor.Wait(_waitObject);
            }
            // The flag is cleared even after a timeout, so a Pulse that came in late is dropped.
            _eventRaised = false;
            Monitor.Exit(_waitObject);
        }

        // To let your thread wait for atmost t milliseconds for the Pulse 
        // because we don't wish to wait forever ( Even generals do retreat ) .
        // In case this method return false ; don't mistake it as a timeout
        // , it could be due to spurious wakeup too .
        public bool Wait(int timeout)
        {
            bool r = true;
            Monitor.Enter(_waitObject);
            if (!_eventRaised)
            {
                // A timeout of zero or less waits with no limit.
                r = timeout > 0 ? Monitor.Wait(_waitObject, timeout) : Monitor.Wait(_waitObject);
            }
            // A pulse that another waiter took first counts as none.
            r = r && _eventRaised;
            _eventRaised = false;
            Monitor.Exit(_waitObject);
            return r;
        }

        // If your thread is in waiting state ; calling this method will wake it up
        // and reset it as early as possible , so that it doesn't have to wait longer
        // before process begins . ( once it gets the lock )
        public void Pulse()
        {
            Monitor.Enter(_waitObject);
            // Setting the flag before Pulse means a thread that has not started waiting yet still
            // sees the signal. Several pulses in a row collapse into one.
            _eventRaised = true;
            Monitor.Pulse(_waitObject);
            Monitor.Exit(_waitObject);
        }
    }
}
