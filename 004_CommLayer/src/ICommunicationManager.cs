using System;
using System.Collections.Generic;
using CommLayerInterface;

namespace CommLayer
{
    /// <summary>
    /// The communication layer api: one communication layer per protocol, messages sent to a node
    /// and their replies routed back to the caller by transaction id.
    /// </summary>
    public interface ICommunicationManager
    {
        event EventHandler CommunicationTypeChanged;

        DataCollector Collector { get; }

        CommType CurrentCommType { get; }

        ICommunicationLayer GetCurrentCommunicationLayer { get; }

        List<CommType> GetConnectedInterfaces();

        ICommunicationLayer SwitchToProtocol(CommType protocolType);

        ICommHandler GetCommunicationHandler(CommType type);

        ICommHandler GetCommunicationHandler(NetworkLayout.ProtocolType type);

        Tuple<CommType, string, string> GetConnectionSettings(Tuple<CommType, string, string> settingsFileInfo);

        void InitProtocol(CommType protocolType, ICommHandler handler, byte? customRootAddress = null);

        void StopServices();

        NetworkLayout.NetworkLayout GetNetworkLayout(CommType type);

        bool IsRunningESPProtocol();

        void DataContainerRead(NetworkLayout.NetworkNode node, UInt16 dc, byte addr, byte numberOffBytes, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler = null);

        void DataContainerRead(NetworkLayout.NetworkNode node, UInt16 dc, byte addr, byte numberOffBytes, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler);

        void DataContainerWrite(NetworkLayout.NetworkNode node, UInt16 dc, byte addr, byte[] data, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler);

        void DataContainerWrite(NetworkLayout.NetworkNode node, UInt16 dc, byte addr, byte[] data, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler);

        void CmdRead(NetworkLayout.NetworkNode node, int[] cmdId, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler);

        void CmdRead(NetworkLayout.NetworkNode node, int[] cmdId, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler);

        void CmdWrite(NetworkLayout.NetworkNode node, int[] cmdId, byte[] data, DataCollector.DataChangedHandler dataChangedHandler = null, TransactionIdCallback transactionIdHandler = null);

        void CmdWrite(NetworkLayout.NetworkNode node, int[] cmdId, byte[] data, DateTime sendTime, DataCollector.DataChangedHandler dataChangedHandler, TransactionIdCallback transactionIdHandler);

        Commands GetCommands(CommType type);

        void AbortCommunication(bool abort);
    }
}
