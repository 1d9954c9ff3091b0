using System;
using System.Linq;
using CommLayer;
using DeviceLayerInterface;
using FeaturesHandler;
using Traceability.Activity;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace Traceability
{
    /// <summary>
    /// This class handles the traceability function
    /// </summary>
    public class TraceabilityController : ITraceabilityController
    {
        private readonly ICommunicationManager _commManager;
        private readonly LicenseManager _privilegesAdapter;
        private ProgrammerBase _traceabilityStrategy;

        public TraceabilityController(ICommunicationManager commManager)
        {
            _commManager = commManager;
            _privilegesAdapter = new LicenseManager();
        }

        /// <summary>
        /// Event that is raised when session request has been acknowledged.
        /// If the session was not recorded, success is false.
        /// </summary>
        public event EventHandler<TraceabilitySessionEventArgs> SessionStarted;
        
        /// <summary>
        /// Event that is raised when asynchronous traceability log reading flow is completed.
        /// If the read operation has failed, the object is an empty traceability log.
        /// </summary>
        public event EventHandler<TraceabilityEventArgs> LogRead;

        /// <summary>
        /// Get the traceability controller's currrent record
        /// </summary>
        public TraceabilityFormData TraceabilityData => _traceabilityStrategy.FormData;

        /// <summary>
        /// Store device session traceability data
        /// </summary>
        /// <param name="device">Device to store info in</param>
        /// <param name="programmerType">Type of the programmer</param>
        /// <param name="verifySessionData">If true, an "empty" record will be stored if verification failed</param>
        public void StartSession(IDevice device, TraceabilityProgrammerType programmerType, bool verifySessionData)
        {
            // Named constant so the early-exit paths read as success or failure; the verification
            // path below never reports this value itself, it forwards whatever the strategy
            // reports.
            const bool success = true;
            // An unsupported device is still reported as started, and no strategy is created and
            // nothing is sent to the device; only the mode tells the listener whether an empty
            // record was requested.
            if (!VerifyDevice(device))
            {
                // Note: if for some reason the session could not be verified and the flag was up, write an empty record
                RaiseSessionStartedEvent(verifySessionData ? TraceabilitySessionMode.EmptySession : TraceabilitySessionMode.KnownSession, success);
                return;
            }

            // A null device means the selected node of the current communication type's network
            // layout is used.
            var node = GetNetworkNode(device);
            var version = AssemblyInfo.GetApplicationVersionSimple();
            // Throws ArgumentException for Bsl or any unmapped communication type, before a
            // strategy is created or subscribed.
            var interfaceType = GetInterfaceType(_commManager.CurrentCommType);
            var privileges = _privilegesAdapter.GetOrderNumber();
            // A new strategy replaces the previous one on every call, so TraceabilityData reflects
            // only the latest session or read.
            _traceabilityStrategy = ProgrammerFactory.CreateProgrammer(_commManager);
            // Subscribe before starting, since the strategy may raise the event during
            // StartProgramming.
            _traceabilityStrategy.SessionStartedEvent += OnSessionStarted;
            _traceabilityStrategy.StartProgramming(_commManager, node, programmerType, interfaceType, version, privileges, verifySessionData);
        }

        /// <summary>
        /// Get an existing traceability log from device. The log is being embedded in a FormData object.
        /// Asynchronous event raised as soon as asynchronous flow completes, or immediately if an error occurs before asynchronous flow is initiated.
        /// </summary>
        /// <param name="device">Device to store info in</param>
        public void ReadTraceabilityLog(IDevice device)
        {
            // Used negated below, so an unsupported device yields a failed, empty log event.
            const bool success = true;
            // An unsupported device gets its LogRead event synchronously, before this method
            // returns.
            if (!VerifyDevice(device))
            {
                // Raise an empty log event
                RaiseLogReadEvent(new TraceabilityEventArgs(!success));
                return;
            }

            var node = GetNetworkNode(device);
            _traceabilityStrategy = ProgrammerFactory.CreateProgrammer(_commManager);
            // Subscribe before reading, since the strategy may raise the event during
            // ReadTraceabilityLog.
            _traceabilityStrategy.TraceabilityLogReadEvent += OnLogRead;
            _traceabilityStrategy.ReadTraceabilityLog(_commManager, node);
        }

        /// <summary>
        /// Verify that the device supports traceability
        /// </summary>
        /// <param name="device">Target device, if null, device will be considered supported</param>
        private bool VerifyDevice(IDevice device)
        {
            // A null device stands for the selected network node, whose support is not checked
            // here.
            if (device == null)
                return true;
            else
                return device.DeviceProperties.SupportsZentevikTraceability ?? false;
        }

        private NetworkNode GetNetworkNode(IDevice device)
        {
            return device == null ? _commManager.GetNetworkLayout(_commManager.CurrentCommType).SelectedNode : device.Node;
        }

        private void OnSessionStarted(object sender, TraceabilitySessionEventArgs eventArgs)
        {
            // Detach so the handler runs once per strategy; each call creates a fresh strategy and
            // subscribes again.
            _traceabilityStrategy.SessionStartedEvent -= OnSessionStarted;
            RaiseSessionStartedEvent(eventArgs.SessionMode, eventArgs.Success);
        }

        private void OnLogRead(object sender, TraceabilityEventArgs traceabilityEventArgs)
        {
            _traceabilityStrategy.TraceabilityLogReadEvent -= OnLogRead;
            RaiseLogReadEvent(traceabilityEventArgs);
        }

        private void RaiseSessionStartedEvent(TraceabilitySessionMode sessionMode, bool success)
        {
            // Copy the delegate so an unsubscribe on another thread between the check and the call
            // cannot cause a null reference.
            var handler = SessionStarted;
            handler?.Invoke(this, new TraceabilitySessionEventArgs(sessionMode, success));
        }

        private void RaiseLogReadEvent(TraceabilityEventArgs traceabilityEventArgs)
        {
            var handler = LogRead;
            handler?.Invoke(this, traceabilityEventArgs);
        }

        private TraceabilityInterfaceType GetInterfaceType(CommType commType)
        {
            switch (commType)
            {
                case CommType.Bootloader: return TraceabilityInterfaceType.Bootloader;
                case CommType.Mac: return TraceabilityInterfaceType.MAC;
                case CommType.I2C: return TraceabilityInterfaceType.I2C;
                case CommType.Lin: return TraceabilityInterfaceType.LIN;
                case CommType.XcpOnETH: return TraceabilityInterfaceType.ETH;
                case CommType.XcpOnLin: return TraceabilityInterfaceType.XCPOnLIN;
                case CommType.XcpOnCAN: return TraceabilityInterfaceType.XCP;
                case CommType.XcpOnUsb: return TraceabilityInterfaceType.USB;
                case CommType.Local:
                case CommType.DaliUsb:
                case CommType.Nfc: return TraceabilityInterfaceType.Other;
                // Bsl has no traceability interface type and is rejected like any unknown value.
                case CommType.Bsl: throw new ArgumentException();
                default: throw new ArgumentException();
            }
        }
    }
}
