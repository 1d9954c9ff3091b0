/*
 * Reads and writes which control interfaces a network node has enabled, each interface mapped to
 * one memory bank and one byte address holding a 0/1 enable flag. A read request resets the
 * collected list and queues ReadInterfaceValues, which issues one single-byte read per available
 * interface. Replies arrive in OnInterfaceMessageReceived, which collects the enabled interfaces
 * and reports them as rows once the reply for the last bank read is seen. A write request checks
 * the selection and queues WriteInterfaceValues, which writes 1 or 0 to every available interface
 * through an unlock, write, lock sequence. _enabledInterfaces and _lastReadBank are shared between
 * the read call and its reply handler.
 */
using CommLayerInterface;
using FeatureControlsInterfaceSelection;
using NetworkLayout;
using System;
using System.Collections.Generic;
using System.Linq;
using Utility;

internal class ControlsInterfaceSelectionLogic : InterfaceSelectionFeature
{
    /// <summary>
    /// Each interface has a memory-bank constant and an enable-flag byte address within that bank;
    /// reads and writes use the same pair, and the reply handler matches on both.
    /// </summary>
    private const ushort ZTV_MB = 0x6409;
    private const byte ZTV_ENABLED_ADDR = 6;

    private const ushort LINESWITCH_MB = 0x6405;
    private const byte LINESWITCH_ENABLED_ADDR = 13;

    private const ushort AMPDIM_MB = 0x6408;
    private const byte AMPDIM_ENABLED_ADDR = 12;

    private const ushort LUMISTEP_MB = 0x2200;
    private const byte LUMISTEP_ENABLED_ADDR = 4;

    private const ushort DYNADIM_MB = 0x6403;
    private const byte DYNADIM_ENABLED_ADDR = 4;

    private const ushort CODEDMAINS_MB = 0x2400;
    private const byte CODEDMAINS_ENABLED_ADDR = 4;

    /// <summary>
    /// Enabled interfaces gathered from read replies; RequestAvailableInterfaces creates it before
    /// the read is queued, so the reply handler has a list to add to.
    /// </summary>
    private List<Interfaces> _enabledInterfaces;

    /// <summary>
    /// Bank of the last read issued; a reply carrying this bank triggers reporting of the collected
    /// list. Zero when no interfaces are available.
    /// </summary>
    private ushort _lastReadBank;

    internal ControlsInterfaceSelectionLogic(CommLayer.ICommunicationManager commManager)
        : base(commManager)
    {
    }

    /// <summary>
    /// Returns banks in a fixed order (0-10V, LineSwitch, Phase, CP, DynaDim, CodedMains) whatever
    /// the order of the input, matching the order in which ReadInterfaceValues issues reads; e.g.
    /// {CodedMains, Phase} gives [0x6408, 0x2400]. Interfaces without a bank, such as Undefined,
    /// add nothing.
    /// </summary>
    internal List<ushort> BuildAddressList(ICollection<Interfaces> availableInterfaces)
    {
        var readMemoryBanks = new List<ushort>();

        if (availableInterfaces.Contains(Interfaces._0_10V))
        {
            readMemoryBanks.Add(ZTV_MB);
        }

        if (availableInterfaces.Contains(Interfaces.LineSwitch))
        {
            readMemoryBanks.Add(LINESWITCH_MB);
        }

        if (availableInterfaces.Contains(Interfaces.Phase))
        {
            readMemoryBanks.Add(AMPDIM_MB);
        }

        if (availableInterfaces.Contains(Interfaces.CP))
        {
            readMemoryBanks.Add(LUMISTEP_MB);
        }

        if (availableInterfaces.Contains(Interfaces.DynaDim))
        {
            readMemoryBanks.Add(DYNADIM_MB);
        }

        if (availableInterfaces.Contains(Interfaces.CodedMains))
        {
            readMemoryBanks.Add(CODEDMAINS_MB);
        }

        return readMemoryBanks;
    }

    internal void RequestAvailableInterfaces(List<Interfaces> availableInterfaces, NetworkNode node)
    {
        // Earlier rows are cleared and a new collection list is started before the read is queued,
        // so results of a previous request are not mixed into this one.
        var values = FeatureData[FeatureSet.ControlsInterfaceSelection.SelectedInterface];

        values.Clear();

        _enabledInterfaces = new List<Interfaces>();

        QueueAction(() => ReadInterfaceValues(availableInterfaces, node), FeatureSet.ControlsInterfaceSelection.SelectedInterface, ReadWriteStatus.GetFeatureData, node);
    }

