using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CommLayerInterface;
using DaliCommunicationModule;
using IOLab.Dali;
using CancellationToken = Utility.Types.CancellationToken;

/// <summary>
/// Service for interacting with DALI devices.
/// </summary>
internal class DaliDiscoveryController
{
    /// <summary>
    /// Broadcast and "no short address" share the value 255. Which one is meant depends on where it
    /// is used.
    /// </summary>
    private const byte BROADCAST_ADDRESS = 255;
    private const byte NO_SHORT_ADDRESS = 255;

    private readonly List<IDaliCommunicator> _daliIoHandlers;
    private readonly IDaliMemory _memoryBankModule;
    private CancellationToken _cancellationToken;

    #region Events
    /// <summary>
    /// Will notify when a device has been discovered.
    /// </summary>
    public event EventHandler<DiscoverEventArgs> DevicesFound;

    /// <summary>
    /// Will notify when a device has been commissioned.
    /// </summary>
    public event EventHandler<DiscoverEventArgs> CommissioningFinished;
    #endregion

    #region Constructors
    /// <summary>
    /// Constructor for the service.
    /// </summary>
    /// <param name="handlers"></param>
    /// <param name="memoryBankModule"></param>
    /// <param name="cancellationToken"></param>
    internal DaliDiscoveryController(
        List<IDaliCommunicator> handlers, 
        IDaliMemory memoryBankModule,
        CancellationToken cancellationToken)
    {
        _daliIoHandlers = handlers;
        _memoryBankModule = memoryBankModule;
        _cancellationToken = cancellationToken;
    }
    #endregion

    #region Comissioning devices
    /// <summary>
    /// Resets all devices and removes their short addresses.
    /// </summary>
    /// <returns>Returns true if both the reset and the removal of the short
    /// addresses succeeded and otherwise false.</returns>
    public bool IsBusReady()
    {
        // First throws InvalidOperationException when no handler is enabled, so callers need at
        // least one enabled communicator. Only that first enabled handler is ever used.
        if (_daliIoHandlers.First(x => x.IsEnabled).IsConnected == false)
        {
            return false;
        }

        // The short-address removal below runs even if this reset fails, because both results are
        // checked only afterwards.
        var result = this.ResetDevices(DaliDiscoveryController.BROADCAST_ADDRESS);

        var result2 = this.ResetShortAddress(DaliDiscoveryController.BROADCAST_ADDRESS);

        // Both steps must succeed for the bus to count as ready.
        if (result != DaliResults.Success)
        {
            return false;
        }

        return result2 == DaliResults.Success;
    }

    /// <summary>
    /// Randomises the addresses of the devices and checks if none, one or
    /// multiple devices respond.
    /// 
    /// Primarily used when starting the application.
    /// </summary>
    /// <returns></returns>
    public NumberOfDevices GetDeviceCount(byte customAddress = DaliDiscoveryController.BROADCAST_ADDRESS)
    {
        if (_daliIoHandlers.First(x => x.IsEnabled).IsConnected == false)
        {
            return NumberOfDevices.None;
        }

        // Progress always starts at zero before any bus traffic, so listeners can reset their
        // counter.
        this.OnDiscoverEventHandler(0);

        var result = this.RandomizeShortAddress(customAddress);

        switch (result)
        {
            case DaliResults.Collision:
            {
                return NumberOfDevices.Multiple;
            }

            // If the random address query gets no data, the device may have no short address. The
            // dark marker memory read settles whether exactly one such device is there.
            case DaliResults.NoDataAvail:
            {
                if (this.GetDarkMarker() == false)
                {
                    return NumberOfDevices.None;
                }

                this.OnDiscoverEventHandler(1);

                return NumberOfDevices.One;
            }

            case DaliResults.Success:
            {
                // A second randomise has to be answered cleanly as well. Anything but Success on
                // this pass is reported as several devices, not one.
                var result2 = this.RandomizeShortAddress(customAddress);

                if (result2 != DaliResults.Success)
                {
                    return NumberOfDevices.Multiple;
                }

                this.OnDiscoverEventHandler(1);

                return NumberOfDevices.One;
            }

            default:
            {
                return NumberOfDevices.None;
            }
        }
    }

