namespace CommLayerInterface
{
    using System;
    using String = System.String;
    using System.Collections.Generic;
    using Utility;
    using Utility.EventArgs;
    using System.Linq;
    using System.Data;
    using NetworkLayout;

    public partial class Commands
    {
        public DataTable CommandsTable { get; set; }

        public LightControl LightControl { get; set; }

        public ControlDevice ControlDevice { get; set; }
    }

    public class CommunicationMessage : IComparable
    {
        public MessageType Type { get; set; }
        public NetworkNode Node { get; set; }
        public int[] Cmd { get; set; }
        public UInt16 DC { get; set; }
        public byte Addr { get; set; }
        public byte NrOfBytes { get; set; }
        public string DataType { get; set; }
        public byte[] Data { get; set; }
        public DateTime TimeStamp { get; set; }
        public DateTime ScheduleTime { get; set; }
        public Result Result { get; set; }
        public string ErrorMessage { get; set; }
        public int LoggingHistoryOffset { get; set; }
        public byte LoggingNrOfEntries { get; set; }
        public int TransactionId { get; set; }

        public override bool Equals(object obj)
        {
            // A null argument or one that is not a CommunicationMessage is unequal; a null Node on
            // either side throws NullReferenceException at the address check.
            CommunicationMessage comparer = obj as CommunicationMessage;
            if (comparer == null)
            {
                return false;
            }

            // Two messages match only when they go to the same node address and agree on Type,
            // Cmd, DC and Addr; Data, timestamps, Result and TransactionId play no part in the
            // match.
            if (this.Node.Address != comparer.Node.Address)
            {
                return false;
            }

            if (this.Type != comparer.Type)
            {
                return false;
            }

            // Cmd is an int array, so this compares references: two messages built with separate
            // arrays holding the same codes count as different, and only messages sharing one
            // array instance can match here.
            if (this.Cmd != comparer.Cmd)
            {
                return false;
            }

            if (this.DC != comparer.DC)
            {
                return false;
            }

            return this.Addr == comparer.Addr;
        }

        public bool IsReadMessage()
        {
            MessageType cmdType = this.Type;

            // A read message is one whose Type has the underlying value 5, 2 or 0; these raw
            // numbers must stay in step with the MessageType enum declaration if its members are
            // reordered or renumbered.
            return (int)cmdType == 5
                || (int)cmdType == 2
                || (int)cmdType == 0;
        }

        public bool IsCommandMessage()
        {
            MessageType cmdType = this.Type;

            // A command message is Type 0 through 4; values 0 and 2 count as both read and
            // command, while 5 is read-only.
            return (int)cmdType == 2
                || (int)cmdType == 0
                || (int)cmdType == 3
                || (int)cmdType == 1
                || (int)cmdType == 4;
        }

        /// <summary>
        /// The hash code is the default reference-based one, so two messages that Equals reports as
        /// matching will usually hash differently and hash-based collections will not treat them as
        /// the same key.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Ordering looks only at ScheduleTime, so a sorted collection runs earlier-scheduled
        /// messages first; messages with the same tick count compare as 0 even when Equals says
        /// they differ.
        /// </summary>
        public int CompareTo(object obj)
        {
            CommunicationMessage comparer = (CommunicationMessage)obj;

            // Comparing raw Ticks ignores DateTimeKind, so a UTC and a local time with the same
            // tick value sort as equal.
            if (this.ScheduleTime.Ticks != comparer.ScheduleTime.Ticks)
            {
                if (this.ScheduleTime.Ticks > comparer.ScheduleTime.Ticks)
                {
                    return 1;
                }

                return -1;
            }

            return 0;
        }

        public CommunicationMessage()
        {
        }
    }

