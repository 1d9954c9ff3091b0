/*
 * Sets out what a caller can do with a DALI bus interface. It can choose an interface and port,
 * connect, send numbered commands with a data byte, read and write memory banks by short address,
 * and find and commission devices. It can also manage groups, sniff bus traffic and switch bus
 * power. Single-device operations return CommunicationData. Scans and commissioning return the
 * short addresses found: a list for many devices, or a nullable byte where one device is expected.
 * Logging, sniffed data, discovery and commissioning each have their own event.
 */
using System;
using System.Collections.Generic;
using CommLayerInterface;

namespace DaliCommunicationModule
{
    public interface IDaliCommunicationModule
    {
        event EventHandler<LoggingEventArgs> OnLoggingEvent;
        event EventHandler<SniffingEventArgs> OnSniffingDataEvent;
        event EventHandler<DiscoverEventArgs> OnDiscoverEvent;
        event EventHandler<DiscoverEventArgs> OnCommissioningEvent;

        Dictionary<string, string> GetAvailableInterfaces();
        string SelectedInterface { get; set; }

        Dictionary<string, string> GetAvailablePorts(string daliInterface);

        bool IsConnected { get; }

        void Connect();
        void Disconnect();

        /// <summary>
        /// cmdId is an int rather than a byte, so command codes above 0xFF can be passed as well.
        /// </summary>
        CommunicationData CommandSend(byte shortAddress, int cmdId, byte data);

        CommunicationData Read(byte shortAddress, ushort memoryBank, byte address, byte nrOfBytes);
        CommunicationData Write(byte shortAddress, ushort memoryBank, byte address, Byte[] data);
        NumberOfDevices ScanByRandomAddress(byte customAddress);
        DiscoveredDevices ScanByShortAddress();
        byte? ScanSingleDeviceByShortAddress();
        byte? CommissionSingleDevice();
        List<byte> CommissionAllDevices();

        List<byte> CommissionUncommissionedDevices();

        List<byte> CommissionUncommissionedDevicesAndDevicesOnShortAddress(List<byte> shortAddresses);
        bool CompleteReset();
        Commands GetCommands();
        bool StartSniffing();
        void StopSniffing();
        void SwitchPowerSupply(bool on);

        string GetApplication();
        string GetApplicationUniqueId(int? id = null);
        string GetVersion();
        byte? GetHardwareVersion();
        void Blink(byte shortAddress);
        void SetGlitchFilter(bool enabled);
        void ResetDtr();
        bool PowerSwitchable { get; }
        void ShowSettingsWindow();

        CommunicationData AddToGroup(byte shortAddress, int groupNumber);
        CommunicationData RemoveFromGroup(byte shortAddress, int groupNumber);

        bool SniffingAvailable { get; }

        bool IsUsbInterfaceDetected();
    }
}
