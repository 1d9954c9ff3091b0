/*
 * Assigns DALI short addresses to nodes and exposes the events for address setting, discovery
 * scans and complete reset. The public SetAddress checks the node and the requested address, sends
 * the command through _comm, updates the node's stored address on success and raises AddressSet
 * with the outcome on every path. Each event's accessors add and remove handlers on a private
 * delegate field, and the On... helpers raise those fields.
 */
using System;
using DaliCommunicationModule;
using CommLayerInterface;
using NetworkLayout;
using Utility.EventArgs;
using DraviRix.DaliwayCore.Utilities;

namespace DaliCommunicationModule;

internal sealed partial class DaliCommLayer : ICommissioning, ICommunicationInterface, ICommHandler, IDisposable, ISniffer,
    ICommInitialization, IAddressing, IDaliDiscover, IDaliSettings, IGrouping, INodeProperties, IRevealing
{
    #region SetAddress

    public event EventHandler<ResultEventArgs> AddressSet
    {
        add { addressSet += value; }
        remove { addressSet -= value; }
    }

    /// <summary>
    /// Each exit raises AddressSet exactly once. It reports false when IsRevealable rejects the
    /// node, when either address is not a DaliAddress, or when the new address is above 63, the
    /// highest of the 64 DALI short addresses. For example, a request for address 64 fails without
    /// any bus traffic.
    /// </summary>
    public void SetAddress(NetworkNode nodeToSet, NetworkAddress addressToSet)
    {
        if (!IsRevealable(nodeToSet))
        {
            OnAddressSet(false);
            return;
        }

        var setShortAddressCurrent = nodeToSet.Address as DaliAddress;
        var setShortAddressNew = addressToSet as DaliAddress;
        if (setShortAddressNew == null || setShortAddressCurrent == null)
        {
            OnAddressSet(false);
            return;
        }

        //If the new address is not according to DaliSpec
        if (setShortAddressNew.Address > 63)
        {
            OnAddressSet(false);
            return;
        }

        var result = SetAddress(setShortAddressCurrent.Address, setShortAddressNew.Address);
        if (result)
        {
            // The node's address object is changed in place only after the bus confirms, so a
            // failed command leaves the node with its old address.
            setShortAddressCurrent.Address = setShortAddressNew.Address;
        }
        OnAddressSet(result);
    }

    /// <summary>
    /// Passes Constants.MASK as the new address through the same command path and returns its
    /// success flag unchanged.
    /// </summary>
    private bool DeleteShortAddress(byte addressToSendTo)
    {
        return SetAddress(addressToSendTo, (byte)Constants.MASK);
    }

    private bool SetAddress(byte addressToSendTo, byte newShortAddress)
    {
        // The address is shifted left by BIT_SHIFT and ADDRESS_BIT is added to build the byte sent
        // as the command's data.
        byte shortAddress = (byte)((newShortAddress << Constants.BIT_SHIFT) + Constants.ADDRESS_BIT);

        CommunicationData com = _comm.CommandSend(addressToSendTo, Constants.SET_SHORT_ADDRESS, shortAddress);
        // A missing reply does not end the attempt: a second command is sent, but only the reply to
        // the set-short-address command decides the return value.
        if (com.Result != CommunicationResult.Success)
        {
            //Communicate again and ignore the reply
            _comm.CommandSend(addressToSendTo, Constants.APPLICATION_CONTROLLER_ENABLE, Constants.DALI_DEVICE_TYPE);
        }
        return com.Result == CommunicationResult.Success;
    }

    #endregion

    private void OnAddressSet(bool result)
    {
        // With no subscribers the null-conditional call does nothing and throws nothing, and the
        // same holds for the two reset helpers below.
        addressSet?.Invoke(this, new ResultEventArgs(result));
    }

    private void OnAddressReset(bool result)
    {
        addressResetHandler?.Invoke(this, new ResultEventArgs(result));
    }

    private void OnAllAddressesReset(bool result)
    {
        allAddressesResetHandler?.Invoke(this, new ResultEventArgs(result));
    }

    #region DaliDiscovery

    #region DiscoverRun

    /// <summary>
    /// Subscriptions are stored in a private delegate field. The field is not raised anywhere in
    /// this code.
    /// </summary>
    public event EventHandler<DiscoverStatusEventArgs> DiscoverStatusEvent
    {
        add { discoverStatus += value; }
        remove { discoverStatus -= value; }
    }

    #endregion


    #region ScanByShortAddress

    public event EventHandler<ScanByShortAddressEventArgs> ScanByShortAddressDone
    {
        add { scanByShortAddressHandler += value; }
        remove { scanByShortAddressHandler -= value; }
    }

    #endregion

    #region ScanByRandomAddressAndCommission

    public event EventHandler<ScanByRandomAddressAndCommissionEventArgs> ScanByRandomAddressAndCommissionDone
    {
        add { scanByRandomAddressHandler += value; }
        remove { scanByRandomAddressHandler -= value; }
    }


    #endregion

    #region ScanSingleDeviceAndCommission

    public event EventHandler<ScanSingleDeviceAndCommissionEventArgs> ScanSingleDeviceAndCommissionDone
    {
        add { scanSingleDeviceHandler += value; }
        remove { scanSingleDeviceHandler -= value; }
    }


    #endregion

    #endregion

    #region INodeProperties

    public event EventHandler<BooleanResultEventArgs> CompleteResetDone
    {
        add { completeResetDoneHandler += value; }
        remove { completeResetDoneHandler -= value; }
    }

    #endregion
}
