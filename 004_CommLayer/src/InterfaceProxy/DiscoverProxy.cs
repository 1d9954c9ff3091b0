namespace CommLayer.InterfaceProxy
{
    using System;
    using CommLayerInterface;
    using NetworkLayout;

    /// <summary>
    /// This class wraps all interface implementations of the <see cref="IDiscover"/> to make it easier to bind
    /// to the lastest version of the interface.
    /// </summary>
    public class DiscoverProxy
    {
        #region Private constants

        /// <summary>
        /// The IDiscover interface on the communication handler.
        /// </summary>
        private readonly IDiscover _discover;

        #endregion

        /// <summary>
        /// The handler is fetched once for the comm type current at construction, so later changes
        /// of CurrentCommType are not seen. _discover stays null when that handler does not
        /// implement IDiscover, and every public method checks for that.
        /// </summary>
        public DiscoverProxy(ICommunicationManager commManager)
        {
            // Try to find the IDiscover interface
            _discover = commManager.GetCommunicationHandler(commManager.CurrentCommType) as IDiscover;
        }

        /// <summary>
        /// Event raised when a discover has finished.
        /// </summary>
        public event EventHandler<DiscoverResultEventArgs> DiscoveryDone;

        /// <summary>
        /// Event raised for every discover status update.
        /// </summary>
        public event EventHandler<DiscoverStatusEventArgs> DiscoverStatusEvent;

        /// <summary>
        /// Event raised when an identify has finished.
        /// </summary>
        public event EventHandler<IdentifyResultEventArgs> IdentifyDone;

        /// <summary>
        /// Event raised for every identify status update.
        /// </summary>
        public event EventHandler<IdentifyStatusEventArgs> IdentifyStatusEvent;

        /// <summary>
        /// Discover multiple devices on the bus.
        /// </summary>
        /// <param name="node">The <see cref="NetworkLayout.NetworkNode"/> creating this instance.</param>
        public void Discover(NetworkNode node)
        {
            // Start the task if available.
            if (_discover != null)
            {
                // Subscribe before starting the work so no event raised at once on the background
                // thread is lost. Each call adds one more subscription, and they are removed only
                // when the done event arrives.
                _discover.DiscoverStatusEvent += DiscoverStatus;
                // The method group resolves to the DiscoverResultEventArgs overload, which
                // unsubscribes both handlers before forwarding the final result.
                _discover.DiscoveryDone += DiscoverStatus;

                // Discover returns at once, and every event is then raised on the background
                // thread rather than on the caller's thread.
                Utility.Threading.ThreadedExecution(() => _discover.Discover(node), "DiscoverProxy - Discover");
            }
            else
            {
                // With no IDiscover, the caller gets DiscoveryDone with Status.NotAvailable
                // synchronously on its own thread, and no status events are raised.
                DiscoverStatus(new DiscoverResultEventArgs(Status.NotAvailable));
            }
        }

        /// <summary>
        /// Identify multiple devices on the bus.
        /// </summary>
        /// <param name="node">The <see cref="NetworkLayout.NetworkNode"/> creating this instance.</param>
        public void Identify(NetworkNode node)
        {
            // Start the task if available.
            if (_discover != null)
            {
                _discover.IdentifyStatusEvent += IdentifyStatus;
                _discover.IdentifyDone += IdentifyStatus;

                Utility.Threading.ThreadedExecution(() => _discover.Identify(node), "DiscoverProxy - Identify");
            }
            else
            {
                IdentifyStatus(new IdentifyResultEventArgs(Status.NotAvailable));
            }
        }

        /// <summary>
        /// Abort discover of multiple devices on the bus.
        /// </summary>
        /// <returns>True if the command was successfully sent to the discover command.</returns>
        public bool AbortDiscover()
        {
            if (_discover != null)
            {
                // Only progress updates stop here. DiscoveryDone stays subscribed, so the final
                // result of the aborted run is still forwarded and then removes the remaining
                // handler.
                _discover.DiscoverStatusEvent -= DiscoverStatus;

                return _discover.AbortDiscover();
            }

            // No handler means nothing to abort, and no event is raised.
            return false;
        }

        /// <summary>
        /// Abort identifying multiple devices on the bus.
        /// </summary>
        /// <returns>True if the command was successfully sent to the identify command.</returns>
        public bool AbortIdentify()
        {
            if (_discover != null)
            {
                // Only progress updates stop here. IdentifyDone stays subscribed, so the final
                // result is still forwarded.
                _discover.IdentifyStatusEvent -= IdentifyStatus;

                return _discover.AbortIdentify();
            }

            // No handler means nothing to abort, and no event is raised.
            return false;
        }

        /// <summary>
        /// Abort discover is currently supported
        /// </summary>
        /// <returns>True if abort discover and identify are supported, false if not.</returns>
        public bool AbortSupported()
        {
            // Without an IDiscover, abort is reported as unsupported.
            if (_discover != null)
            {
                return _discover.AbortSupported();
            }

            return false;
        }

        /// <summary>
        /// Capture the Discover status
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void DiscoverStatus(object sender, DiscoverResultEventArgs eventArgs)
        {
            // Remove the event handler
            _discover.DiscoveryDone -= DiscoverStatus;
            // This may already have been removed by AbortDiscover. Removing a handler that is not
            // subscribed has no effect.
            _discover.DiscoverStatusEvent -= DiscoverStatus;

            // Pass the event on
            DiscoverStatus(eventArgs);
        }

        /// <summary>
        /// Capture the Discover status
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void DiscoverStatus(object sender, DiscoverStatusEventArgs eventArgs)
        {
            if (DiscoverStatusEvent != null)
            {
                DiscoverStatusEvent.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// Capture the Discover status
        /// </summary>
        /// <param name="eventArgs">Event arguments.</param>
        private void DiscoverStatus(DiscoverResultEventArgs eventArgs)
        {
            // The result is dropped when nobody listens.
            if (DiscoveryDone != null)
            {
                DiscoveryDone.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// Capture the Identify status
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void IdentifyStatus(object sender, IdentifyResultEventArgs eventArgs)
        {
            // Remove the event handler
            _discover.IdentifyDone -= IdentifyStatus;
            // This may already have been removed by AbortIdentify. Removing a handler that is not
            // subscribed has no effect.
            _discover.IdentifyStatusEvent -= IdentifyStatus;

            // Pass the event on
            IdentifyStatus(eventArgs);
        }

        /// <summary>
        /// Capture the Identify status
        /// </summary>
        /// <param name="sender">Sender object.</param>
        /// <param name="eventArgs">Event arguments.</param>
        private void IdentifyStatus(object sender, IdentifyStatusEventArgs eventArgs)
        {
            if (IdentifyStatusEvent != null)
            {
                IdentifyStatusEvent.Invoke(this, eventArgs);
            }
        }

        /// <summary>
        /// Capture the Identify status
        /// </summary>
        /// <param name="eventArgs">Event arguments.</param>
        private void IdentifyStatus(IdentifyResultEventArgs eventArgs)
        {
            // The result is dropped when nobody listens.
            if (IdentifyDone != null)
            {
                IdentifyDone.Invoke(this, eventArgs);
            }
        }
    }
}