    /// <summary>
    /// Checks if any devices are connected to the DALI system and if they are
    /// commissioned.
    /// </summary>
    /// <returns>Returns a list of devices with the short address and number of</returns>
    public DiscoveredDevices DiscoverDevices()
    {
        return this.DiscoverDevices(false);
    }
    #endregion

    #region Addresses
    /// <summary>
    /// Checks if any devices are connected to the DALI system and if they are
    /// commissioned.
    /// </summary>
    /// <returns>Returns the first short address with a single device
    /// or null.</returns>
    public byte? FindSingleDeviceAddress()
    {
        var discoveredDevices = this.DiscoverDevices(true);

        foreach (var device in discoveredDevices.DevicesByShortAddress)
        {
            if (device.Value == NumberOfDevices.One)
            {
                return device.Key;
            }
        }

        return null;
    }

    /// <summary>
    /// Checks if any devices are connected to the DALI system and if they are
    /// commissioned.
    /// </summary>
    /// <returns>Returns the first short address or null.</returns>
    public byte? TryGetShortAddress()
    {
        var addresses = this.DiscoverDevices(true, false);

        if (addresses.Any() == false)
        {
            return null;
        }

        return addresses[0];
    }

    /// <summary>
    /// Checks if any devices are connected to the DALI system and if they are
    /// commissioned.
    /// </summary>
    /// <returns>Returns a list of short addresses or an empty list.</returns>
    public List<byte> ListShortAddresses()
    {
        return this.DiscoverDevices(false, false);
    }

    /// <summary>
    /// Checks if any devices are connected to the DALI system and if they are
    /// commissioned.
    /// </summary>
    /// <returns>Returns a list of short addresses or an empty list.</returns>
    public List<byte> ListUnusedShortAddresses()
    {
        return this.DiscoverDevices(false, true);
    }

    /// <summary>
    /// Goes through a list of short addresses and removes them from the devices.
    /// </summary>
    /// <param name="shortAddresses">The addresses to reset.</param>
    /// <returns>Returns the list of short addresses found afterwards or
    /// an empty list.</returns>
    public List<byte> ResetShortAddresses(List<byte> shortAddresses)
    {
        foreach (var address in shortAddresses)
        {
            this.ResetShortAddress(address);
        }

        // Returns the free addresses after the resets, not the addresses that were passed in.
        // Failures of single resets are not reported.
        return this.ListUnusedShortAddresses();
    }
    #endregion

