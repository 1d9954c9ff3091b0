using System;
using System.Collections.Generic;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// Communication layer that can support multiple protocols 
    /// </summary>
    public interface ICommunicationLayer
    {
        /// <summary>
        /// Set the protocol
        /// </summary>
        void SetProtocol(CommType type, ICommHandler handler);

        /// <summary>
        /// Release all resources and set instance to null, needs to 
        /// be recreated before usage
        /// </summary>
        void Stop();

        /// <summary>
        /// Call to immediatly block all communication and stops communication timeouts
        /// <b>Note:</b> Should only be used for setup of communication task forexample
        /// in bootloading 
        /// </summary>
        void AbortCommunication(bool abort);

        /// <summary>
        /// Send a logging request
        /// </summary>
        void LoggingMessage(CommunicationMessage message);

        /// <summary>
        /// Send a command to the controllcenter
        /// </summary>
        void SendControlCommand(byte cmd, byte[] data);

        /// <summary>
        /// Send a message
        /// </summary>
        void SendMessage(CommunicationMessage message);

        /// <summary>
        /// Get the commands for the communication type if the device uses multiple commands
        /// </summary>
        Commands GetCommands();

        /// <summary>
        /// Returns the device addresses as a list of strings. The contract does not say whether the
        /// list can be empty or null, so callers should check for both before indexing into it.
        /// </summary>
        List<String> DeviceAddresses();

        /// <summary>
        /// Shows the settings window
        /// </summary>
        void ShowSettingsWindow();

        /// <summary>
        /// Start user tracking
        /// </summary>
        void TrackStart();

        /// <summary>
        /// Start user tracking with the amount of features
        /// </summary>
        void TrackStart(int amountOfFeatures);

        /// <summary>
        /// Stop counting for user tracking
        /// </summary>
        void TrackStopCounting();

        /// <summary>
        /// Stop user tracking
        /// </summary>
        void TrackStop();

        /// <summary>
        /// Return the communication handler
        /// </summary>
        ICommHandler GetCommunicationHandler();

        /// <summary>
        /// Get the application
        /// </summary>
        string GetApplication();

        /// <summary>
        /// Get the unique id of the application
        /// </summary>
        string GetApplicationUniqueId();

        /// <summary>
        /// Get the version
        /// </summary>
        string GetVersion();

        /// <summary>
        /// Get the hardware version
        /// </summary>
        byte? GetHardwareVersion();

        /// <summary>
        /// Connect to the transmitter
        /// </summary>
        InterfaceConnectionStatus Connect();

        /// <summary>
        /// Disconnect from the current connection
        /// </summary>
        bool Disconnect();

        /// <summary>
        /// Get the connection status of the controlcenter
        /// </summary>
        ConnectionStatus GetConnectionStatus();

        /// <summary>
        /// Start sniffing data packages
        /// </summary>
        void StartSniffing();

        /// <summary>
        /// Stop sniffing data packages
        /// </summary>
        void StopSniffing();

        /// <summary>
        /// Event raised whenever a new message is received
        /// </summary>
        event EventHandler<MessageReceivedEventArgs> MessageReceived;

        /// <summary>
        /// Event raised when there is progress from the transmitter
        /// </summary>
        event EventHandler<ProgressStatusEventArgs> ProgressReceiver;

        /// <summary>
        /// Event raised when the connection status is changed
        /// </summary>
        event EventHandler<ConnectionEventArgs> ConnectionStatusChanged;

        /// <summary>
        /// Event raised when some code want to log structured logs to
        /// third party
        /// </summary>
        event EventHandler<LogEventArgs> LogMessageEvent;

        /// <summary>
        /// Event raised when the sniffer has received a data package
        /// </summary>
        event EventHandler<SniffingDataEventArgs> SniffingDataEvent;

        /// <summary>
        /// type of protocol
        /// </summary>
        CommType ProtocolType { get; }

        /// <summary>
        /// Data collector
        /// </summary>
        DataCollector Collector { get; }

        /// <summary>
        /// Read-only flag that tells whether sniffing is available. Check it before calling
        /// StartSniffing, because this interface offers no other way to learn that up front, and
        /// the data only arrives through SniffingDataEvent.
        /// </summary>
        bool SniffingAvailable { get; }

        /// <summary>
        /// Communication settings
        /// </summary>
        CommunicationSetting Settings { get; set; }
    }
}