    public class CommunicationSetting
    {
        /// <summary>
        /// Copies values from s into the existing Groups by walking both in order; a group in s
        /// whose name does not match the next expected group is looked up further on in Groups,
        /// and is skipped without advancing j if no later base group has that name.
        /// </summary>
        public bool LoadSettings(CommunicationSetting s)
        {
            // base settings to load are the local/temp ones
            // local settings can be empty (if called from UI) or may contain items to override the base settings
            // those values are then loaded to base settings - if they exist there
            try
            {
                // j is the index into this instance's Groups and only advances to a group that has
                // been matched and loaded.
                int j = 0;
                SettingsGroup[] sourceGroups = s.Groups;

                for (int i = 0; i < sourceGroups.Length; i++)
                {
                    SettingsGroup sourceGroup = sourceGroups[i];
                    // Once every base group has been matched, the Count check stops further
                    // indexing; the remaining groups in s are skipped rather than raising an
                    // out-of-range error.
                    if (Groups.Count() <= j || sourceGroup.Name != Groups[j].Name)
                    {
                        int k = Array.FindIndex(Groups, j, g => g.Name == sourceGroup.Name);
                        if (k < 0)
                        {
                            continue;
                        }

                        j = k;
                    }

                    int n = 0;
                    ItemValue[] items = sourceGroup.Values;
                    // Items are applied by position: the m-th value in s goes to the m-th value of
                    // the base group, and ItemValue.LoadValue then ignores it if the names differ.
                    // A source group with more values than the base group raises
                    // IndexOutOfRangeException, which the catch turns into false.
                    for (int m = 0; m < items.Length; m++)
                    {
                        Groups[j].Values[n].LoadValue(items[m]);
                        n++;
                    }

                    // j only moves on after a group loads, so the base groups have to appear in s
                    // in the same relative order to load at all.
                    j++;
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Starts as an empty array so a fresh instance can be loaded into, or read from, without a
        /// null check; LoadSettings on it loads nothing and returns true.
        /// </summary>
        public SettingsGroup[] Groups { get; set; } = new SettingsGroup[0];
    }

    public class SettingsGroup
    {
        public string Name { get; set; }
        public ItemValue[] Values { get; set; }
    }

    public class ItemValue
    {
        /// <summary>
        /// The constructor sets the same defaults that the DefaultValue attributes declare, so the
        /// object's state matches what those attributes report.
        /// </summary>
        public ItemValue()
        {
            this.MaxValue = UInt16.MaxValue;
            this.MinValue = 0;
            this.IsValid = true;
        }

        public string Name { get; set; }
        public string Value { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public SettingsType ItemType { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public ItemValue ChosenValue { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        public ItemValue[] Items { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.DefaultValue(UInt16.MaxValue)]
        public int MaxValue { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.DefaultValue(0)]
        public int MinValue { get; set; }

        [System.Xml.Serialization.XmlIgnore]
        [System.ComponentModel.DefaultValue(true)]
        public bool IsValid { get; set; }

        /// <summary>
        /// XmlItems is the serialized form of the selection: a non-null ChosenValue is written as a
        /// one-element array, otherwise the whole Items list is written. Items and ChosenValue
        /// themselves are XmlIgnore, so this is the only route into them during deserialization.
        /// </summary>
        public ItemValue[] XmlItems
        {
            get {
                ItemValue[] itemValues;
                if (this.ChosenValue != null)
                {
                    itemValues = new ItemValue[1];
                    itemValues[0] = this.ChosenValue;
                }
                else
                {
                    itemValues = this.Items;
                }

                return itemValues;
            }
            set {
                // Deserializing a one-element array always sets ChosenValue, so a real list that
                // happens to hold one item comes back as a choice and leaves Items unchanged; an
                // empty array goes to Items and a null value throws.
                if (value.Length == 1)
                {
                    this.ChosenValue = value[0];     // implemented for standardization, will be the normal situation for 'controls'
                    return;
                }
                this.Items = value;                    // will happen only for 'cbAddress', holds the list of devices
            }
        }

        /// <summary>
        /// Loads val into this item only when the names match exactly (ordinal string comparison);
        /// otherwise the call does nothing.
        /// </summary>
        public void LoadValue(ItemValue val)
        {
            if (val.Name != this.Name)
            {
                return;
            }

            // Value is copied before the child checks, so it updates even if the child lists below
            // are skipped.
            this.Value = val.Value;

            ItemValue[] xmlItems = val.XmlItems;
            if (xmlItems == null)
            {
                return;
            }

            // A single serialized child is treated as the chosen entry: it is matched against this
            // item's Items by Value, not by Name. With no match ChosenValue keeps its old value,
            // and this throws if Items is null.
            if (val.XmlItems.Length == 1)
            {
                ItemValue[] thisArr = this.Items;
                ItemValue thisItem;
                int j;

                // The loop does not stop at the first match, so when several items share the Value
                // the last one becomes ChosenValue, though every match is loaded.
                for (j = 0; j < thisArr.Length; j++)
                {
                    thisItem = thisArr[j];
                    if (thisItem.Value == val.XmlItems[0].Value)
                    {
                        this.ChosenValue = thisItem;
                        thisItem.LoadValue(val.XmlItems[0]);
                    }
                }

                return;
            }

            // A list of children is loaded only when both lists have the same length, and then
            // strictly by position; a length mismatch leaves every child untouched.
            if (this.Items.Length != val.XmlItems.Length)
            {
                return;
            }

            ItemValue[] items = this.Items;
            for (int i = 0; i < items.Length; i++)
            {
                items[i].LoadValue(val.XmlItems[i]);
            }
        }

        public override string ToString()
        {
            return this.Name;
        }
    }

    public class ControlDevice
    {
        public int Rest { get; set; }

        public int Inhibit { get; set; }

        public int ReLight { get; set; }

        public int StartFunctionTest { get; set; }

        public int StartDurationTest { get; set; }

        public int StopTest { get; set; }
    }

    /// <summary>
    /// This constructor passes the table to a Commands constructor that takes a DataTable. The
    /// parameterless one sets the table directly to an empty DataTable, so CommandsTable is never
    /// null on that path.
    /// </summary>
    public class DaliCommands : Commands
    {
        public DaliCommands(DataTable commands) : base(commands)
        {
            this.LightControl = new LightControl();
        }

        public DaliCommands()
        {
            CommandsTable = new DataTable();
            LightControl = new LightControl();
        }

        public int GetDtr { get; set; }
        public int GetDtr1 { get; set; }
        public int GetDtr2 { get; set; }
        public int SetDtr { get; set; }
        public int SetDtr1 { get; set; }
        public int SetDtr2 { get; set; }
        public int DtrToMaxLevel { get; set; }
        public int DtrToMinLevel { get; set; }
        public int DtrToPowerOnLevel { get; set; }
        public int DtrToFadeTime { get; set; }
        public int DtrToFadeRate { get; set; }
        public int DtrToSystemFailLevel { get; set; }
        public int ActualLevelToDtr { get; set; }
        public int Reset { get; set; }
        public int StepUp { get; set; }
        public int StepDown { get; set; }
        public int ProlongTime { get; set; }
        public int FunctionTestInterval { get; set; }
        public int DurationTestInterval { get; set; }
        public int TestDelayTimeHigh { get; set; }
        public int TestDelayTimeLow { get; set; }
        public int TestExecTimeout { get; set; }
    }

    /// <summary>
    /// Represents the result of a firmware update.
    /// </summary>
    public class FeatureResult : IEquatable<FeatureResult>
    {
        /// <summary>
        /// Creates a new instance of this class with the specified <paramref name="featureSettings"/> and
        /// <paramref name="featureScript"/> values.
        /// </summary>
        /// <param name="featureSettings">A structure representing the features supported in the update.</param>
        /// <param name="featureScript">A string representing the operations to performed for each feature.</param>
        public FeatureResult(IFeatureSettings featureSettings, string featureScript)
        {
            FeatureSettings = featureSettings;
            FeatureScript = featureScript;
        }

        /// <summary>
        /// A structure representing the features supported in the update.
        /// </summary>
        public IFeatureSettings FeatureSettings { get; private set; }

        /// <summary>
        /// A string representing the operations to performed for each feature.
        /// </summary>
        public string FeatureScript { get; private set; }

        /// <summary>
        /// Determines if the specified <see cref="FeatureResult"/> is equal to this instance.
        /// </summary>
        /// <param name="other">The <see cref="FeatureResult"/> to compare.</param>
        /// <returns>Whether or not the specified <see cref="FeatureResult"/> is equal to this instance.</returns>
        public bool Equals(FeatureResult other)
        {
            if (other == null)
            {
                return false;
            }

            // Throws NullReferenceException when this instance's FeatureSettings or FeatureScript
            // is null. The script comparison is ordinal, so it is case- and culture-sensitive.
            if (this.FeatureSettings.Equals(other.FeatureSettings))
            {
                return this.FeatureScript.Equals(other.FeatureScript, StringComparison.Ordinal);
            }

            return false;
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        /// <returns>A 32-bit signed integer that is the hash code for this instance.</returns>
        public override int GetHashCode()
        {
            // A constant hash keeps GetHashCode consistent with Equals whatever FeatureSettings
            // and FeatureScript contain, but every instance lands in the same hash bucket, so hash
            // lookups slow to a linear scan.
            return 1;
        }
    }

    #region [Event Args]

    /// <summary>
    /// Event for Communication Connection.
    /// </summary>
    public class ConnectionStatus
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionStatus"/> class.
        /// </summary>
        /// <param name="status">Live/Disable status.</param>
        /// <param name="connectedInterface">Interface.</param>
        /// <param name="connectedPort">Port</param>
        public ConnectionStatus(InterfaceConnectionStatus status, string connectedInterface, string connectedPort)
        {
            this.InterfaceConnectionStatus = status;
            this.ConnectedPort = connectedPort;
            this.ConnectedInterface = connectedInterface;
        }

        /// <summary>
        /// Gets status of connected Communication.
        /// </summary>
        public InterfaceConnectionStatus InterfaceConnectionStatus { get; }

        /// <summary>
        /// Gets connected Interface detail.
        /// </summary>
        public string ConnectedInterface { get; }

        /// <summary>
        /// Gets PORT detail.
        /// </summary>
        public string ConnectedPort { get; }
    }

    /// <summary>
    /// Event args forCommunication Message. 
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionEventArgs"/> class.
        /// </summary>
        /// <param name="connectionStatus">Connection Status event.</param>
        public ConnectionEventArgs(InterfaceConnectionStatus connectionStatus)
        {
            this.ConnectionStatus = connectionStatus;
        }

        /// <summary>
        /// Gets connection Status.
        /// </summary>
        public InterfaceConnectionStatus ConnectionStatus { get; }
    }

    /// <summary>
    /// Event args for log details.
    /// </summary>
    public class LogEventArgs : EventArgs
    {
        #region [Properties]

        /// <summary>
        /// Gets or sets message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets TimeStamp.
        /// </summary>
        public System.DateTime TimeStamp { get; set; }
        #endregion
    }

    /// <summary>
    /// Event args for Virtual Device Properties. 
    /// </summary>
    public class VirtualDeviceProperties
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VirtualDeviceProperties"/> class.
        /// </summary>
        /// <param name="readDc">[True/False].</param>
        /// <param name="writeDc">[True/False].</param>
        /// <param name="readDiag">[True/False].</param>
        /// <param name="readFeatures">[True/False].</param>
        /// <param name="readEne">[True/False].</param>
        /// <param name="readInst">[True/False].</param>
        public VirtualDeviceProperties(bool readDc, bool writeDc, bool readDiag, bool readFeatures, bool readEne, bool readInst)
        {
            this.CanReadFeatures = readFeatures;
            this.CanReadDataContainers = readDc;
            this.CanWriteDataContainers = writeDc;
            this.CanReadDiagnostics = readDiag;
            this.CanReadEnergyMeter = readEne;
            this.CanReadInstaller = readInst;
        }

        /// <summary>
        /// Gets a value indicating whether - CanReadDataContainers.
        /// </summary>
        public bool CanReadDataContainers { get; }

        /// <summary>
        /// Gets a value indicating whether - CanWriteDataContainers.
        /// </summary>
        public bool CanWriteDataContainers { get; }

        /// <summary>
        /// Gets a value indicating whether - CanReadDiagnostics.
        /// </summary>
        public bool CanReadDiagnostics { get; }

        /// <summary>
        /// Gets a value indicating whether - CanReadEnergyMeter.
        /// </summary>
        public bool CanReadEnergyMeter { get; }

        /// <summary>
        /// Gets a value indicating whether - CanReadFeatures.
        /// </summary>
        public bool CanReadFeatures { get; }

        /// <summary>
        /// Gets a value indicating whether - CanReadInstaller.
        /// </summary>
        public bool CanReadInstaller { get; }
    }

    /// <summary>
    /// Event for commissioning result.
    /// </summary>
    public class CommissioningResultEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CommissioningResultEventArgs"/> class.
        /// </summary>
        /// <param name="commissionedDevices">Commissioned devices.</param>
        /// <param name="resultStatus">Result Status.</param>
        public CommissioningResultEventArgs(List<byte> commissionedDevices, CommissioningStatus resultStatus)
        {
            this.CommissionedDevices = commissionedDevices;
            this.ResultStatus = resultStatus;
        }

        /// <summary>
        /// Gets Commissioned Devices.
        /// </summary>
        public List<byte> CommissionedDevices { get; }

        /// <summary>
        /// Gets Commissioning result status.
        /// </summary>
        public CommissioningStatus ResultStatus { get; }
    }

    /// <summary>
    /// Event args for Communication. 
    /// </summary>
    public class BooleanResultEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BooleanResultEventArgs"/> class.
        /// </summary>
        /// <param name="success">The success.</param>
        public BooleanResultEventArgs(bool success)
        {
            this.Success = success;
        }

        /// <summary>
        /// Gets a value indicating whether this <see cref="BooleanResultEventArgs"/> is success.
        /// </summary>
        /// <value><c>true</c> if success; otherwise, <c>false</c>.</value>
        public bool Success { get; }
    }

    /// <summary>
    /// Event args for scan by ShortAddress.
    /// </summary>
    public class ScanByShortAddressEventArgs : BooleanResultEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScanByShortAddressEventArgs"/> class.
        /// </summary>
        /// <param name="discoveredDevices">The discovered devices.</param>
        /// <param name="success">The success.</param>
        public ScanByShortAddressEventArgs(DiscoveredDevices discoveredDevices, bool success)
            : base(success)
        {
            this.DiscoveredDevices = discoveredDevices;
        }

        /// <summary>
        /// Gets the discovered devices.
        /// </summary>
        /// <value>
        /// The discovered devices.
        /// </value>
        public DiscoveredDevices DiscoveredDevices { get; }
    }