    #region Discover and commission devices
    /// <summary>
    /// Checks if any devices are connected to the DALI system and if they are
    /// commissioned and in turn stores the value in a dictionary with this
    /// the DiscoveredDevices class.
    /// </summary>
    /// <returns>Returns the number of responding devices.</returns>
    private DiscoveredDevices DiscoverDevices(bool stopAfterOneDevice)
    {
        var daliIoHandler = _daliIoHandlers.First(x => x.IsEnabled);

        if (daliIoHandler.IsConnected == false)
        {
            return DiscoveredDevices.None;
        }

        this.OnDiscoverEventHandler(0);

        var deviceCount = 0;

        var discoveredDevices = new Dictionary<byte, NumberOfDevices>();

        foreach (var address in this.GenerateAddressList())
        {
            // When cancelled, the scan stops early with the addresses found so far. Unless
            // stopping after one device, the missing-address query still runs.
            if (_cancellationToken.IsCancellationRequested)
            {
                break;
            }

            byte shortAddress = 0;

            var result =
                daliIoHandler.QueryCommand(address, new Dali_QUERY_CONTROL_GEAR(), ref shortAddress);

            if (result == DaliResults.Success ||
                result == DaliResults.Collision)
            {
                // This counts responding addresses, not devices. A collision adds one even though
                // several devices answered.
                deviceCount += 1;

                this.OnDiscoverEventHandler(deviceCount);
            }

            // A collision already shows more than one device at this address, so the random
            // address check is skipped.
            if (result == DaliResults.Collision)
            {
                discoveredDevices[address] = NumberOfDevices.Multiple;

                continue;
            }

            if (result != DaliResults.Success)
            {
                continue;
            }

            var isOpen = this.HasCommissionedDevice(address);

            if (isOpen == DaliResults.Success)
            {
                discoveredDevices[address] = NumberOfDevices.One;

                if (stopAfterOneDevice == false)
                {
                    continue;
                }

                // Returns at the first address with exactly one device. The second argument is
                // None because the missing-address query is skipped on this path.
                var result2 = new DiscoveredDevices(discoveredDevices, NumberOfDevices.None);

                return result2;

            }

            // The address answered, but its random address could not be read cleanly, so it is
            // marked as holding several devices.
            discoveredDevices[address] = NumberOfDevices.Multiple;
        }

        if (stopAfterOneDevice)
        {
            // Reached only when stopping after one device and no such address was found, so the
            // result is empty.
            return new DiscoveredDevices(new Dictionary<byte, NumberOfDevices>(), NumberOfDevices.None);
        }

        byte missingShortAddress = 0;

        var result3 = daliIoHandler.QueryCommand(
            DaliDiscoveryController.BROADCAST_ADDRESS,
            new Dali_QUERY_MISSING_SHORT_ADDRESS(),
            ref missingShortAddress);

        // Collision means several devices lack a short address, Success means one, and any other
        // result means none.
        var value =
            result3 == DaliResults.Collision
                ? NumberOfDevices.Multiple
                : result3 == DaliResults.Success
                    ? NumberOfDevices.One
                    : NumberOfDevices.None;

        if (discoveredDevices.Any() == false &&
            value == NumberOfDevices.None &&
            this.GetDarkMarker())
        {
            // Key 255 (NO_SHORT_ADDRESS) stands for one device with no short address. It is added
            // only when the scan found nothing, the missing-address query got no answer, and the
            // memory bank read succeeded.
            discoveredDevices.Add(DaliDiscoveryController.NO_SHORT_ADDRESS, NumberOfDevices.One);
        }

        return new DiscoveredDevices(discoveredDevices, value);
    }

    /// <summary>
    /// Checks if any devices are connected to the DALI system and if they are
    /// commissioned and in turn stores the value in a list.
    /// </summary>
    /// <returns>Returns a list of addresses that responded.</returns>
    private List<byte> DiscoverDevices(bool stopAfterCommissioningOneDevice, bool keepExistingShortAddresses = false)
    {
        var daliIoHandler = _daliIoHandlers.First(x => x.IsEnabled);

        if (daliIoHandler.IsConnected == false)
        {
            return new List<byte>();
        }

        // The forwarding handler is attached only for the duration of this call and detached on
        // every return path. Leaving it attached would make CommissioningFinished fire once more
        // for each later call.
        daliIoHandler.Discovered += this.DiscoverEventHandler;

        List<byte> randomAddressesToCommission;

        if (stopAfterCommissioningOneDevice)
        {
            // Before commissioning a single device, every short address on the bus is cleared. If
            // that broadcast fails, an empty list is returned.
            var result = this.ResetShortAddress(DaliDiscoveryController.BROADCAST_ADDRESS);

            if (result != DaliResults.Success)
            {
                daliIoHandler.Discovered -= this.DiscoverEventHandler;

                return new List<byte>();
            }

            randomAddressesToCommission = daliIoHandler.GetGroups();
        }
        else
        {
            // keepExistingShortAddresses decides whether the scan lists addresses in use (false)
            // or free addresses (true), as ListShortAddresses and ListUnusedShortAddresses show.
            randomAddressesToCommission = daliIoHandler.FindDevices(keepExistingShortAddresses, true);
        }

        daliIoHandler.Discovered -= this.DiscoverEventHandler;

        return randomAddressesToCommission;
    }
    #endregion
    #region Set and reset
    /// <summary>
    /// Used for broadcast or a specific device with its short address.
    /// Lets the devices pick a new random address and queries it afterwards.
    /// </summary>
    private DaliResults RandomizeShortAddress(byte customAddress)
    {
        var result = _daliIoHandlers.First(x => x.IsEnabled)
            .SendCommand(customAddress, new Dali_RANDOMISE(), 0);

        // The delay runs even when the randomise command failed, so every call costs at least
        // ResetDelayTime.
        Thread.Sleep((int) DeviceCommunicationInstruction.ResetDelayTime);

        // Any send failure becomes NoAnswer, which GetDeviceCount maps to None.
        if (result != DaliResults.Success)
        {
            return DaliResults.NoAnswer;
        }

        var randomAddress = this.HasCommissionedDevice(customAddress);

        return randomAddress;

    }

