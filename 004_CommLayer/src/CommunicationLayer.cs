/*
 * Wraps one replaceable communication handler behind a single layer. SetProtocol detaches this
 * layer's handlers from the previous handler's and receiver's events, then builds a sender and a
 * receiver around the new handler. Responses raised by the receiver pass through ReceiveResponse
 * into the data collector and out through MessageReceived, and handler log, connection and
 * sniffing events are re-raised with this layer as sender. Outgoing messages go through
 * SendMessage, which counts them for progress tracking once TrackStart has run; ReceiveResponse
 * turns the sender's message count into a 0–1 progress value and ends tracking above 0.99. Without
 * a handler the query methods return defaults, while Settings throws.
 */
namespace CommLayer
{
	using CommLayerInterface;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;

	public class CommunicationLayer : ICommunicationLayer
	{
		#region Constants

		/// <summary>
		/// Protocol labels under which the device catalogue lists the devices of each kind.
		/// </summary>
		public const string DetectLabelDali = "DALI";
		public const string DetectLabel1To2Hid = "HID";
		public const string DetectLabelRf = "RF";
		public const string DetectLabelPlc = "PLC";

		/// <summary>
		/// Tag in the display name of the legacy outdoor devices.
		/// </summary>
		public const string PhoenixNameTag = "Phoenix";

		#endregion Constants

		#region Variables

		/// <summary>
		/// Created once in the constructor and never replaced, so collected data survives
		/// SetProtocol calls.
		/// </summary>
		private readonly DataCollector _collector;
		private ICommHandler _commHandler;
		private MessageSender _sender;
		private MessageReceiver _receiver;
		private CommType _protocolType;
		/// <summary>
		/// Messages sent while tracking and either counting or running with a feature count; this
		/// is the denominator of the progress ratio.
		/// </summary>
		private int _numberOfMessages;
		/// <summary>
		/// Messages sent while tracking with counting stopped and no feature count; subtracted from
		/// the sender's count so they don't skew progress.
		/// </summary>
		private int _numberOfOtherMessages;
		/// <summary>
		/// Sender's message count taken at TrackStart and decremented on every response; progress
		/// is only computed once it reaches zero, so answers to earlier messages are not taken as
		/// tracked ones.
		/// </summary>
		private int _numberOfMessagesBeforeStart;
		private bool _tracking;
		private bool _trackCounting;
		/// <summary>
		/// With a nonzero feature count, the 0–1 progress range is split into equal slices and
		/// _currentHandledFeature picks the slice.
		/// </summary>
		private int _amountOfFeatures;
		private int _currentHandledFeature;

		#endregion Variables

		#region Events

		public event EventHandler<MessageReceivedEventArgs> MessageReceived;

		public event EventHandler<ProgressStatusEventArgs> ProgressReceiver;

		public event EventHandler<ConnectionEventArgs> ConnectionStatusChanged;

		public event EventHandler<LogEventArgs> LogMessageEvent;

		public event EventHandler<SniffingDataEventArgs> SniffingDataEvent;

		#endregion Events

		#region Constructor

		internal CommunicationLayer()
		{
			_collector = new DataCollector();
		}

		#endregion Constructor

		#region Properties

		public CommType ProtocolType
		{
			get { return _protocolType; }
		}

		public DataCollector Collector
		{
			get { return _collector; }
		}

		public bool SniffingAvailable
		{
			get { return _commHandler.SniffingAvailable; }
		}

		public CommunicationSetting Settings
		{
			get
			{
				// Unlike the query methods, this throws NullReferenceException when no handler is
				// set.
				if (_commHandler == null)
					throw new NullReferenceException(Strings.INTERFACE_NULL);

				return _commHandler.Settings;
			}
			set
			{
				if (_commHandler == null)
					throw new NullReferenceException(Strings.INTERFACE_NULL);

				_commHandler.Settings = value;
			}
		}

		#endregion Properties

		#region Methods

		public void SetProtocol(CommType type, ICommHandler handler)
		{
			// The no-argument ReceiveConnectionEvent unsubscribes from the old handler and
			// receiver, so a replaced handler stops raising events through this layer.
			if (_commHandler != null)
			{
				ReceiveConnectionEvent();
			}

			_protocolType = type;
			_commHandler = handler;

			// A null handler leaves the old sender and receiver fields in place but detached, and
			// SendMessage then takes its local fallback.
			if (_commHandler != null)
			{
				_commHandler.ConnectionStatusChanged += ReceiveConnectionEvent;
				_commHandler.LogMessageEvent += ReceiveLoggingEvent;

				_sender = new MessageSender(_commHandler);
				_receiver = new MessageReceiver(_commHandler);

				_receiver.MessageReceived += ReceiveResponse;
			}
		}

