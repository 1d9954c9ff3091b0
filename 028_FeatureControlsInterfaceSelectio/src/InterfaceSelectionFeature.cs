/*
 * Reads and sets which control interface a network node uses, through one-byte memory bank reads
 * and two-byte command entries. A refresh clears the selected-interface data and queues
 * Read__ReadFeature. Its three reads, at offsets 0x05, 0x07 and 0x09, all answer into
 * OnInterfaceMessageReceived, which fills _selectedInterfaces and reduces it to one row only on
 * the 0x09 reply. A selection checks its input, clears the same data and queues
 * WriteInterfaceSelection, which writes one feature control and then one control per matching
 * visible interface. VisibleInterfaces links both paths: an entry's position is the bit index read
 * and the id written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommLayerInterface;
using FeatureControlsInterfaceSelection;
using NetworkLayout;
using Utility;

internal class InterfaceSelectionFeature : InterfaceSelectionFeatureBase
{
    #region Constants

    private const UInt16 CONTROLS_CAPABILITIES_MB = 0x6401;

    private const byte ENABLED_CONTROL_FEATURES = 0x05;

    /// <summary>
    /// These bytes form one 16-bit set: the 0x07 reply gives bits 0 to 7 and the 0x09 reply gives
    /// bits 8 to 15.
    /// </summary>
    private const byte ENABLED_INTERFACES_1 = 0x07;
    private const byte ENABLED_INTERFACES_2 = 0x09;

    private const UInt16 CONTROLS_CMD_ENTRY_MB = 0x6402;

    private const byte SET_CONTROL_FEATURE_CMD = 0x01;

    private const byte SET_INTERFACE_CMD = 0x02;

    /// <summary>
    /// Feature Id for DynaDimmer.
    /// </summary>
    private const byte DYNADIMMER_FEATURE_ID = 0x03;

    #endregion

    #region Fields

    /// <summary>
    /// Holds the 0x07 reply until the 0x09 reply is handled; otherwise the value held from an
    /// earlier reply, or zero at start, is combined instead.
    /// </summary>
    private byte _firstInterfacesSetData;
    /// <summary>
    /// Collects every interface found enabled during one read; Read__ReadFeature replaces it so
    /// earlier refreshes do not add to it.
    /// </summary>
    private List<Interfaces> _selectedInterfaces;

    /// <summary>
    /// Gets or sets the array of visible interfaces
    /// </summary>
    protected Interfaces[] VisibleInterfaces
    {
        get { return _visibleInterfaces; }
        set { _visibleInterfaces = value; }
    }

    /// <summary>
    /// An entry's index is its interface id: bit j maps to entry j when reading, and entry i is
    /// written with id i.
    /// </summary>
    private Interfaces[] _visibleInterfaces;

    #endregion

    internal InterfaceSelectionFeature(CommLayer.ICommunicationManager commManager)
        : base(commManager)
    {
    }

    #region FeatureControllerGen methods implementation

    /// <summary>
    /// Reports no memory banks; the reads and writes here name their banks directly.
    /// </summary>
    public override List<UInt16> UsedMemoryBanks()
    {
        return new List<UInt16>();
    }

    internal void RequestInterfaceRefresh(NetworkNode node)
    {
        base.FeatureData[Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface].Clear();

        QueueAction(new Action(() => Read__ReadFeature(node)), Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface, 
            ReadWriteStatus.Reading,
            node);
    }

    internal void SelectInterface(Interfaces selectedInterface, List<Interfaces> availableInterfaces, 
                                                                        NetworkNode node)
    {
        // Both checks run before anything is cleared or queued, so bad input leaves current data
        // as it was.
        if (availableInterfaces.Count == 0) throw new ArgumentException(Strings.LocalizedTextSix);

        if (!availableInterfaces.Contains(selectedInterface)) throw new ArgumentException(Strings.LocalizedTextFive);

        base.FeatureData[Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface].Clear();

        QueueAction(new Action(() => WriteInterfaceSelection(selectedInterface, availableInterfaces, node)),
                                                            Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface, 
                                                            ReadWriteStatus.Writing, 
                                                            node);
    }

    #endregion

    #region Private methods

    protected virtual void Read__ReadFeature(NetworkNode node)
    {
        // The handler expects the replies in this order: the feature byte and the first interface
        // byte must be handled before the 0x09 reply, which produces the result.
        _selectedInterfaces = new List<Interfaces>();

        // Read Controls capabilities
        ReadMemoryBank(CONTROLS_CAPABILITIES_MB, ENABLED_CONTROL_FEATURES, 0x01,
                                                            OnInterfaceMessageReceived, node);
        // Read Enabled interfaces
        ReadMemoryBank(CONTROLS_CAPABILITIES_MB, ENABLED_INTERFACES_1, 0x01,
                                                            OnInterfaceMessageReceived, node);
        ReadMemoryBank(CONTROLS_CAPABILITIES_MB, ENABLED_INTERFACES_2, 0x01,
                                                            OnInterfaceMessageReceived,
                                                            node);
    }

    protected virtual void WriteInterfaceSelection(Interfaces selectedInterface, List<Interfaces> availableInterfaces, 
                                                NetworkNode node)
    {
        var actions = new List<Action>();

        actions.AddRange(BuildInterfaceActions(selectedInterface, availableInterfaces, node));

        QueueActionsToExistingSubQueue(actions, Utility.FeatureSet.ControlsInterfaceSelection.SelectedInterface, 
            ReadWriteStatus.Writing, node);
    }

    protected virtual void WriteFeatureControl(byte featureId, bool enabled, NetworkNode node)
    {
        // Byte 0 is the enable flag and byte 1 the feature id; enabling DynaDimmer sends {0x01,
        // 0x03} as command 0x01 to bank 0x6402.
        byte[] data = new byte[2];
        data[1] = featureId;
        data[0] = (byte)(enabled ? 0x01 : 0x00);

        WriteCommandEntry(CONTROLS_CMD_ENTRY_MB, SET_CONTROL_FEATURE_CMD, data, node, true);
    }

    protected virtual void WriteInterfaceControl(byte interfaceId, bool enabled, NetworkNode node)
    {
        // Same layout as WriteFeatureControl with command 0x02; disabling interface id 4 sends
        // {0x00, 0x04}.
        byte[] data = new byte[2];
        data[1] = interfaceId;
        data[0] = (byte)(enabled ? 0x01 : 0x00);

        WriteCommandEntry(CONTROLS_CMD_ENTRY_MB, SET_INTERFACE_CMD, data, node, true);
    }

    /// <summary>
    /// Creates actions for writing the interfaces
    /// </summary>
    protected virtual IEnumerable<Action> BuildInterfaceActions(Interfaces selectedInterface, List<Interfaces> availableInterfaces, NetworkNode node)
    {
        var actions = new List<Action>();

        // DynaDimmer is written only when DisabledDynaReadyDisplay is offered; it is enabled for
        // that selection or DefaultDynaReadyDimming, and disabled otherwise.
        bool drDisabledInterfacesExist = availableInterfaces.Contains(FeatureControlsInterfaceSelection.Interfaces.DisabledDynaReadyDisplay);

        if (drDisabledInterfacesExist)
        {
            actions.Add(() => WriteFeatureControl(DYNADIMMER_FEATURE_ID, 
                                        selectedInterface == FeatureControlsInterfaceSelection.Interfaces.DefaultDynaReadyDimming || 
                                        selectedInterface == FeatureControlsInterfaceSelection.Interfaces.DisabledDynaReadyDisplay, 
                                        node));
        }

        // Each visible interface that is also available gets a write, enabled if it is the
        // selection or if DefaultDynaReadyDimming is selected. Example: available entries 0 and 2
        // with entry 2 selected write id 0 off and id 2 on.
        for (byte i = 0; i < VisibleInterfaces.Length; i++)
        {
            if (!availableInterfaces.Contains(VisibleInterfaces[i])) continue;

            // A lambda would capture the one shared loop variable and see its final value; this
            // object is created per iteration, so each action keeps its own id.
            var availableInterfaceCommand = new
            {
                interfaceId = i
            };

            // VisibleInterfaces is read when the action runs, not when it is built.
            actions.Add(() => WriteInterfaceControl(availableInterfaceCommand.interfaceId, 
                                                            selectedInterface == VisibleInterfaces[availableInterfaceCommand.interfaceId] || 
                                                            selectedInterface == FeatureControlsInterfaceSelection.Interfaces.DefaultDynaReadyDimming, 
                                                            node));
        }

        return actions;
    }

    protected virtual void OnInterfaceMessageReceived(CommunicationMessage message)
    {
        switch (message.Addr)
        {
            case ENABLED_CONTROL_FEATURES:

                // BitArray numbers bits from the least significant end of each byte, so id 3 is
                // the 0x08 bit of the first byte.
                var enabledFeatures = new BitArray(message.Data);

                if (enabledFeatures[DYNADIMMER_FEATURE_ID])
                {
                    _selectedInterfaces.Add(FeatureControlsInterfaceSelection.Interfaces.DisabledDynaReadyDisplay);
                }

                return;
            case ENABLED_INTERFACES_1:
                _firstInterfacesSetData = message.Data[0];
                return;
            case ENABLED_INTERFACES_2:

                // Example: 0x07 reply 0x04 and 0x09 reply 0x01 set bits 2 and 8, adding
                // VisibleInterfaces[2] and VisibleInterfaces[8].
                var setOfInterfaces = new BitArray(new[] { _firstInterfacesSetData, message.Data[0] });

                for (int j = 0; j < VisibleInterfaces.Length; j++)
                {
                    if (!setOfInterfaces[j]) continue;

                    _selectedInterfaces.Add(VisibleInterfaces[j]);
                }

                break;
            default:
                return;
        }

        // Example: the DynaDimmer bit plus one interface bit give two entries, so the row shows
        // DefaultDynaReadyDimming.
        var selectedInterface = GetSelectedInterface(_selectedInterfaces);

        AddSelectedInterfaceRow(selectedInterface);
    }

    private static Interfaces GetSelectedInterface(List<Interfaces> enabledInterfaces)
    {
        // One entry is returned as is; none gives Undetectable; two or more give
        // DefaultDynaReadyDimming.
        if (enabledInterfaces.Count == 1) return enabledInterfaces[0];

        return enabledInterfaces.Count == 0 ? FeatureControlsInterfaceSelection.Interfaces.Undetectable : FeatureControlsInterfaceSelection.Interfaces.DefaultDynaReadyDimming;
    }

    #endregion
}
