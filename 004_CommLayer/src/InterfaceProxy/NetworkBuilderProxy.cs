/*
 * Wraps the communication handler for the current comm type and exposes its network-building
 * operations (scanning, opening a network, adding and removing devices) as events raised by this
 * proxy. Each public method attaches a handler to the builder's matching event just before
 * starting the operation. That handler detaches itself when the builder reports completion, then
 * re-raises the result with this proxy as sender. When the handler does not implement
 * INetworkBuilder, the operation instead raises its completion event at once with
 * ErrorCheck.CommandNotSupportedSpecific, so callers get the answer through the same event either
 * way.
 */
using System;
using CommLayerInterface;
using Network = NetworkLayout.NetworkNode;
using Utility.EventArgs;
using Utility.Enums;

namespace CommLayer.InterfaceProxy
{
    public class NetworkBuilderProxy
    {
        private readonly ICommHandler _commHandler;
        /// <summary>
        /// Null when the handler for the current comm type does not implement INetworkBuilder; each
        /// public method checks this before use.
        /// </summary>
        private readonly INetworkBuilder _builder;

        // Events
        public event EventHandler<ResultEventArgs> AreaScanned;
        public event EventHandler<ResultEventArgs> DeviceAdded;
        public event EventHandler<ResultEventArgs> DeviceJoined;
        public event EventHandler<ResultEventArgs> NetworkClosed;
        public event EventHandler<ResultEventArgs> DeviceRemoved;
        public event EventHandler<AddedToNetworkEventArgs> AddedToOpenNetwork;
        public event EventHandler<StringEventArgs> UpdateWaitForm;

        public NetworkBuilderProxy(ICommunicationManager commManager)
        {
            _commHandler = commManager.GetCommunicationHandler(commManager.CurrentCommType);
            // The as cast yields null rather than throwing, which sends every operation down its
            // not-supported path.
            _builder = _commHandler as INetworkBuilder;
        }

        ////////// Public Methods //////////
        public void ScanArea(Network node)
        {
            if (_builder != null)
            {
                // Subscribing before starting means a completion raised synchronously is not
                // missed; OnAreaScanned removes this subscription, so repeated scans do not stack
                // handlers.
                _builder.AreaScanned += OnAreaScanned;
                _builder.ScanArea(node);
            }
            else
            {
                var commandNotSupportedSpecificResult =
                    new ResultEventArgs(ErrorCheck.CommandNotSupportedSpecific, null);

                // Raised through the same event the builder path uses, so a caller waiting on
                // AreaScanned gets a result either way.
                OnAreaScanned(commandNotSupportedSpecificResult);
            }
        }

        public bool AbortScanAreaSupported()
        {
            // Without a builder, the not-supported value itself is returned as the answer.
            return _builder?.AbortScanAreaSupported() ?? ErrorCheck.CommandNotSupportedSpecific;
        }

        public void OpenNetwork(Network node)
        {
            if (node == null) throw new ArgumentNullException(Strings.openingNetwork);

            if (_builder != null)
            {
                // DeviceJoined may fire many times while the network is open; both subscriptions
                // are removed together only when NetworkClosed arrives.
                _builder.DeviceJoined += OnDeviceJoined;
                _builder.NetworkClosed += OnNetworkClosed;
                _builder.OpenNetwork(node);
            }
            else
            {
                var commandNotSupportedSpecificResult =
                    new ResultEventArgs(ErrorCheck.CommandNotSupportedSpecific, null);

                // With no builder, the network is reported closed immediately and DeviceJoined is
                // never raised.
                OnNetworkClosed(commandNotSupportedSpecificResult);
            }
        }

        public void AddToNewNetwork(Network node)
        {
            if (_builder == null)
            {
                OnDeviceAdded(new ResultEventArgs(ErrorCheck.CommandNotSupportedSpecific, null));
            }
            else
            {
                // Detached again in OnDeviceAdded once the builder reports the result.
                _builder.DeviceAdded += OnDeviceAdded;
                _builder.AddToNewNetwork(node);
            }
        }

        public void AddToOpenNetwork(Network node)
        {
            if (_builder != null)
            {
                _builder.AddedToOpenNetwork += OnAddedToOpenNetwork;
                // The builder progress handler must be mapped to the commhandler for it to be shown
                _commHandler.UpdateProgress += OnUpdateWaitForm;
                _builder.AddToOpenNetwork(node);
            }
            else
            {
                // Reported as the Complete step so listeners treat the operation as finished.
                OnAddedToOpenNetwork(ErrorCheck.CommandNotSupportedSpecific, AddedToNetworkStep.Complete);
            }
        }

        public void AddToNetwork(Network node, Network destinationNetwork)
        {
            if (_builder == null)
            {
                OnDeviceAdded(new ResultEventArgs(ErrorCheck.CommandNotSupportedSpecific, null));
            }
            else
            {
                _builder.DeviceAdded += OnDeviceAdded;
                _builder.AddToNetwork(node, destinationNetwork);
            }
        }