    /// <summary>
    /// Queries the random address of a device.
    /// </summary>
    /// <param name="daliAddress">The targeted device.</param>
    /// <returns>Returns success if the whole random address could be read and otherwise
    /// the error.</returns>
    private DaliResults HasCommissionedDevice(byte daliAddress)
    {
        var daliIoHandler = _daliIoHandlers.First(x => x.IsEnabled);

        byte randomAddressH = 0;

        var resultAddressH = daliIoHandler.QueryCommand(
            daliAddress,
            new Dali_QUERY_RANDOM_ADDRESS_H(),
            ref randomAddressH);

        // NoDataAvail from the high byte is passed through unchanged. GetDeviceCount needs it to
        // tell an unaddressed device apart from a failed query.
        if (resultAddressH == DaliResults.NoDataAvail)
        {
            return DaliResults.NoDataAvail;
        }

        if (resultAddressH == DaliResults.Collision)
        {
            return DaliResults.Collision;
        }

        if (resultAddressH == DaliResults.NoAnswer ||
            resultAddressH == DaliResults.FrameError ||
            resultAddressH == DaliResults.BACSError)
        {
            return DaliResults.NoAnswer;
        }

        byte randomAddressM = 0;

        var resultAddressM = daliIoHandler.QueryCommand(
            daliAddress,
            new Dali_QUERY_RANDOM_ADDRESS_M(),
            ref randomAddressM);

        if (resultAddressM == DaliResults.Collision)
        {
            return DaliResults.Collision;
        }

        if (resultAddressM == DaliResults.NoAnswer ||
            resultAddressM == DaliResults.FrameError ||
            resultAddressM == DaliResults.BACSError)
        {
            return DaliResults.NoAnswer;
        }

        byte randomAddressL = 0;

        var resultAddressL = daliIoHandler.QueryCommand(
            daliAddress,
            new Dali_QUERY_RANDOM_ADDRESS_L(),
            ref randomAddressL);

        // The low byte result is checked only here. Any failure on it, a collision included,
        // becomes NoAnswer.
        if (resultAddressH != DaliResults.Success ||
            resultAddressM != DaliResults.Success ||
            resultAddressL != DaliResults.Success)
        {
            return DaliResults.NoAnswer;
        }

        return DaliResults.Success;
    }

    /// <summary>
    /// Removes the short address of a device by storing "no short address"
    /// in DTR0 and setting the short address from it.
    /// </summary>
    /// <param name="shortAddressToReset">The short address to reset.</param>
    /// <returns>Returns success if the short address is removed and no answer if
    /// there is a issue.</returns>
    private DaliResults ResetShortAddress(byte shortAddressToReset)
    {
        var daliIoHandler = _daliIoHandlers.First(x => x.IsEnabled);

        // DTR0 must be loaded first, because SET_SHORT_ADDRESS takes its new value from DTR0. Here
        // that value is 255, meaning no short address.
        var result = daliIoHandler.SendCommand(
            shortAddressToReset,
            new Dali_DTR0(),
            DaliDiscoveryController.NO_SHORT_ADDRESS);

        var addressResult =
            daliIoHandler.SendCommand(
                shortAddressToReset,
                new Dali_SET_SHORT_ADDRESS(),
                0);

        // Both sends are always attempted, and a failure of either gives NoAnswer.
        if (result != DaliResults.Success ||
            addressResult != DaliResults.Success)
        {
            return DaliResults.NoAnswer;
        }

        return DaliResults.Success;
    }