    internal void ApplySelectedInterface(
        Interfaces selectedInterface,
        List<Interfaces> availableInterfaces,
        List<Interfaces> overrideInterfaces,
        NetworkNode node)
    {
        // Both checks run before anything is queued, so invalid input throws ArgumentException to
        // the caller and leaves no write pending.
        if (availableInterfaces.Count == 0)
        {
            throw new ArgumentException(Strings.LocalizedTextSix);
        }

        if (!availableInterfaces.Contains(selectedInterface))
        {
            throw new ArgumentException(Strings.LocalizedTextFive);
        }

        FeatureData[FeatureSet.ControlsInterfaceSelection.SelectedInterface].Clear();

        QueueAction(() => WriteInterfaceValues(selectedInterface, availableInterfaces, overrideInterfaces, node), FeatureSet.ControlsInterfaceSelection.SelectedInterface, ReadWriteStatus.SetFeatureData, node);
    }

    protected virtual void ReadInterfaceValues(List<Interfaces> availableInterfaces, NetworkNode node)
    {
        var ff = FeatureData[FeatureSet.ControlsInterfaceSelection.SelectedInterface];

        ff.Clear();

        // Taken from BuildAddressList so it equals the bank of the final ReadMemoryBank call
        // below; with an empty list LastOrDefault gives 0.
        _lastReadBank = BuildAddressList(availableInterfaces).LastOrDefault();

        if (availableInterfaces.Contains(Interfaces._0_10V))
        {
            // Each read asks for one byte at the enable address and routes the reply to
            // OnInterfaceMessageReceived.
            ReadMemoryBank(ZTV_MB, ZTV_ENABLED_ADDR, 1, OnInterfaceMessageReceived, node);
        }

        if (availableInterfaces.Contains(Interfaces.LineSwitch))
        {
            ReadMemoryBank(LINESWITCH_MB, LINESWITCH_ENABLED_ADDR, 1, OnInterfaceMessageReceived, node);
        }

        if (availableInterfaces.Contains(Interfaces.Phase) )
        {
            ReadMemoryBank(AMPDIM_MB, AMPDIM_ENABLED_ADDR, 1, OnInterfaceMessageReceived, node);
        }

        if (availableInterfaces.Contains(Interfaces.CP))
        {
            ReadMemoryBank(LUMISTEP_MB, LUMISTEP_ENABLED_ADDR, 1, OnInterfaceMessageReceived, node);
        }

        if (availableInterfaces.Contains(Interfaces.DynaDim) )
        {
            ReadMemoryBank(DYNADIM_MB, DYNADIM_ENABLED_ADDR, 1, OnInterfaceMessageReceived, node);
        }

        if (availableInterfaces.Contains(Interfaces.CodedMains))
        {
            ReadMemoryBank(CODEDMAINS_MB, CODEDMAINS_ENABLED_ADDR, 1, OnInterfaceMessageReceived, node);
        }

        // With nothing to read, no reply arrives to trigger NotifyEnabledInterfaces, so the
        // Undefined row is added here directly.
        if (!availableInterfaces.Any())
        {
            AddSelectedInterfaceRow(Interfaces.Undefined);
        }
    }

    protected virtual void WriteInterfaceValues(
        Interfaces selectedInterface,
        ICollection<Interfaces> availableInterfaces,
        ICollection<Interfaces> overrideInterfaces,
        NetworkNode node)
    {
        FeatureData[FeatureSet.ControlsInterfaceSelection.Values].Clear();

        // Every available interface gets a write, not just the selected one, so interfaces left
        // enabled earlier are set to 0. Example: available {0-10V, DynaDim, CodedMains}, selected
        // DynaDim, overrides {CodedMains} writes 0, 1, 1.
        foreach (var iface in availableInterfaces)
        {
            byte setValue;
            if (overrideInterfaces.Contains(iface) ||
                selectedInterface == iface)
            {
                setValue = 1;
            }
            else
            {
                setValue = 0;
            }

            SetInterface(iface, setValue, node);
        }
    }

