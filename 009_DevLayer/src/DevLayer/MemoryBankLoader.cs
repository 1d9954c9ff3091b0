/*
 * Issues reads and writes of named data-container fields through the communication manager, using
 * whichever of two loaded memory layouts is active to turn a container and field name into a
 * device address and length. Setting CurrentMemoryLayout, or reloading the active layout, raises
 * MemoryLayoutChanged. Each request passes OnCommLayerDataChanged as the reply callback. Once the
 * communication layer assigns a transaction id, the caller's handler is stored under that id in
 * _handlers. A reply carrying a registered id is converted back to host byte order if the layout
 * is big-endian, handed to that handler, and the entry is then dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using FileHandler.MemoryMap;
using NetworkLayout;

namespace DevLayer
{
	public class MemoryBankLoader : IMemoryBankLoader
	{
		private readonly ICommunicationManager _commManager;

		/// <summary>
		/// Reply handlers keyed by transaction id. Each entry is used for a single reply and is
		/// removed after it is invoked.
		/// </summary>
		private readonly Dictionary<int, EventHandler<DataChangedEventArgs>> _handlers =
			new Dictionary<int, EventHandler<DataChangedEventArgs>>();

		private MemoryMapper _preferredMemoryLayout;

		private MemoryMapper _customMemoryLayout;

		private MemoryLayoutSwitch _currentMemoryLayout;

		#region [construction and properties]

		public MemoryBankLoader(ICommunicationManager commManager)
		{
			_commManager = commManager;
			// MemoryLayoutChanged has no subscribers yet at this point, so raising it here has no
			// effect.
			CurrentMemoryLayout = MemoryLayoutSwitch.Preferred;
		}

		public event EventHandler MemoryLayoutChanged;

		public MbFileSource PreferredMemoryBankSource { get; set; }

		public string CustomMemoryBankFileName { get; set; }

		public MemoryLayoutSwitch CurrentMemoryLayout
		{
			get => _currentMemoryLayout;
			set
			{
				_currentMemoryLayout = value;
				OnMemoryLayoutChanged();
			}
		}

		/// <summary>
		/// Returns null until the layout selected by CurrentMemoryLayout has been loaded. Every
		/// read and write checks for that and returns false.
		/// </summary>
		public MemoryMapper MemoryLayout
		{
			get
			{
				return CurrentMemoryLayout == MemoryLayoutSwitch.Custom
					? _customMemoryLayout
					: _preferredMemoryLayout;
			}
		}

		#endregion

		#region [public methods]

		/// <summary>
		/// Passing fireEvents false replaces the preferred layout without notifying anyone. The
		/// event is raised only while the preferred layout is the active one.
		/// </summary>
		public void LoadMbFileAsPreferred(string fileContent, bool isEncrypted, MbFileSource source, bool fireEvents = true)
		{
			_preferredMemoryLayout = null;
			_preferredMemoryLayout = new MemoryMapper();
			_preferredMemoryLayout.Initialize(fileContent);
			PreferredMemoryBankSource = source;
			if (_currentMemoryLayout == MemoryLayoutSwitch.Preferred && fireEvents)
			{
				OnMemoryLayoutChanged();
			}
		}

		public void LoadDefaultMb0()
		{
			_preferredMemoryLayout = null;
			_preferredMemoryLayout = new MemoryMapper();
			// Loads the preferred layout from a built-in resource. Unlike LoadMbFileAsPreferred,
			// the change event here cannot be suppressed.
			_preferredMemoryLayout.Initialize(Properties.Resources.LocalizedTextOne);
			PreferredMemoryBankSource = MbFileSource.Default;
			if (_currentMemoryLayout == MemoryLayoutSwitch.Preferred)
			{
				OnMemoryLayoutChanged();
			}
		}

		public void LoadMbFileAsCustom(string filePath, bool isEncrypted)
		{
			_customMemoryLayout = null;
			_customMemoryLayout = new MemoryMapper();
			// Here Initialize receives a file path and the encryption flag, whereas the preferred
			// loaders pass content.
			_customMemoryLayout.Initialize(filePath, isEncrypted);
			CustomMemoryBankFileName = filePath;
			if (_currentMemoryLayout == MemoryLayoutSwitch.Custom)
			{
				OnMemoryLayoutChanged();
			}
		}

		public bool DataContainerRead(NetworkNode node, string dc, string fieldName,
			EventHandler<DataChangedEventArgs> handler = null,
			EventHandler<TransactionIdAssignedEventArgs> transactionAssignedEventHandler = null)
		{
			// A false result means nothing was sent: either no layout is active or it does not
			// define this field.
			if (MemoryLayout == null || !MemoryLayout.ItemExists(dc, fieldName))
			{
				return false;
			}
			DataContainerItem dataContainerItem = MemoryLayout.GetItem(dc, fieldName);
			if (dataContainerItem == null)
			{
				return false;
			}

			// Runs when the communication layer assigns the transaction id. Only then can the
			// handler be registered, and transactionAssignedEventHandler lets the caller learn the
			// id.
			TransactionIdCallback callback = transactionId =>
			{
				if (!(handler is null))
				{
					AddTransactionIdToHandlers(transactionId, handler);
				}
				transactionAssignedEventHandler?.Invoke(this,
					new TransactionIdAssignedEventArgs(transactionId));
			};
		  // The requested length is the whole field, Count times Size. For example, 4 elements of
		  // 2 bytes request 8 bytes starting at Addr.
		  _commManager.DataContainerRead(node, (ushort) dataContainerItem.DC,
				(byte) dataContainerItem.Addr, (byte) (dataContainerItem.Count * dataContainerItem.Size),
				OnCommLayerDataChanged, callback);

			return true;
		}

		public bool DataContainerWriteArray(NetworkNode node, string dc, string fieldName, byte[] data,
			EventHandler<DataChangedEventArgs> handler = null)
		{
			if (MemoryLayout == null || !MemoryLayout.ItemExists(dc, fieldName))
			{
				return false;
			}
			DataContainerItem dataContainerItem = MemoryLayout.GetItem(dc, fieldName);
			if (dataContainerItem == null)
			{
				return false;
			}
			// The buffer must match the field size exactly, for example 12 bytes for Count 3 and
			// Size 4. Unlike DataContainerWrite, no byte-order conversion is applied, so the data
			// is sent as given.
			if (dataContainerItem.Count * dataContainerItem.Size != data.Count())
			{
				return false;
			}
			TransactionIdCallback callback = transactionId =>
			{
			  if (!(handler is null))
              {
				  AddTransactionIdToHandlers(transactionId, handler);
              }
			};
			_commManager.DataContainerWrite(node, (ushort) dataContainerItem.DC,
				(byte) dataContainerItem.Addr, data, OnCommLayerDataChanged, callback);

			return true;
		}

		public bool DataContainerWrite(NetworkNode node, string dc, string fieldName, byte[] data,
			EventHandler<DataChangedEventArgs> handler = null)
		{

			if (MemoryLayout == null || !MemoryLayout.ItemExists(dc, fieldName))
			{
				return false;
			}
			DataContainerItem dataContainerItem = MemoryLayout.GetItem(dc, fieldName);
			if (dataContainerItem == null)
			{
				return false;
			}
			// For a multi-element field whose length matches exactly, each Size-byte element is
			// reversed on its own so the element order is kept. With Size 2, {1,2,3,4} becomes
			// {2,1,4,3}. In every other case the whole buffer is reversed in place, which also
			// changes the caller's array.
			if (MemoryLayout.BigEndian)
			{
				if (dataContainerItem.Count > 1 &&
					dataContainerItem.Count * dataContainerItem.Size == data.Length)
				{
					byte[] arr = new byte[data.Length];
					for (int i = 0; i < dataContainerItem.Count; i++)
					{
						byte[] temp = new byte[dataContainerItem.Size];
						Array.Copy(data, i * dataContainerItem.Size, temp, 0, dataContainerItem.Size);
						Array.Reverse(temp);
						Array.Copy(temp, 0, arr, i * dataContainerItem.Size, dataContainerItem.Size);
					}
					data = arr;
				}
				else
				{
					Array.Reverse(data);
				}
			}

		  TransactionIdCallback callback = transactionId => {
		    if (!(handler is null))
		    {
		      AddTransactionIdToHandlers(transactionId, handler);
		    }
		  };

		  _commManager.DataContainerWrite(node, (ushort) dataContainerItem.DC,
				(byte) dataContainerItem.Addr, data, OnCommLayerDataChanged, callback);
			return true;
		}

		#endregion

		#region [CommLayer communication DataChanged callback]

		/// <summary>
		/// Replies whose transaction id has no registered handler are ignored. The field is looked
		/// up by DC and Addr in the layout active when the reply arrives.
		/// </summary>
		private void OnCommLayerDataChanged(CommunicationMessage message)
		{
			if (_handlers.ContainsKey(message.TransactionId))
			{
				DataContainerItem dataContainerItem =
					MemoryLayout.GetItem(message.DC, message.Addr);
				if (dataContainerItem == null)
				{
					return;
				}
				// Applies the same per-element or whole-buffer reversal as DataContainerWrite, so
				// the handler sees data in host order.
				if (MemoryLayout.BigEndian)
				{
					if (dataContainerItem.Count > 1 &&
						dataContainerItem.Count * dataContainerItem.Size == message.Data.Length)
					{
						int index = 0;
						byte[] msg = new byte[message.Data.Length];
						while (index < dataContainerItem.Count)
						{
							byte[] temp = new byte[dataContainerItem.Size];
							Array.Copy(message.Data, index * dataContainerItem.Size, temp, 0, dataContainerItem.Size);
							Array.Reverse(temp);
							Array.Copy(temp, 0, msg, index * dataContainerItem.Size, dataContainerItem.Size);
							index++;
						}
						message.Data = msg;
					}
					else
					{
						Array.Reverse(message.Data);
					}
				}
				_handlers[message.TransactionId]?.Invoke(this, new DataChangedEventArgs(message));
				// Removing a delegate from itself leaves null, so the entry is deleted and each
				// transaction's handlers fire at most once.
				if (_handlers[message.TransactionId] != null)
				{
					_handlers[message.TransactionId] =
						(EventHandler<DataChangedEventArgs>) Delegate.Remove(
							_handlers[message.TransactionId], _handlers[message.TransactionId]);
					if (_handlers[message.TransactionId] == null)
					{
						_handlers.Remove(message.TransactionId);
					}
				}
			}
		}

		private void AddTransactionIdToHandlers(int transactionId, EventHandler<DataChangedEventArgs> handler)
		{
			// If the same id is registered again, the handlers are combined so that every one of
			// them receives the reply.
			if (_handlers.ContainsKey(transactionId))
			{
				int id = transactionId;
				_handlers[id] = (EventHandler<DataChangedEventArgs>) Delegate.Combine(_handlers[id], handler);
			}
			else
			{
				_handlers.Add(transactionId, handler);
			}
		}

		private void OnMemoryLayoutChanged()
		{
			// Copies the event to a local first, so a subscriber detaching between the null check
			// and the call cannot cause a null invocation.
			EventHandler handler = MemoryLayoutChanged;
			handler?.Invoke(this, new EventArgs());
		}

		#endregion
	}
}