        public void RemoveFromNetwork(Network device, Network networkToRemoveFrom)
        {
            if (device == null || networkToRemoveFrom == null)
            {
                throw new ArgumentNullException("device & networkToRemoveFrom", Strings.removingDevice);
            }

            // A device whose Type differs from the target network is rejected as not supported
            // without contacting the builder or attaching any handler.
            if (device.Type != networkToRemoveFrom.Type)
            {
                OnDeviceRemoved(new ResultEventArgs(ErrorCheck.CommandNotSupportedSpecific, null));
                return;
            }

            if (_builder == null)
            {
                OnDeviceRemoved(new ResultEventArgs(ErrorCheck.CommandNotSupportedSpecific, null));
            }
            else
            {
                _builder.DeviceRemoved += OnDeviceRemoved;
                _builder.RemoveFromNetwork(device, networkToRemoveFrom);
            }
        }


        ////////// Event Handlers //////////
        private void OnAddedToOpenNetwork(object sender, AddedToNetworkEventArgs args)
        {
            // Guarded event subscription/unsubscription
            if (sender is INetworkBuilder sendingBuilder)
            {
                // Unsubscribes from the sender rather than _builder, so the handler comes off
                // whichever builder raised the event; events whose sender is not an
                // INetworkBuilder are dropped without being forwarded.
                sendingBuilder.AddedToOpenNetwork -= OnAddedToOpenNetwork;

                // Only the result and step are carried over, into new args raised by this proxy.
                OnAddedToOpenNetwork(args.Result, args.CurrentStep);
            }
        }

        private void OnUpdateWaitForm(object sender, StringEventArgs eventArgs)
        {
            // Progress text is passed on unchanged, with the proxy as sender.
            UpdateWaitForm?.Invoke(this, eventArgs);
        }

        private void OnAreaScanned(object sender, ResultEventArgs args)
        {
            if (sender is INetworkBuilder sendingBuilder) // Guarded event subscription/unsubscription
            {
                sendingBuilder.AreaScanned -= OnAreaScanned;

                OnAreaScanned(args);
            }
        }

        private void OnDeviceRemoved(object sender, ResultEventArgs args)
        {
            if (sender is INetworkBuilder sendingBuilder) // Guarded event subscription/unsubscription
            {
                sendingBuilder.DeviceRemoved -= OnDeviceRemoved;

                OnDeviceRemoved(args);
            }
        }

        private void OnDeviceAdded(object sender, ResultEventArgs args)
        {
            if (sender is INetworkBuilder sendingBuilder) // Guarded event subscription/unsubscription
            {
                sendingBuilder.DeviceAdded -= OnDeviceAdded;

                OnDeviceAdded(args);
            }
        }

        private void OnDeviceJoined(object sender, ResultEventArgs args)
        {
            // Unlike the other handlers, this one neither checks the sender nor unsubscribes,
            // because joins repeat until the network closes.
            OnDeviceJoined(args);
        }

        private void OnNetworkClosed(object sender, ResultEventArgs args)
        {
            if (sender is INetworkBuilder sendingBuilder) // Guarded event subscription/unsubscription
            {
                // Both subscriptions made in OpenNetwork are removed here, so a later OpenNetwork
                // starts with a single handler on each event.
                sendingBuilder.DeviceJoined -= OnDeviceJoined;
                sendingBuilder.NetworkClosed -= OnNetworkClosed;

                OnNetworkClosed(args);
            }
        }

        /// <summary>
        /// The overloads taking only the args raise the public events; both the builder path and
        /// the not-supported path end in them.
        /// </summary>
        private void OnDeviceJoined(ResultEventArgs args)
        {
            DeviceJoined?.Invoke(this, args);
        }

        private void OnNetworkClosed(ResultEventArgs args)
        {
            NetworkClosed?.Invoke(this, args);
        }

        private void OnDeviceRemoved(ResultEventArgs args)
        {
            DeviceRemoved?.Invoke(this, args);
        }

        private void OnDeviceAdded(ResultEventArgs args)
        {
            DeviceAdded?.Invoke(this, args);
        }

        /// <summary>
        /// Builds fresh args from the bool result and step, so the not-supported path needs no
        /// builder args to report completion.
        /// </summary>
        private void OnAddedToOpenNetwork(bool result, AddedToNetworkStep step)
        {
            AddedToOpenNetwork?.Invoke(this, new AddedToNetworkEventArgs(result, step));
        }

        /// <summary>
        /// The args object received from the builder is passed on as is; only the sender changes to
        /// this proxy.
        /// </summary>
        private void OnAreaScanned(ResultEventArgs args)
        {
            AreaScanned?.Invoke(this, args);
        }
    }
}