    /// <summary>
    /// Event args for scan by Random Address.
    /// </summary>
    public class ScanByRandomAddressEventArgs : BooleanResultEventArgs
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanByRandomAddressEventArgs"/> class.
        /// </summary>
        /// <param name="numberOfDevices">The discovered devices.</param>
        /// <param name="success">The success.</param>
        public ScanByRandomAddressEventArgs(NumberOfDevices numberOfDevices, bool success)
            : base(success)
        {
            this.NumberOfDevices = numberOfDevices;
        }

        /// <summary>
        /// Gets the discovered devices.
        /// </summary>
        /// <value>
        /// The discovered devices.
        /// </value>
        public NumberOfDevices NumberOfDevices { get; }
    }

    /// <summary>
    /// Event args for ScanByRandomAddressAndCommission.
    /// </summary>
    public class ScanByRandomAddressAndCommissionEventArgs : BooleanResultEventArgs
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanByRandomAddressAndCommissionEventArgs"/> class.
        /// </summary>
        /// <param name="shortAddresses">The short addresses.</param>
        /// <param name="success">The success.</param>
        public ScanByRandomAddressAndCommissionEventArgs(Dictionary<byte, bool> shortAddresses, bool success)
            : base(success)
        {
            this.ShortAddresses = shortAddresses;
        }

