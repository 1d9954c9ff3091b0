/*
 * Reads a node's modes and keeps the enabled ones through a chain of one-byte asynchronous reads
 * from a single data container. Each read's completion callback issues the next read, so only one
 * read is outstanding at a time. A first pass collects mode values. A second pass reads one flag
 * byte per collected mode. CheckModes then fills EnabledModes and raises ActiLumeModeChanged.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;

internal class ActiLumeModeReader
{
	private class ModeLayout
	{
		private ushort _dataContainer;

		private List<int> _modes;

		private List<int> _addresses;

		internal ushort DataContainer
		{
			get
			{
				return _dataContainer;
			}
			set
			{
				_dataContainer = value;
			}
		}

		internal List<int> Modes
		{
			get
			{
				return _modes;
			}
			set
			{
				_modes = value;
			}
		}

		internal List<int> Addresses
		{
			get
			{
				return _addresses;
			}
			set
			{
				_addresses = value;
			}
		}
	}

	private readonly NetworkNode _node;

	private readonly ICommunicationManager _commManager;

	private readonly List<int> _modes;

	private readonly List<int> _temporaryModes;

	private readonly List<bool> _modesAvailability;

	private readonly ModeLayout _layout;

	private readonly Queue<CommunicationMessage> _keysToRead;

	private EventHandler<EventArgs> ActiLumeModesRead;

	private List<int> _selectedModes;

	internal List<int> EnabledModes
	{
		get
		{
			return _selectedModes;
		}
		private set
		{
			_selectedModes = value;
		}
	}

	internal event EventHandler<EventArgs> ActiLumeModeChanged
	{
		add
		{
			EventHandler<EventArgs> eventHandler = this.ActiLumeModesRead;
			EventHandler<EventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Combine(eventHandler2, value);
				// If another thread replaced the delegate between the read and the exchange, the
				// exchange returns that newer value and the loop retries the combine against it.
				eventHandler = Interlocked.CompareExchange(ref this.ActiLumeModesRead, value2, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}
		remove
		{
			EventHandler<EventArgs> eventHandler = this.ActiLumeModesRead;
			EventHandler<EventArgs> eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler<EventArgs> value2 = (EventHandler<EventArgs>)Delegate.Remove(eventHandler2, value);
				eventHandler = Interlocked.CompareExchange(ref this.ActiLumeModesRead, value2, eventHandler2);
			}
			while ((object)eventHandler != eventHandler2);
		}
	}

	internal ActiLumeModeReader(NetworkNode node, ICommunicationManager commManager)
	{
		_node = node;
		_commManager = commManager;
		_layout = CreateLayout();
		_keysToRead = new Queue<CommunicationMessage>();
		_modes = new List<int>();
		_temporaryModes = new List<int>();
		_modesAvailability = new List<bool>();
		_selectedModes = new List<int>();
	}

	/// <summary>
	/// Clears the results of any earlier run, then starts the first pass with a read of each mode
	/// address in the layout.
	/// </summary>
	internal void StartModeRead()
	{
		_modes.Clear();
		_temporaryModes.Clear();
		_selectedModes.Clear();
		_keysToRead.Clear();
		foreach (int modeGroupKey in _layout.Modes)
		{
			_keysToRead.Enqueue(new CommunicationMessage
			{
				Node = _node,
				DC = _layout.DataContainer,
				Addr = (byte)modeGroupKey
			});
		}
		ReadKeyData();
	}

	private void ReadKeyData()
	{
		if (_keysToRead.Count > 0)
		{
			CommunicationMessage key = _keysToRead.Dequeue();
			// Passes the one-argument ReadKeyData overload as the completion callback, which
			// continues the chain.
			_commManager.DataContainerRead(key.Node, key.DC, key.Addr, 1, ReadKeyData, null);
		}
		else
		{
			ReadModePasswords();
		}
	}

	private void ReadKeyData(CommunicationMessage message)
	{
		switch (message.Result)
		{
			case Result.SUCCESS:
			{
				int mode = message.Data[0];
				// The mode list ends at the first value that is not positive, so reads still
				// queued after it are skipped.
				if (mode <= 0)
				{
					ReadModePasswords();
				}
				else
				{
					_temporaryModes.Add(mode);
					ReadKeyData();
				}
				break;
			}
			default:
				// A failed read ends the mode pass early, and the modes gathered so far still go
				// on to the flag pass.
				ReadModePasswords();
				break;
		}
	}

	private void ReadModePasswords()
	{
		_modesAvailability.Clear();
		// This drops any mode reads left when the first pass stopped early.
		_keysToRead.Clear();
		// The i-th collected mode's flag sits at Addresses[i]. For example, the third mode's flag
		// is read from address 155.
		for (int i = 0; i < _temporaryModes.Count; i++)
		{
			_keysToRead.Enqueue(new CommunicationMessage
			{
				Node = _node,
				DC = _layout.DataContainer,
				Addr = (byte)_layout.Addresses[i]
			});
		}
		ReadKeyValidity();
	}

	private void ReadKeyValidity()
	{
		if (_keysToRead.Count > 0)
		{
			CommunicationMessage key = _keysToRead.Dequeue();
			_commManager.DataContainerRead(key.Node, key.DC, key.Addr, 1, ReadKeyValidity, null);
		}
		else
		{
			CheckModes();
		}
	}

	private void ReadKeyValidity(CommunicationMessage message)
	{
		if (message.Result == Result.SUCCESS)
		{
			// Only bit 0 of the flag byte marks the mode as enabled. A failed read adds no entry.
			_modesAvailability.Add((message.Data[0] & 1) == 1);
		}
		ReadKeyValidity();
	}

	private void CheckModes()
	{
		// If any flag read failed, the counts differ and no mode is enabled. The event is still
		// raised either way.
		if (_temporaryModes.Count == _modesAvailability.Count)
		{
			for (int i = 0; i < _temporaryModes.Count; i++)
			{
				if (_modesAvailability[i])
				{
					EnabledModes.Add(_temporaryModes[i]);
				}
			}
		}
		if (this.ActiLumeModesRead != null)
		{
			this.ActiLumeModesRead(this, new EventArgs());
		}
	}

	private ModeLayout CreateLayout()
	{
		List<int> modeAddresses = new List<int>();
		List<int> flagAddresses = new List<int>();
		// Addresses 1 to 50 hold mode values, and the flag addresses start at 153.
		for (int i = 1; i <= 50; i++)
		{
			modeAddresses.Add(i);
		}
		for (int num = 153; num <= 777; num++)
		{
			flagAddresses.Add(num);
		}
		return new ModeLayout
		{
			DataContainer = 36864,
			Modes = modeAddresses,
			Addresses = flagAddresses
		};
	}
}