		public void Stop()
		{
			if (_commHandler != null)
			{
				// Detaches events, clears Running on sender and receiver, and stops sniffing, all
				// before the handler is disposed.
				ReceiveConnectionEvent();

				if (_sender != null)
					_sender.Running = false;

				if (_receiver != null)
					_receiver.Running = false;

				StopSniffing();

				if (_commHandler != null)
					_commHandler.Dispose();
			}
		}

		public void AbortCommunication(bool abort)
		{
			// Only a true flag aborts the sender, but the flag is always passed to the handler.
			if (abort)
				_sender.Abort();

			_commHandler.AbortCommunication(abort);
		}

		public void LoggingMessage(CommunicationMessage message)
		{
			_collector.LoggingMessage(message);
		}

		public void SendControlCommand(byte cmd, byte[] data)
		{
			CommunicationMessage msg = new CommunicationMessage();

			msg.Node = new NetworkLayout.NetworkNode(NetworkLayout.ProtocolType.Control);

			msg.Type = MessageType.Data;

			msg.Data = data;

			// One-element command array holding the command byte widened to int.
			msg.Cmd = new int[] { cmd };

			SendMessage(msg);
		}

		public Commands GetCommands()
		{
			if (_commHandler != null)
			{
				Commands commands = _commHandler.GetCommands();

				// CopyToDataTable throws on an empty sequence, hence this guard; an empty table
				// yields a fresh Commands instead of the handler's.
				if (commands.CommandsTable.Rows.Count > 0)
				{
					commands.CommandsTable = commands.CommandsTable.AsEnumerable().OrderBy(c => c.Field<int>("Cmd")).CopyToDataTable();

					return commands;
				}
			}

			return new Commands();
		}

		public List<string> DeviceAddresses()
		{
			if (_commHandler != null)
				return _commHandler.GetDeviceAddresses();

			return new List<string>();
		}

		public string GetApplication()
		{
			if (_commHandler != null)
				return _commHandler.GetApplication();

			return null;
		}

		public string GetApplicationUniqueId()
		{
			if (_commHandler != null)
				return _commHandler.GetApplicationUniqueId();

			return null;
		}

		public string GetVersion()
		{
			if (_commHandler != null)
				return _commHandler.GetVersion();

			return null;
		}

		public byte? GetHardwareVersion()
		{
			if (_commHandler != null)
				return _commHandler.GetHardwareVersion();

			return null;
		}

		public void ShowSettingsWindow()
		{
			if (_commHandler != null)
				_commHandler.ShowSettingsWindow();
		}

		public void TrackStart(int amountOfFeatures)
		{
			TrackStart();
			// Runs after TrackStart(), so even when tracking is already active the feature count
			// and feature index are still overwritten.
			_amountOfFeatures = amountOfFeatures;
			_currentHandledFeature = 0;
		}

		public void TrackStart()
		{
			// A repeated call while tracking keeps the first baseline.
			if (_tracking == false)
			{
				_numberOfMessagesBeforeStart = _sender.MessageCount();

				_tracking = true;

				_trackCounting = true;

				if (ProgressReceiver != null)
				{
					ProgressReceiver(this, new ProgressStatusEventArgs() { Progress = 0 });
				}
			}
		}

		public void TrackStopCounting()
		{
			// After this, sends without a feature count go to the other-message counter, and
			// ReceiveResponse may start reporting progress.
			_trackCounting = false;
		}

		public void TrackStop()
		{
			_trackCounting = false;
			_tracking = false;
			_numberOfMessages = 0;
			_numberOfOtherMessages = 0;
			// _currentHandledFeature is not reset here; only TrackStart(int) resets it.
			_amountOfFeatures = 0;
		}

		public InterfaceConnectionStatus Connect()
		{
			if (_commHandler != null)
				return _commHandler.Connect();

			return default(InterfaceConnectionStatus);
		}

		public bool Disconnect()
		{
			if (_commHandler != null)
				return _commHandler.Disconnect();

			return false;
		}

		public ConnectionStatus GetConnectionStatus()
		{
			if (_commHandler != null)
				return _commHandler.GetConnectionStatus();

			return new ConnectionStatus(default(InterfaceConnectionStatus), string.Empty, string.Empty);
		}

