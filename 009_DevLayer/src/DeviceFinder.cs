/*
 * Defines the base for device-finding strategies. A subclass starts its work in Run, reports the
 * outcome through DevicesFound and reports progress through LogRaised. Both events keep their
 * handler lists in private delegate fields that are updated without locks, so handlers can attach
 * or detach from any thread. Subclasses raise the events only through the two protected methods,
 * and those methods do nothing when no handler is attached.
 */
using System;
using ActivitiesInterface;
using CommLayerInterface;
using CommLayer.InterfaceProxy;
using NetworkLayout;
using Utility.EventArgs;

internal abstract class DeviceFinder
{
    #region events
    /// <summary>
    /// Backing delegate for DevicesFound. Every add or remove replaces it with a new delegate; it
    /// is never changed in place.
    /// </summary>
    private EventHandler<ResultEventArgs> FindDevicesDone;
    public event EventHandler<ResultEventArgs> DevicesFound
    {
        add
        {
            EventHandler<ResultEventArgs> findDevicesDone;
            EventHandler<ResultEventArgs> compareMethods;
            findDevicesDone = FindDevicesDone;

            do
            {
                // Keeps a snapshot so CompareExchange can tell whether another thread changed the
                // field after it was read.
                compareMethods = findDevicesDone;
                // CompareExchange installs the combined delegate only if the field still holds the
                // snapshot. Otherwise it returns the newer value and the loop retries with it, so
                // a subscription made at the same time on another thread is not lost.
                findDevicesDone = System.Threading.Interlocked.CompareExchange(ref FindDevicesDone, (EventHandler<ResultEventArgs>)Delegate.Combine(compareMethods, value), compareMethods);
            } while (findDevicesDone != compareMethods);
        }
        remove
        {
            EventHandler<ResultEventArgs> findDevicesDone;
            EventHandler<ResultEventArgs> compareMethods;
            findDevicesDone = FindDevicesDone;

            do
            {
                compareMethods = findDevicesDone;
                // Uses the same retry loop as add, with Delegate.Remove. Removing a handler that
                // was never subscribed leaves the list unchanged, and the loop ends after one
                // pass.
                findDevicesDone = System.Threading.Interlocked.CompareExchange(ref FindDevicesDone, (EventHandler<ResultEventArgs>)Delegate.Remove(compareMethods, value), compareMethods);
            } while (findDevicesDone != compareMethods);
        }
    }

    /// <summary>
    /// Backing delegate for LogRaised, updated by the same compare-and-swap loops as
    /// FindDevicesDone.
    /// </summary>
    private EventHandler<LoggableEventArgs> LoggableEvent;
    public event EventHandler<LoggableEventArgs> LogRaised
    {
        add
        {
            EventHandler<LoggableEventArgs> loggableEvent;
            EventHandler<LoggableEventArgs> compareMethods;
            loggableEvent = LoggableEvent;

            do
            {
                compareMethods = loggableEvent;
                loggableEvent = System.Threading.Interlocked.CompareExchange(ref LoggableEvent, (EventHandler<LoggableEventArgs>)Delegate.Combine(compareMethods, value), compareMethods);
            } while (loggableEvent != compareMethods);
        }
        remove
        {
            EventHandler<LoggableEventArgs> loggableEvent;
            EventHandler<LoggableEventArgs> compareMethods;
            loggableEvent = LoggableEvent;

            do
            {
                compareMethods = loggableEvent;
                loggableEvent = System.Threading.Interlocked.CompareExchange(ref LoggableEvent, (EventHandler<LoggableEventArgs>)Delegate.Remove(compareMethods, value), compareMethods);
            } while (loggableEvent != compareMethods);
        }
    }

    #endregion events

    #region method declaration

    /// <summary>
    /// Starts the search. The result arrives only through DevicesFound, so callers should subscribe
    /// before calling Run.
    /// </summary>
    public abstract void Run();

    #endregion method declaration

    #region event invoker

    /// <summary>
    /// Passes the success flag to DevicesFound subscribers. With no subscriber the result is
    /// dropped.
    /// </summary>
    protected void RaiseDevicesFound(bool success)
    {
        if (FindDevicesDone != null)
        {
            FindDevicesDone.Invoke(this, new ResultEventArgs(success));
        }
    }

    protected void RaiseLog(string message, LoggableEventArgs.Levels level)
    {
        if (LoggableEvent != null)
        {
            // Stamps the entry with the local clock time at the moment it is raised. No arguments
            // object is built when nobody listens.
            var eventData = new LoggableEventArgs(message, DateTime.Now, level);
            LoggableEvent.Invoke(this, eventData);
        }
    }

    #endregion event invoker
}