    /// <summary>
    /// Resets a device to its default values.
    /// 
    /// Broadcast means that the reset riches any device connected to the system
    /// An individual device can be targeted instead by using its unique short
    /// address.
    /// </summary>
    /// <param name="shortAddress">The short address to reset.</param>
    /// <returns>Returns the result of the reset.</returns>
    private DaliResults ResetDevices(byte shortAddress)
    {
        var result = _daliIoHandlers.First(x => x.IsEnabled).SendCommand(
            shortAddress,
            new Dali_RESET(),
            0);

        // Devices need time after a reset before they answer again, so this call blocks the
        // thread.
        Thread.Sleep((int) DeviceCommunicationInstruction.ResetDelayTime);

        return result;
    }
    #endregion
    #region Operations
    /// <summary>
    /// Checks if a device without short address answers a memory bank read.
    /// </summary>
    /// <returns>Returns true if the memory bank could be read.</returns>
    private bool GetDarkMarker()
    {
        // Reads one byte of memory bank 0 at offset 0 through address 255, the one used for
        // devices without a short address.
        var resultOne = _memoryBankModule.ReadMemoryBank(
            DaliDiscoveryController.NO_SHORT_ADDRESS,
            0,
            0,
            1);

        //Wait for device to answer.
        if (resultOne.Result == CommunicationResult.NoDataAvail)
        {
            // One retry only. A second NoDataAvail counts as no device.
            resultOne = _memoryBankModule.ReadMemoryBank(
                DaliDiscoveryController.NO_SHORT_ADDRESS,
                0,
                0,
                1);
        }

        return resultOne.Result == CommunicationResult.Success;
    }
    #endregion

    #region Functions
    /// <summary>
    /// Loop through the entire range of no to 63.
    /// </summary>
    /// <returns>A list of short addresses.</returns>
    private IEnumerable<byte> GenerateAddressList()
    {
        var addresses = new List<byte>();

        // Only enum members whose name contains "ShortAddress" are kept. Other members of
        // DaliAddress never reach the scan, whatever their value.
        foreach (DaliAddress address in Enum.GetValues(typeof(DaliAddress)))
        {
            var convertToString = address.ToString();

            var containsAddress = convertToString.Contains("ShortAddress");

            if (containsAddress == false)
            {
                continue;
            }

            var convertToByte = this.ConvertToByte((byte)address);

            addresses.Add(convertToByte);
        }

        return addresses;
    }

    /// <summary>
    /// Convert a byte to another byte.
    /// </summary>
    /// <param name="addressByte">The byte that needs to be converted.</param>
    /// <returns>Returns the converted byte.</returns>
    private byte ConvertToByte(byte addressByte)
    {
        // Turns an address byte into a short address by dropping its lowest bit. For example, an
        // enum value of 6 gives short address 3. GenerateAddressList relies on this for every
        // ShortAddress entry.
        return (byte)(addressByte >> 1);
    }
    #endregion

    #region Event handlers
    /// <summary>
    /// Forwards the discovery events of the communicator.
    /// </summary>
    /// <param name="sender">Who is the sender.</param>
    /// <param name="args">DiscoverEvents are either onboarding devices or onboarding states.</param>
    private void DiscoverEventHandler(object sender, DiscoverEventArgs args)
    {
        // Forwards communicator events unchanged under this controller as sender.
        this.CommissioningFinished?.Invoke(this, args);
    }
    #endregion

    #region Event handlers
    /// <summary>
    /// Will notify if a device has been discovered.
    /// </summary>
    /// <param name="numberOfDevicesFound">Number of devices found.</param>
    private void OnDiscoverEventHandler(int numberOfDevicesFound)
    {
        // Every progress event carries the same text, and only the count changes.
        this.DevicesFound?.Invoke(this, new DiscoverEventArgs(CommandStrings.ShortAddressSet, numberOfDevicesFound));
    }
    #endregion
}