        /// <summary>
        /// Gets the short addresses.
        /// </summary>
        /// <value>
        /// The short addresses.
        /// </value>
        public Dictionary<byte, bool> ShortAddresses { get; }
    }

    /// <summary>
    /// Event args for ScanSingleDeviceAndCommission.
    /// </summary>
    public class ScanSingleDeviceAndCommissionEventArgs : BooleanResultEventArgs
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ScanSingleDeviceAndCommissionEventArgs"/> class.
        /// </summary>
        /// <param name="shortAddress">ShortAddress.</param>
        /// <param name="success">The success.</param>
        public ScanSingleDeviceAndCommissionEventArgs(byte? shortAddress, bool success)
            : base(success)
        {
            this.ShortAddress = shortAddress;
        }

        /// <summary>
        /// Gets the short addresses.
        /// </summary>
        /// <value>
        /// The short addresses.
        /// </value>
        public byte? ShortAddress { get; }
    }

    /// <summary>
    /// Event args for the list of discovered devices.
    /// </summary>
    public class DiscoveredDevices
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoveredDevices" /> class.
        /// </summary>
        /// <param name="devicesByShortAddress">The devices by short address.</param>
        /// <param name="uncommissionedDevices">The uncommissioned devices.</param>
        public DiscoveredDevices(Dictionary<byte, NumberOfDevices> devicesByShortAddress, NumberOfDevices uncommissionedDevices)
        {
            this.DevicesByShortAddress = devicesByShortAddress;
            this.UncommissionedDevices = uncommissionedDevices;
        }

        /// <summary>
        /// Gets a DiscoveredDevices instance that represents none.
        /// </summary>
        public static DiscoveredDevices None => new DiscoveredDevices(new Dictionary<byte, NumberOfDevices>(), NumberOfDevices.None);

        /// <summary>
        /// Gets a dictionary that maps each commissioned device's ShortAddress to the number of devices discovered.
        /// </summary>
        /// <value>
        /// The devices by short address.
        /// </value>
        public Dictionary<byte, NumberOfDevices> DevicesByShortAddress { get; }

        /// <summary>
        /// Gets the number of uncommissioned devices present.
        /// </summary>
        /// <value>
        /// The uncommissioned devices.
        /// </value>
        public NumberOfDevices UncommissionedDevices { get; }
    }

    /// <summary>
    /// Event args that represent the result of a long running network operation.
    /// </summary>
    public class NetworkStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NetworkStatusEventArgs" /> class.
        /// </summary>
        /// <param name="result">The operation result.</param>
        public NetworkStatusEventArgs(Result result)
        {
            this.Result = result;
        }

        /// <summary>
        /// Gets the operation result.
        /// </summary>
        public Result Result { get; }
    }

    /// <summary>
    /// Event args representing an operation status.
    /// </summary>
    public class StatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusEventArgs"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        /// 
        /// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
        public StatusEventArgs(bool result, bool cancelled = false)
        {
            this.Result = result;
            this.Cancelled = cancelled;
        }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public bool Result { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the operation cancelled.
        /// </summary>
        /// <value>
        /// <c>True</c> if the operation was cancelled; otherwise, <c>false</c>.
        /// </value>
        public bool Cancelled { get; set; }
    }

    /// <summary>
    /// Event args representing an operation result and corresponding output message.
    /// </summary>
    public class StringEventArgs : StatusEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StringEventArgs"/> class.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="result">The result.</param>
        public StringEventArgs(string value, bool result)
            : base(result)
        {
            this.Value = value;
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        public string Value { get; set; }
    }

    /// <summary>
    /// Event args for DeviceInfo.
    /// </summary>
    public class DeviceInfoEventArgs : StatusEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceInfoEventArgs"/> class.
        /// </summary>
        /// <param name="type">The device information type.</param>
        /// <param name="result">The result.</param>
        /// <param name="modelIdentifier">The Model of the device transmitted</param>
        public DeviceInfoEventArgs(DeviceInfo type, bool result, string modelIdentifier) : base(result)
        {
            this.Type = type;
            this.ModelIdentifier = modelIdentifier;
        }

        /// <summary>
        /// Gets device information type.
        /// </summary>
        public DeviceInfo Type { get; set; }

        /// <summary>
        /// Gets or sets the model identifier.
        /// </summary>
        /// <value>
        /// The model identifier.
        /// </value>
        public string ModelIdentifier { get; set; }
    }

    /// <summary>
    /// Event args for initialize and finalize memory mode.
    /// </summary>
    public class InitializeFinalizeStatusEventArgs : OwpInitializeEventArgs
    {
        private StatusResultValue _statusResult;

        /// <summary>
        /// Initializes a new instance of the <see cref="InitializeFinalizeStatusEventArgs"/> class.
        /// </summary>
        /// <param name="result">The result.</param>
        /// <param name="memorybankIds">The memory bank ids accessible with initialised memory mode.</param>
        /// <param name="cancelled">if set to <c>true</c> [cancelled].</param>
        public InitializeFinalizeStatusEventArgs(StatusResultValue result, List<ushort> memorybankIds, bool cancelled = false)
            : base(result.Equals(StatusResultValue.Success), null, cancelled)
        {
            this.StatusResult = result;
            this.MemoryBankIds = memorybankIds;
        }

        /// <summary>
        /// Gets or sets the select status of the device.
        /// </summary>
        public StatusResultValue StatusResult
        {
            get => this._statusResult;
            // Setting StatusResult always overwrites Result, so Result is true exactly when the
            // status is Success; assigning Result directly afterwards breaks that link until
            // StatusResult is set again.
            set
            {
                this._statusResult = value;
                this.Result = value.Equals(StatusResultValue.Success);
            }
        }

        /// <summary>
        /// Gets or sets the memory bank ids.
        /// </summary>
        public List<ushort> MemoryBankIds { get; set; }
    }

    /// <summary>
    /// Event args for discover status.
    /// </summary>
    public class DiscoverStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoverStatusEventArgs"/> class.
        /// </summary>
        /// <param name="statusMessage">The status message.</param>
        /// <param name="numberOfDevicesFound">The number of devices found.</param>
        public DiscoverStatusEventArgs(String statusMessage, Int32 numberOfDevicesFound)
        {
            this.StatusMessage = statusMessage;
            this.NumberOfDevicesFound = numberOfDevicesFound;
        }

        /// <summary>
        /// Gets the status message.
        /// </summary>
        public String StatusMessage { get; }

        /// <summary>
        /// Gets the number of devices found.
        /// </summary>
        public Int32 NumberOfDevicesFound { get; }
    }

    /// <summary>
    /// Event args for discover result.
    /// </summary>
    public class DiscoverResultEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DiscoverResultEventArgs"/> class.
        /// </summary>
        /// <param name="status">The discover status.</param>
        public DiscoverResultEventArgs(Status status)
        {
            this.Status = status;
        }

        /// <summary>
        /// Gets the discover status.
        /// </summary>
        public Status Status { get; }
    }

    /// <summary>
    /// Event args for identify status.
    /// </summary>
    public class IdentifyStatusEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifyStatusEventArgs"/> class.
        /// </summary>
        /// <param name="statusMessage">The status message.</param>
        /// <param name="numberOfDevicesFound">The number of devices found.</param>
        public IdentifyStatusEventArgs(String statusMessage, Int32 numberOfDevicesFound)
        {
            this.StatusMessage = statusMessage;
            this.NumberOfDevicesFound = numberOfDevicesFound;
        }

        /// <summary>
        /// Gets the status message.
        /// </summary>
        public String StatusMessage { get; }

        /// <summary>
        /// Gets the number of devices found.
        /// </summary>
        public Int32 NumberOfDevicesFound { get; }
    }

    /// <summary>
    /// Event args for identify result.
    /// </summary>
    public class IdentifyResultEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IdentifyResultEventArgs"/> class.
        /// </summary>
        /// <param name="status">The identify status.</param>
        public IdentifyResultEventArgs(Status status)
        {
            this.Status = status;
        }

        /// <summary>
        /// Gets the identify status.
        /// </summary>
        public Status Status { get; }
    }

    /// <summary>
    /// ePolluxFirmwareUpdater progress indicator.
    /// </summary>
    public class FirmwareUpdateProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FirmwareUpdateProgressEventArgs"/> class.
        /// </summary>
        /// <param name="progress">The progress.</param>
        public FirmwareUpdateProgressEventArgs(Int32 progress)
        {
            this.Progress = progress;
        }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        public Int32 Progress { get; }
    }

    /// <summary>
    /// EventArgs used to indicate the result of the Add To Network process.
    /// </summary>
    public class AddedToNetworkEventArgs : ResultEventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddedToNetworkEventArgs"/> class.
        /// </summary>
        /// <param name="result">A value indicating whether or not the message was acknowledged.</param>
        /// <param name="step">The current step of the addition process.</param>
        public AddedToNetworkEventArgs(Boolean result, AddedToNetworkStep step) 
            : base(result)
        {
            this.CurrentStep = step;
        }

        /// <summary>
        /// Gets the current step of the AddToNetwork procedure.
        /// </summary>
        public AddedToNetworkStep CurrentStep { get; }
    }

    /// <summary>
    /// Event args for sniffing data.
    /// </summary>
    public class SniffingDataEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the time stamp.
        /// </summary>
        /// <value>
        /// The time stamp.
        /// </value>
        public string TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>
        /// The data.
        /// </value>
        public string Data { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        /// <value>
        /// The error code.
        /// </value>
        public int ErrorCode { get; set; }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>
        /// The error message.
        /// </value>
        public string ErrorMessage { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is answer.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is answer; otherwise, <c>false</c>.
        /// </value>
        public string IsAnswer { get; set; }

        /// <summary>
        /// Gets or sets the frame time stamp.
        /// </summary>
        /// <value>
        /// The frame time stamp.
        /// </value>
        public string FrameTimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the command id.
        /// </summary>
        /// <value>
        /// The command id.
        /// </value>
        public string CommandId { get; set; }

        /// <summary>
        /// Gets or sets the name of the command.
        /// </summary>
        /// <value>
        /// The name of the command.
        /// </value>
        public string CommandName { get; set; }

        /// <summary>
        /// Gets or sets the type of the command.
        /// </summary>
        /// <value>
        /// The type of the command.
        /// </value>
        public string CommandType { get; set; }

        /// <summary>
        /// Gets or sets the command address.
        /// </summary>
        /// <value>
        /// The command address.
        /// </value>
        public string CommandAddress { get; set; }
    }

    #endregion

    public class LightControl
    {
        public int Up { get; set; }

        public int Down { get; set; }

        public int Max { get; set; }

        public int Min { get; set; }

        public int On { get; set; }

        public int Off { get; set; }

        public int DirectArcPower { get; set; }

        public int QueryActualLevel { get; set; }
    }
}
