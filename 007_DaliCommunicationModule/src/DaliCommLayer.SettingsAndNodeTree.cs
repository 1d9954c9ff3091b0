/*
 * This part of DaliCommLayer forwards driver sniffing and discovery progress to its own
 * subscribers and builds the interface-and-port settings tree. It also reads the user's choice
 * back from that tree into _comm.SelectedInterface, which HasUsableInterface later checks.
 * PopulateNodes rebuilds a node's children from a map of device addresses, and ProcessNodeTree
 * walks the direct children of a node, reading extra details for each device until the
 * cancellation token is signalled. The two public reset events store their handlers with lock-free
 * compare-and-swap add and remove accessors.
 */
using CommLayerInterface;
using DaliCommunicationModule;
using DaliCommunicationModule.Properties;
using DatabaseHandler;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Utility.EventArgs;

namespace DaliCommunicationModule;

/// <summary>
/// Class that handles all communication with the driver and devices.
/// </summary>
internal sealed partial class DaliCommLayer : ICommissioning, ICommunicationInterface, ICommHandler, IDisposable, ISniffer,
	ICommInitialization, IAddressing, IDaliDiscover, IDaliSettings, IGrouping, INodeProperties, IRevealing
{
	#region HANDLE SNIFFER STREAMED DATA

	private void ForwardSniffingData(object sender, SniffingEventArgs e)
	{
		// Copies every field one to one into this module's own event args type before raising it.
		SniffingDataEventArgs args = new SniffingDataEventArgs
		{
			Data = e.Data,
			ErrorCode = e.ErrorCode,
			ErrorMessage = e.ErrorMessage,
			TimeStamp = e.TimeStamp,
			IsAnswer = e.IsAnswer,
			FrameTimeStamp = e.FrameTimeStamp,
			CommandId = e.CommandId,
			CommandName = e.CommandName,
			CommandType = e.CommandType,
			CommandAddress = e.CommandAddress
		};
		RaiseSniffingData(args);
	}

	private void OnDiscoverProgress(object sender, DiscoverEventArgs e)
	{
		// The handler is copied to a local first, so a subscriber removed after the null check
		// cannot cause a null reference on invoke.
		EventHandler<DiscoverStatusEventArgs> handler = CommissioningStatusEvent;
		handler?.Invoke(this,
			new DiscoverStatusEventArgs(e.StatusMessage, e.NumberOfDevicesFound));
	}

	private void RaiseSniffingData(SniffingDataEventArgs args)
	{
		EventHandler<SniffingDataEventArgs> handler = sniffingDataHandler;
		handler?.Invoke(this, args);
	}

	#endregion HANDLE SNIFFER STREAMED DATA

	/// <summary>
	/// Loads available settings from interface.
	/// </summary>
	private CommunicationSetting BuildCommunicationSettings()
	{
		CommunicationSetting settings = new CommunicationSetting();
		List<ItemValue> values = new List<ItemValue>();
		// Each interface becomes a SinglePick item whose only sub-item, named Comm, lists that
		// interface's ports; an interface with two ports gives Items = [Comm{Items = [port1,
		// port2]}].
		foreach (var interfaceName in _comm.GetAvailableInterfaces())
		{
			ItemValue item = new ItemValue
			{
				ItemType = SettingsType.SinglePick,
				Name = interfaceName.Value,
				Value = interfaceName.Key,
				ChosenValue = null
			};
			ItemValue items = new ItemValue
			{
				ItemType = SettingsType.SinglePick,
				Name = @"Comm",
				Value = string.Empty
			};
			Dictionary<string, string> ports =
				_comm.GetAvailablePorts(interfaceName.Key);
			// The array is sized to the port count and filled in the dictionary's enumeration
			// order through count.
			items.Items = new ItemValue[ports.Count];
			int count = 0;
			List<ItemValue> commPorts = new List<ItemValue>();
			foreach (var portname in ports)
			{
				ItemValue extraItem = new ItemValue();
				// For each port, the dictionary key becomes Value and the display text becomes
				// Name.
				ItemValue extraItems = new ItemValue();
				extraItem.Value = portname.Key;
				extraItem.Name = portname.Value;
				extraItems.Name = extraItem.Name;
				extraItems.Value = extraItem.Value;
				commPorts.Add(extraItem);
				items.Items[count++] = extraItems;
			}
			item.Items = new[] { items };
			values.Add(item);
		}

		// The top-level item wraps all interface items, and its ChosenValue starts null, so
		// nothing is selected until the caller picks one.
		ItemValue setGrp = new ItemValue();
		setGrp.ItemType = SettingsType.SinglePick;
		setGrp.Name = ResourceLoader.GetString(8396);
		setGrp.Value = ResourceLoader.GetString(8447);
		setGrp.ChosenValue = null;
		setGrp.Items = values.ToArray();
		SettingsGroup group = new SettingsGroup
		{
			Name = @"Interface",
			Values = new[] { setGrp }
		};
		settings.Groups = new[] { group };
		return settings;
	}

	/// <summary>
	/// Parsing the settings and creating an string to decide
	/// which interface to talk to.
	/// </summary>
	private void SelectInterfaceFromSettings(CommunicationSetting settings)
	{
		// With no groups the method returns and the current selection stays as it was; otherwise
		// it reads the first value of the first group.
		if (!settings.Groups.Any()) return;
		ItemValue grp = settings.Groups[0].Values[0];
		ItemValue chosen = grp.ChosenValue;
		// A null choice clears the selection, which makes HasUsableInterface return false.
		if (chosen == null)
		{
			_comm.SelectedInterface = null;
			return;
		}
		// A chosen interface without sub-items leaves the previous selection unchanged.
		if (chosen.Items == null) return;
		// The string starts with the chosen interface key and adds ",value" for each sub-item;
		// with key K and chosen port P under Comm, the result is "K,P". A SinglePick with nothing
		// chosen adds nothing.
		StringBuilder selectedValue = new StringBuilder(chosen.Value);
		int count = 0;
		ItemValue[] itm = chosen.Items;
		while (count < itm.Length)
		{
			ItemValue subItem = itm[count];
			if (subItem.ItemType == SettingsType.SinglePick)
			{
				if(subItem.ChosenValue != null)
				selectedValue.Append(@"," + subItem.ChosenValue.Value);
			}
			else
			{
				selectedValue.Append(@"," + subItem.Value);
			}
			count++;
		}
		_comm.SelectedInterface = selectedValue.ToString();
	}

	/// <summary>
	/// Creates a device node with node info for each device and adds it
	/// to a new child node of the parent.
	/// </summary>
	/// <param name="devices">
	/// Devicenodes received from driver module.
	/// </param>
	/// <param name="node">
	/// The parent node
	/// </param>
	private void PopulateNodes(Dictionary<byte, bool> devices, NetworkNode node)
	{
		// Existing children and groups are cleared first, so a repeated scan does not duplicate
		// nodes.
		node.ClearNodes();
		node.ClearGroups();

		// All devices go under this single child node, not directly under the parent.
		NetworkNode childNode = new NetworkNode(ProtocolType.Dali);
		childNode.Name = ResourceLoader.GetString(8252);
		childNode.Address = new DaliAddress((byte)ConstantLookup.GetIntEntry(16));
		node.AddNode(childNode);
		// Each dictionary key becomes a device address and its bool becomes IsCommissioned; the
		// name stays "Unknown" until more details are read.
		foreach (KeyValuePair<byte, bool> device in devices)
		{
			DeviceNode newDevice = new DeviceNode(ProtocolType.Dali);
			newDevice.Address = new DaliAddress(device.Key);
			newDevice.NodeInfo = new DaliNodeInfo();
			newDevice.Name = @"Unknown";
			newDevice.IsCommissioned = device.Value;

			childNode.AddNode(newDevice);
		}
	}

	/// <summary>
	/// Read all device information on all children nodes from the device that supports DaliDevice,
	/// to start we only work on the top level and below, extra info about the device that needs to be
	/// loaded at another time.
	/// </summary>
	/// <param name="node">
	/// Parent node, probably as network node, call create network first.
	/// </param>
	private void ProcessNodeTree(NetworkNode node)
	{
		// Cancellation is checked before the loop, before each child and after the loop, and each
		// check raises the scan-aborted event once; an early return skips the final check.
		if (_cancellationToken.IsCancellationRequested)
		{
			RaiseScanAborted();
			return;
		}

		using (IEnumerator<NetworkNode> enumerator = node.Nodes.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				NetworkNode currentNode = enumerator.Current;

				if (_cancellationToken.IsCancellationRequested)
				{
					RaiseScanAborted();
					return;
				}

				// Only direct DeviceNode children are read; other nodes are skipped and not
				// searched recursively.
				if (!(currentNode is DeviceNode)) continue;
				DeviceNode deviceNode = (DeviceNode)currentNode;
				// A new reader is created for each device, sharing the single memory-bank database
				// handler instance, and it queries the device through _comm.
				new DaliDeviceReader(
						MemoryBanksDatabaseHandler.Instance)
					.GetAdditionalInformation(deviceNode, _comm);
			}
		}

		if (_cancellationToken.IsCancellationRequested)
		{
			RaiseScanAborted();
		}
	}

	private void RaiseInitStatus(bool result)
	{
		// Reports the initialization result with the second StatusEventArgs flag always false;
		// RaiseResetStatus does the same for finalization.
		EventHandler<StatusEventArgs> handler = CommInitializationDone;
		handler?.Invoke(this, new StatusEventArgs(result, false));
	}

	private void RaiseResetStatus(bool result)
	{
		EventHandler<StatusEventArgs> handler = CommFinalizationDone;
		handler?.Invoke(this, new StatusEventArgs(result, false));
	}

	/// <summary>
	/// Check if current device is listed in the LCP device list.
	/// </summary>
	private bool IsLcpDevice(DeviceNode device)
	{
		// Matching is by device name, so a device still named "Unknown" matches only if that exact
		// name is in the list.
		return _lcpDevices.Contains(device.Name);
	}

	private bool HasUsableInterface()
	{
		string selectedInterface = _comm.SelectedInterface;
		// A usable interface needs both a selection string and a live connection.
		if (selectedInterface == null || !_comm.IsConnected)
			return false;
		// The selection string only has to contain either resource text, anywhere in it.
		if (_comm.SelectedInterface.Contains(Resources.DaliCommPort))
			return true;
		return _comm.SelectedInterface.Contains(Resources.ComPortName);
	}

	/// <summary>
	/// Triggered when the AllAddressesReset event occurs.
	/// </summary>
	public event EventHandler<ResultEventArgs> AllAddressesReset
	{
		// Lock-free add: a combined delegate is built from a snapshot, and CompareExchange stores
		// it only if the field still equals that snapshot; otherwise the loop retries with the
		// value it got back.
		add
		{
			EventHandler<ResultEventArgs> handler = allAddressesResetHandler;
			EventHandler<ResultEventArgs> comparand;
			do
			{
				comparand = handler;
				EventHandler<ResultEventArgs> desired = (EventHandler<ResultEventArgs>)Delegate.Combine(comparand, value);
				handler = Interlocked.CompareExchange(ref allAddressesResetHandler, desired, comparand);
			} while ((object)handler != comparand);
		}
		// Remove uses the same retry loop with Delegate.Remove, so concurrent add and remove calls
		// never overwrite each other.
		remove
		{
			EventHandler<ResultEventArgs> handler = allAddressesResetHandler;
			EventHandler<ResultEventArgs> comparand;
			do
			{
				comparand = handler;
				EventHandler<ResultEventArgs> desired = (EventHandler<ResultEventArgs>)Delegate.Remove(comparand, value);
				handler = Interlocked.CompareExchange(ref allAddressesResetHandler, desired, comparand);
			} while ((object)handler != comparand);
		}
	}

	/// <summary>
	/// Triggered when the AddressReset event occurs.
	/// </summary>
	public event EventHandler<ResultEventArgs> AddressReset
	{
		// Same compare-and-swap retry loop as AllAddressesReset, applied to addressResetHandler.
		add
		{
			EventHandler<ResultEventArgs> handler = addressResetHandler;
			EventHandler<ResultEventArgs> comparand;
			do
			{
				comparand = handler;
				EventHandler<ResultEventArgs> desired = (EventHandler<ResultEventArgs>)Delegate.Combine(comparand, value);
				handler = Interlocked.CompareExchange(ref addressResetHandler, desired, comparand);
			} while ((object)handler != comparand);
		}
		remove
		{
			EventHandler<ResultEventArgs> handler = addressResetHandler;
			EventHandler<ResultEventArgs> comparand;
			do
			{
				comparand = handler;
				EventHandler<ResultEventArgs> desired = (EventHandler<ResultEventArgs>)Delegate.Remove(comparand, value);
				handler = Interlocked.CompareExchange(ref addressResetHandler, desired, comparand);
			} while ((object)handler != comparand);
		}
	}
}