		public void StartSniffing()
		{
			// Sniffing also needs the handler to implement ISniffer.
			if (this.SniffingAvailable)
			{
				ISniffer sniffer = _commHandler as ISniffer;

				if (sniffer != null)
				{
					sniffer.SniffingDataEvent += ReceiveSniffingEvent;
					sniffer.StartSniffer();
				}
			}
		}

		public void StopSniffing()
		{
			if (this.SniffingAvailable)
			{
				ISniffer sniffer = _commHandler as ISniffer;

				if (sniffer != null)
				{
					sniffer.SniffingDataEvent -= ReceiveSniffingEvent;
					sniffer.StopSniffer();
				}
			}
		}

		public ICommHandler GetCommunicationHandler()
		{
			return _commHandler;
		}

		#endregion Methods

		#region Private Methods

		public void SendMessage(CommunicationMessage message)
		{
			if (_commHandler != null)
			{
				_sender.Send(message);
			}
			else
			{
				// Without a handler the message is answered locally as Timeout with a one-byte
				// zero payload, raised straight through MessageReceived and skipping the collector
				// and tracking counters.
				message.Result = Result.Timeout;
				message.Data = new byte[1];
				if (MessageReceived != null)
				{
					MessageReceived(this, new MessageReceivedEventArgs() { Message = message });
				}

				return;
			}

			// Counting happens after Send has returned.
			if (_tracking == true && (_trackCounting == true || _amountOfFeatures > 0))
			{
				_numberOfMessages++;
			}
			else if (_tracking == true)
			{
				_numberOfOtherMessages++;
			}
		}

		private void ReceiveSniffingEvent(SniffingDataEventArgs e)
		{
			if (SniffingDataEvent != null)
				SniffingDataEvent(this, e);
		}

		private void ReceiveConnectionEvent()
		{
			if (_commHandler != null)
			{
				_receiver.MessageReceived -= ReceiveResponse;
				_commHandler.ConnectionStatusChanged -= ReceiveConnectionEvent;
				_commHandler.LogMessageEvent -= ReceiveLoggingEvent;
			}
		}

		private void ReceiveResponse(object sender, MessageReceivedEventArgs e)
		{
			if (_tracking == true)
			{
				if ((_trackCounting == false || _amountOfFeatures > 0) && _numberOfMessagesBeforeStart == 0)
				{
					// Sender's current count minus untracked sends; e.g. count 4 with no other
					// sends gives 4.
					int currentHandled = _sender.MessageCount() - _numberOfOtherMessages;
					double currentProgress;

					if (_numberOfMessages == 0)
					{
						currentProgress = 1.0;
					}
					else
					{
						// With 10 tracked messages and 4 remaining: 1 - 4/10 = 0.6.
						currentProgress = 1 - ((double)currentHandled / (double)_numberOfMessages);
					}

					if (_amountOfFeatures > 0)
					{
						// With 2 features and feature index 1, 0.6 becomes 0.6 / 2 + 0.5 = 0.8.
						currentProgress = (currentProgress / _amountOfFeatures) + ((1.0 / _amountOfFeatures) * _currentHandledFeature);

						// When the count reaches zero the feature index advances, so later
						// responses fill the next slice.
						if (currentHandled == 0)
							_currentHandledFeature++;
					}

					currentProgress = Math.Max(0.0, currentProgress);
					currentProgress = Math.Min(1.0, currentProgress);

					if (ProgressReceiver != null)
					{
						ProgressReceiver(this, new ProgressStatusEventArgs() { Progress = currentProgress });
					}

					// Above 0.99 tracking ends and the counters reset.
					if (currentProgress > 0.99)
						this.TrackStop();
				}
			}

			// Runs for every response, whether tracking or not.
			if (_numberOfMessagesBeforeStart > 0)
				_numberOfMessagesBeforeStart--;

			_collector.MessageReceived(e.Message);

			if (MessageReceived != null)
				MessageReceived(this, e);
		}

		private void ReceiveLoggingEvent(object sender, LogEventArgs e)
		{
			if (LogMessageEvent != null)
				LogMessageEvent(this, e);
		}

		private void ReceiveSniffingEvent(object sender, SniffingDataEventArgs e)
		{
			// Adapts the (sender, args) event signature to the single-argument overload that
			// re-raises the event.
			this.ReceiveSniffingEvent(e);
		}

		private void ReceiveConnectionEvent(object sender, ConnectionEventArgs e)
		{
			if (ConnectionStatusChanged != null)
				ConnectionStatusChanged(this, e);
		}

		#endregion Private Methods
	}
}
