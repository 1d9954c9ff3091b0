/*
 * Declares the contract for talking to a DALI bus through a chosen interface. Events report log
 * lines, sniffed traffic and discovered devices, and the flags report connection and activity
 * state. The methods list interfaces, start and stop sniffing, send or query commands by short
 * address, and find devices and groups.
 */
using System.Collections.Generic;
using CommLayerInterface;
using IOLab.Dali;
using DaliCommunicationModule;

internal interface IDaliCommunicator
{
    event System.EventHandler<LoggingEventArgs> Logged;

    event System.EventHandler<SniffingEventArgs> Sniffed;

    event System.EventHandler<DiscoverEventArgs> Discovered;

    bool IsConnected { get; }

    string SelectedInterface { get; set; }

    bool IsBusy { get; }

    bool IsRunning { get; }

    bool IsEnabled { get; }

    void Refresh();

    Dictionary<string, string> GetInterfaceInfo(string selectedInterface);

    Dictionary<string, string> GetInterfaces();

    void StartSniffing();

    void StopSniffing();

    /// <summary>
    /// The data byte is passed by ref so the reply can come back beside the result code, whereas
    /// SendCommand takes it by value.
    /// </summary>
    DaliResults QueryCommand(byte shortAddress, IDaliObject cmd, ref byte data);

    DaliResults SendCommand(byte shortAddress, IDaliObject cmd, byte data);

    bool CheckStatus();

    void ClearLog();

    void SetAnalogOutput(bool on);

    void SetSniffing(bool on);

    string GetVersion();

    string GetDeviceName(int? id = null);

    string GetSerial();

    byte? GetShortAddress();

    List<byte> FindDevices(bool keepShortAddress, bool automatic);

    List<byte> GetGroups();

    bool TestConnection();

    Commands GetCommands();
}