    /// <summary>
    /// The interface is identified by the reply's bank (DC) and address; only a first data byte of
    /// exactly 0x01 counts as enabled, and any other value leaves it out. Replies matching no known
    /// pair return early and never trigger notification.
    /// </summary>
    protected override void OnInterfaceMessageReceived(CommunicationMessage message)
    {
        if (message.DC == (int)ZTV_MB &&
            message.Addr == ZTV_ENABLED_ADDR)
        {
            if (message.Data[0] == 0x01)
            {
                _enabledInterfaces.Add(Interfaces._0_10V);
            }
        }
        else if (message.DC == (int)LINESWITCH_MB && message.Addr == LINESWITCH_ENABLED_ADDR)
        {
            if (message.Data[0] == 0x01)
            {
                _enabledInterfaces.Add(Interfaces.LineSwitch);
            }
        }
        else if (message.DC == (int)AMPDIM_MB && message.Addr == AMPDIM_ENABLED_ADDR)
        {
            if (message.Data[0] == 0x01)
            {
                _enabledInterfaces.Add(Interfaces.Phase);
            }
        }
        else if (message.DC == (int)LUMISTEP_MB && message.Addr == LUMISTEP_ENABLED_ADDR)
        {
            if (message.Data[0] == 0x01)
            {
                _enabledInterfaces.Add(Interfaces.CP);
            }
        }
        else if (message.DC == (int)DYNADIM_MB && message.Addr == DYNADIM_ENABLED_ADDR)
        {
            if (message.Data[0] == 0x01)
            {
                _enabledInterfaces.Add(Interfaces.DynaDim);
            }
        }

        else if (message.DC == (int)CODEDMAINS_MB && message.Addr == CODEDMAINS_ENABLED_ADDR)
        {
            if (message.Data[0] == 0x01)
            {
                _enabledInterfaces.Add(Interfaces.CodedMains);
            }
        }
        else
        {
            return;
        }

        // Rows are reported when the reply for the last bank read arrives.
        if (message.DC == (int)_lastReadBank)
        {
            NotifyEnabledInterfaces();
        }
    }

    /// <summary>
    /// Emits one row per enabled interface in the order the replies arrived, or a single Undefined
    /// row when no reply carried 0x01.
    /// </summary>
    protected void NotifyEnabledInterfaces()
    {
        foreach (var iface in _enabledInterfaces)
        {
            AddSelectedInterfaceRow(iface);
        }

        if (_enabledInterfaces.Count == 0)
        {
            AddSelectedInterfaceRow(Interfaces.Undefined);
        }
    }

    /// <summary>
    /// The bank is unlocked before the write and locked again afterwards; every flag write goes
    /// through these three calls in this order.
    /// </summary>
    private void SetInterface(ushort memorybank, byte addr, byte[] data, NetworkNode node)
    {
        UnlockMemoryBank(memorybank, node);
        WriteMemoryBank(memorybank, addr, data, node);
        LockMemoryBank(memorybank, node);
    }

    /// <summary>
    /// Maps an interface to its bank and address and writes a one-byte flag; interfaces with no
    /// mapping fall to default and are not written.
    /// </summary>
    private void SetInterface(Interfaces iface, byte enabled, NetworkNode node)
    {
        switch (iface)
        {
            case Interfaces._0_10V:
                SetInterface(ZTV_MB, ZTV_ENABLED_ADDR, new byte[] { enabled }, node);
                break;

            case Interfaces.LineSwitch:
                SetInterface(LINESWITCH_MB, LINESWITCH_ENABLED_ADDR, new byte[] { enabled }, node);
                break;

            case Interfaces.Phase:
                SetInterface(AMPDIM_MB, AMPDIM_ENABLED_ADDR, new byte[] { enabled }, node);
                break;

            case Interfaces.CP:
                SetInterface(LUMISTEP_MB, LUMISTEP_ENABLED_ADDR, new byte[] { enabled }, node);
                break;

            case Interfaces.DynaDim:
                SetInterface(DYNADIM_MB, DYNADIM_ENABLED_ADDR, new byte[] { enabled }, node);
                break;

            case Interfaces.CodedMains:
                SetInterface(CODEDMAINS_MB, CODEDMAINS_ENABLED_ADDR, new byte[] { enabled }, node);
                break;

            default:
                break;
        }
    }
}
