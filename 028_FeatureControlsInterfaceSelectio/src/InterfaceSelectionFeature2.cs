/*
 * Reads and writes a node's control-interface selection through two memory banks. Reading queues
 * an action that clears a private list and reads two capability entries. Each entry's reply
 * handler turns set bits into interfaces in that list, and the interface reply collapses the list
 * into one selected value stored as a table row. Writing first validates the request, then queues
 * one command per affected feature or interface. Each command sends an enable flag and an id to
 * the command-entry bank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using FeatureControlsInterfaceSelection;
using NetworkLayout;
using Utility;

class InterfaceSelectionFeature2 : InterfaceSelectionFeatureBase
{
    private const UInt16 CONTROLS_CAPABILITIES_MB = 0x6401;
    private const byte  ENABLED_CONTROL_FEATURES = 0x05;
    private const byte ENABLED_INTERFACES_1 = 0x07;
    private const UInt16 CONTROLS_CMD_ENTRY_MB = 0x6402;
    private const byte SET_CONTROL_FEATURE_CMD = 0x01;
    private const byte SET_INTERFACE_CMD = 0x02;
    private const byte DYNADIMMER_FEATURE_ID = 0x03;

    private readonly Interfaces[] _interfaces;

    /// <summary>
    /// Filled by the capability reply handlers during a read and reset at the start of each read;
    /// it is null until the first read runs.
    /// </summary>
    private List<Interfaces> _selectedInterfaces = null;

    internal InterfaceSelectionFeature2(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    public override List<UInt16> UsedMemoryBanks()
    {
        return new List<UInt16>();
    }

    internal void RequestCapabilities(NetworkNode node)
    {
        // Clears earlier rows so the read leaves at most the one row added by the interface reply.
        FeatureData[FeatureSet.ControlsInterfaceSelection.SelectedInterface].Clear();
        QueueAction(() => UpdateDataTablesFeatures(node), FeatureSet.ControlsInterfaceSelection.SelectedInterface, ReadWriteStatus.ReadingValues, node);
    }

    internal void QueueInterfaceSelection(Interfaces selectedInterface, List<Interfaces> availableInterfaces, NetworkNode node) 
    {
        // Rejects an empty list or a selection the list does not contain, so Dynamic is accepted
        // only when it is listed.
        if (availableInterfaces.Count == 0)
        {
            throw new ArgumentException(Strings.LocalizedTextSix);
        }
        if (!availableInterfaces.Contains(selectedInterface))
        {
            throw new ArgumentException(Strings.LocalizedTextFive);
        }

        FeatureData[FeatureSet.ControlsInterfaceSelection.SelectedInterface].Clear();
        QueueAction(() => QueueSetInterfaceActions(selectedInterface, availableInterfaces, node), FeatureSet.ControlsInterfaceSelection.SelectedInterface, ReadWriteStatus.WritingValues, node);
    }

    protected virtual void UpdateDataTablesFeatures(NetworkNode node)
    {
        _selectedInterfaces = new List<Interfaces>();

        // The capabilities reply can add Internal before the interface reply, whose handler
        // reduces everything gathered in the list to one selection.
        base.ReadMemoryBank(CONTROLS_CAPABILITIES_MB, ENABLED_CONTROL_FEATURES, SET_CONTROL_FEATURE_CMD, MessageAnalizeControlsCapabilities, node);

        base.ReadMemoryBank(CONTROLS_CAPABILITIES_MB, ENABLED_INTERFACES_1, SET_CONTROL_FEATURE_CMD, MessageAnalizeConrolsInterfaces, node);
    }

    protected virtual void QueueSetInterfaceActions(Interfaces selectedInterface, List<Interfaces> availableInterfaces, NetworkNode node)
    {
        List<Action> featuresActions = new List<Action>();
        featuresActions.AddRange(CreateWriteFeaturesActions(selectedInterface, availableInterfaces, node));

        QueueActionsToExistingSubQueue(featuresActions, FeatureSet.ControlsInterfaceSelection.SelectedInterface, ReadWriteStatus.WritingValues, node);
    }

    private void MessageAnalizeControlsCapabilities(CommunicationMessage message)
    {
        // Replies for other addresses are ignored.
        if (!(message.Addr == ENABLED_CONTROL_FEATURES))
        {
            return;
        }

        var controlFeaturesEnabled = new BitArray(message.Data);

        // BitArray numbers bits from the least significant bit of the first byte, so this tests
        // bit 3; for example, a first byte of 0x08 adds Internal.
        if (controlFeaturesEnabled[DYNADIMMER_FEATURE_ID])
        {
            _selectedInterfaces.Add(Interfaces.Internal);
        }
    }

    private void MessageAnalizeConrolsInterfaces(CommunicationMessage message)
    {
        if (!(message.Addr == ENABLED_INTERFACES_1))
        {
            return;
        }

        // Only the first data byte is used, so bit i (least significant first) marks
        // _interfaces[i] as enabled.
        var interfaceEnabled = new BitArray(new[] { message.Data[0] });

        byte interfaceIndex = 0;

        while (interfaceIndex < _interfaces.Length)
        {
            if (interfaceEnabled[interfaceIndex])
            {
                _selectedInterfaces.Add(_interfaces[interfaceIndex]);
            }

            interfaceIndex += 1;
        }

        var selectedInterface = GetSelectedInterface(_selectedInterfaces);

        AddSelectedInterfaceRow(selectedInterface);
    }

    private IEnumerable<Action> CreateWriteFeaturesActions(Interfaces selectedInterface, List<Interfaces> availableInterfaces, NetworkNode node)
    {
        var actions = new List<Action>();

        // Enable the dynadimmer feature only when the internal interface or dynamic selection is chosen
        if (availableInterfaces.Contains(Interfaces.Internal))
        {
            var dynadimmerEnabled = selectedInterface == Interfaces.Internal ||
                                  selectedInterface == Interfaces.Dynamic;

            
            actions.Add(() => WriteControlsFeatures(DYNADIMMER_FEATURE_ID, dynadimmerEnabled, node));
        }

		byte interfaceAvailableIndex = 0;

		while(interfaceAvailableIndex < _interfaces.Length)
		{
			// Copied per iteration because the lambda would otherwise capture the shared counter
			// and see its final value when it runs later.
			var interfaceAvailableId = interfaceAvailableIndex;

			if (availableInterfaces.Contains(_interfaces[interfaceAvailableId]))
			{
				// With Dynamic, every available interface is enabled; otherwise only the matching
				// one is, and the rest are written as disabled.
				var interfaceEnabled = _interfaces[interfaceAvailableId] == selectedInterface || selectedInterface == Interfaces.Dynamic;

				actions.Add
				(
					() => WriteControlsInterfaces
						(
							interfaceAvailableId,
							interfaceEnabled,
							node
						)
				);
			}

			interfaceAvailableIndex += 1;
		}
		
        return actions;
    }

    private void WriteControlsFeatures(byte featureId, Boolean enabled, NetworkNode node)
    {
        // The payload is the enable flag followed by the id; enabling the dynadimmer feature sends
        // {0x01, 0x03}.
        byte[] values = { 0x00, featureId };
        values[0] = (byte)(enabled ? 0x01 : 0x00);

        WriteCommandEntry(CONTROLS_CMD_ENTRY_MB, SET_CONTROL_FEATURE_CMD, values, node, true);
    }

	private void WriteControlsInterfaces(byte interfaceId, Boolean enabled, NetworkNode node )
	{
		byte[] values = { 0x00, interfaceId };
		values[0] = (byte)(enabled ? 0x01 : 0x00);

		WriteCommandEntry(CONTROLS_CMD_ENTRY_MB, SET_INTERFACE_CMD, values, node, true);
	}

    /// <summary>
    /// For example, [Internal, X] gives Dynamic, [X] gives X, and an empty list gives None.
    /// </summary>
    private Interfaces GetSelectedInterface(List<Interfaces> enabledInterfaces)
    {
        // Check if more than one interface is enabled 
        if (enabledInterfaces.Count > 1)
        {
            return Interfaces.Dynamic;
        }

        // Check if one of interfaces is enabled
        return enabledInterfaces.Count != 0 ? enabledInterfaces[0] : Interfaces.None;
    }
}
