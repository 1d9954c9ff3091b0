using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CommLayerInterface;
using NetworkLayout;
using NfcCommunication;

/// <summary>
/// Reads and writes memory banks of a device through the NFC adapter.
/// </summary>
internal abstract partial class ResponseProcessor
{
    #region Constants

    /// <summary>
    /// The block address holding the dirty bytes.
    /// </summary>
    private const int MO_DIRTY_BYTES_BLOCK_ADDRESS = 63;

    /// <summary>
    /// The memorybank length address.
    /// </summary>
    private const int MEMORYBANK_LENGTH_ADDRESS = 0;

    /// <summary>
    /// The checksum address.
    /// </summary>
    private const int CHECKSUM_ADDRESS = 1;

    /// <summary>
    /// The lockbyte address.
    /// </summary>
    private const int LOCKBYTE_ADDRESS = 2;

    /// <summary>
    /// The memorybank version address.
    /// </summary>
    private const int MEMORYBANK_VERSION_ADDRESS = 3;

    /// <summary>
    /// The dali MB version address.
    /// </summary>
    private const int DALI_MB_VERSION_ADDRESS = 1;

    /// <summary>
    /// The unlocked value.
    /// </summary>
    private const byte UNLOCKED_VALUE = 0x55;

    /// <summary>
    /// The special MB.
    /// </summary>
    private const int SPECIAL_MB = 0x100;

    #endregion

    #region Fields

    /// <summary>
    /// The _adapter.
    /// </summary>
    private readonly NfcAdapter _adapter;

    /// <summary>
    /// The _nfc data structure.
    /// </summary>
    private readonly DeviceState _nfcDataStructure;

    /// <summary>
    /// The _base address.
    /// </summary>
    private int _baseAddress;

    #endregion

    /// <summary>
    /// The device id the tag's header carries; headers that carry none give null.
    /// </summary>
    internal int? DeviceId => (_nfcDataStructure as IdSource)?.DeviceId;

    #region Constructors and Destructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ResponseProcessor"/> class.
    /// </summary>
    /// <param name="adapter">The adapter.</param>
    /// <param name="nfcDataStructure">The NFC data structure.</param>
    protected ResponseProcessor(NfcAdapter adapter, DeviceState nfcDataStructure)
    {
        this._adapter = adapter;
        this._nfcDataStructure = nfcDataStructure;

        // NFC operations start in the constructor, so an instance is usable as soon as it is
        // created.
        this._adapter.StartNfcOperations();
    }

    #endregion

    #region Public Events

    /// <summary>
    /// The read owp capabilities done.
    /// </summary>
    public event EventHandler<StatusEventArgs> StatusChanged;

    #endregion

    #region Properties

    /// <summary>
    /// Gets or sets the base address of the data area in a memory bank.
    /// </summary>
    protected int BaseAddress
    {
        get
        {
            return this._baseAddress;
        }

        set
        {
            this._baseAddress = value;
        }
    }

    #endregion

    #region Public Methods and Operators

    /// <summary>
    /// The read device capability event.
    /// </summary>
    /// <param name="node">The network node.</param>
    /// <param name="status">The operation status.</param>
    public virtual void HandleNodeInitialized(NetworkNode node, ReadWriteStatus status)
    {
        // Always reports a completed initialization, whatever node and status are passed.
        this.OnReadOwpCapabilitiesDone(this, new OwpInitializeEventArgs(true, null, false));
    }

    #endregion

    #region Methods

    /// <summary>
    /// Reads the given memory banks.
    /// </summary>
    /// <param name="memoryBankIds">The memory bank ids.</param>
    /// <returns>The communication result.</returns>
    internal abstract CommunicationResult ReadMemoryBanks(List<ushort> memoryBankIds);

    /// <summary>
    /// Gets the dirty bit indices of the given memory banks.
    /// </summary>
    /// <param name="memoryBankIds">The memory bank ids.</param>
    /// <param name="indices">The dirty bit indices.</param>
    /// <returns>The communication result.</returns>
    internal abstract CommunicationResult GetDirtyBitIndices(IEnumerable<ushort> memoryBankIds, out List<int> indices);

    /// <summary>
    /// The read value from device driver.
    /// </summary>
    /// <param name="memoryBankId">The memory bank id.</param>
    /// <param name="addr">The addr.</param>
    /// <param name="numberOfBytes">The number of bytes.</param>
    /// <returns>Communication result</returns>
    /// <exception cref="ArgumentOutOfRangeException">ArgumentOutOfRangeException</exception>
    internal CommunicationResult ReadMemoryBank(ushort memoryBankId, byte addr, byte numberOfBytes)
    {
        if (numberOfBytes == 0)
        {
            // A zero length read is a failure with an empty payload rather than a device access.
            return new CommunicationResult(ResultValue.Failure, new byte[numberOfBytes]);
        }

        // The memory bank you are trying to access is not available in this device and hence an invalid access was made.
        MemoryBankInfo outMemoryBankFormat;
        if (!this._nfcDataStructure.FindMemoryBankId(memoryBankId, out outMemoryBankFormat))
        {
            return new CommunicationResult(ResultValue.NotFound, new byte[numberOfBytes]);
        }

        // The special bank has its header at addresses 0 to 2, with the version at address 1;
        // other banks have a four byte header at 0 to 3. Multi byte reads starting on a header
        // field are refused because header values are answered from cached data, not the device.
        if (memoryBankId == SPECIAL_MB)
        {
            if ((addr == MEMORYBANK_LENGTH_ADDRESS || addr == DALI_MB_VERSION_ADDRESS || addr == LOCKBYTE_ADDRESS) && numberOfBytes > 1)
            {
                return new CommunicationResult(ResultValue.Failure, new byte[numberOfBytes]);
            }
        }
        else
        {
            if ((addr == MEMORYBANK_LENGTH_ADDRESS || addr == CHECKSUM_ADDRESS || addr == LOCKBYTE_ADDRESS
                 || addr == MEMORYBANK_VERSION_ADDRESS) && numberOfBytes > 1)
            {
                return new CommunicationResult(ResultValue.Failure, new byte[numberOfBytes]);
            }
        }

        if (memoryBankId != SPECIAL_MB)
        {
            if (this.IsProtectedMemoryBankAddress(addr))
            {
                // Header addresses of ordinary banks are answered from MemoryBankInfo without
                // touching the device; the checksum address yields NotFound and the lock byte
                // always reads as unlocked.
                return this.GetVersionForMB(addr, outMemoryBankFormat);
            }
        }

        if (memoryBankId == SPECIAL_MB)
        {
            // For the special bank a single byte header read is answered from cache; address 3
            // falls through to a device read.
            if (this.IsProtectedMemoryBankAddress(addr, true) && numberOfBytes == 1)
            {
                return this.GetLockAndVersionForMB(addr, outMemoryBankFormat);
            }
        }

        // Only the start address is checked against the bank length; a read that starts inside the
        // bank may still run past its end.
        if (outMemoryBankFormat.MemoryBankLength < addr)
        {
            return new CommunicationResult(ResultValue.NotFound, new byte[numberOfBytes]);
        }

        // Get the Actual Address to be read based on whether it is a DALI Mandatory memory bank or
        // DALI Special memory bank.
        var actualAddress = this.ToBankOffset(addr, memoryBankId == SPECIAL_MB);

        var deviceAddress = outMemoryBankFormat.StartAddress;
        deviceAddress += actualAddress;

        int offset;
        // Device memory is block addressed: the device address is split into a block number and a
        // byte offset in that block, and the read length is widened so the requested bytes fit
        // after the offset.
        var blockAddress = MemoryBankIo.SplitBlockAddress(deviceAddress, out offset);
        var length = MemoryBankIo.ComputeBlockIndex(offset, numberOfBytes);

        byte[] data;
        if (!MemoryBankIo.ReadBlocks(blockAddress, length, out data, this._adapter))
        {
            return new CommunicationResult(ResultValue.Failure, new byte[numberOfBytes]);
        }

        var result = new byte[numberOfBytes];
        // Only the requested bytes after the in block offset are returned, not the whole block
        // span.
        Array.Copy(data, offset, result, 0, numberOfBytes);
        return new CommunicationResult(ResultValue.Successful, result);
    }

    /// <summary>
    /// The write value from device driver.
    /// </summary>
    /// <param name="memoryBankId">The Memory bank ID.</param>
    /// <param name="addr">The addr.</param>
    /// <param name="data">The data.</param>
    /// <returns>The communication result.</returns>
    /// <exception cref="ArgumentOutOfRangeException">ArgumentOutOfRangeException</exception>
    internal CommunicationResult WriteMemoryBank(ushort memoryBankId, byte addr, byte[] data)
    {
        if (memoryBankId == SPECIAL_MB)
        {
            if (addr == MEMORYBANK_LENGTH_ADDRESS || addr == DALI_MB_VERSION_ADDRESS)
            {
                return new CommunicationResult(ResultValue.Failure, data);
            }
        }
        else
        {
            if (addr == MEMORYBANK_VERSION_ADDRESS || addr == MEMORYBANK_LENGTH_ADDRESS || addr == CHECKSUM_ADDRESS)
            {
                return new CommunicationResult(ResultValue.Failure, data);
            }
        }

        // Lock byte writes are accepted without touching hardware, matching reads that always
        // report the unlocked value.
        if (addr == LOCKBYTE_ADDRESS)
        {
            // Success is returned even though we are not writing to the hardware.
            return new CommunicationResult(ResultValue.Successful, data);
        }

        // The memory bank you are trying to access is not available in this device and hence an invalid access was made.
        MemoryBankInfo outMemoryBankFormat;
        // The lookup happens after the header checks, so writes to header addresses of an unknown
        // bank fail without a lookup.
        if (!this._nfcDataStructure.FindMemoryBankId(memoryBankId, out outMemoryBankFormat))
        {
            return new CommunicationResult(ResultValue.Failure, data);
        }

        var actualAddress = this.ToBankOffset(addr, memoryBankId == SPECIAL_MB);

        var deviceAddress = outMemoryBankFormat.StartAddress;
        deviceAddress += actualAddress;

        int offset;
        var blockAddress = MemoryBankIo.SplitBlockAddress(deviceAddress, out offset);
        var length = MemoryBankIo.ComputeBlockIndex(offset, data.Length);

        byte[] blockData;
        // Read modify write: whole blocks are read, the new bytes placed at the offset, and the
        // blocks written back so neighbouring bytes in the same block are kept.
        var success = MemoryBankIo.ReadBlocks(blockAddress, length, out blockData, this._adapter);
        if (success)
        {
            Array.Copy(data, 0, blockData, offset, data.Length);
            success = MemoryBankIo.WriteBlocks(blockAddress, length, blockData, this._adapter);
        }

        // The returned payload is the full block buffer, not only the written bytes; it is null if
        // the read failed.
        return new CommunicationResult(success ? ResultValue.Successful : ResultValue.Failure, blockData);
    }

    /// <summary>
    /// The set dirty byte MB.
    /// </summary>
    /// <param name="memoryBankIds">The memory bank ids.</param>
    /// <returns>The communication result.</returns>
    /// <exception cref="ArgumentNullException">ArgumentNullException</exception>
    internal CommunicationResult WriteMemoryBanks(List<ushort> memoryBankIds)
    {
        if (memoryBankIds == null)
        {
            throw new ArgumentNullException(ResourceStrings.LookupString(34379));
        }

        // An empty list touches neither the device nor the cache.
        if (!memoryBankIds.Any())
        {
            return new CommunicationResult(ResultValue.Successful, null);
        }

        var writeResult = this.WriteMemoryBankDirtyFlags(null, memoryBankIds, false);

        // We shall update the dirty byte mb in the cache too if the device driver could persist the changes.
        if (writeResult.Result == ResultValue.Successful)
        {
            // Sync cached dirty bytes with device
            writeResult = this.ReadDirtyByteMB();
        }

        return writeResult;
    }

    /// <summary>
    /// The reset dirty byte MB.
    /// </summary>
    /// <param name="allWritableMemoryBanks">The all writable memory banks.</param>
    /// <param name="memoryBankIds">The memory bank ids.</param>
    /// <returns>The communication result.</returns>
    /// <exception cref="ArgumentNullException">ArgumentNullException</exception>
    internal CommunicationResult WriteAllowedBanks(List<ushort> allWritableMemoryBanks, List<ushort> memoryBankIds)
    {
        if (memoryBankIds == null)
        {
            throw new ArgumentNullException(ResourceStrings.LookupString(34379));
        }

        if (!memoryBankIds.Any())
        {
            return new CommunicationResult(ResultValue.Successful, null);
        }

        var writeResult = this.WriteMemoryBankDirtyFlags(allWritableMemoryBanks, memoryBankIds, true);

        // We shall update the dirty byte mb in the cache too if the device driver could persist the changes.
        if (writeResult.Result == ResultValue.Successful)
        {
            // Sync cached dirty bytes with device
            writeResult = this.ReadDirtyByteMB();
        }

        return writeResult;
    }

    /// <summary>
    /// The check for dirty bytes.
    /// </summary>
    /// <param name="invalidMemorybankIds">The invalid memoryBankIds.</param>
    /// <returns>A value indicating whether the checksum is valid and no memory bank is dirty.</returns>
    internal bool TryGetInvalidBanks(out List<ushort> invalidMemorybankIds)
    {
        invalidMemorybankIds = new List<ushort>();
        var tuple = this.EvaluateCheckSumAndDirtyByte();
        // A parity mismatch means the dirty block itself cannot be trusted, so every known bank is
        // reported as invalid rather than only the flagged ones.
        if (!tuple.Item2)
        {
            invalidMemorybankIds = this.GetAllDirtyMemoryBanks();
        }
        else
        {
            if (!tuple.Item1)
            {
                // Parity is good but some flag is cleared; only the banks behind cleared bits are
                // reported.
                invalidMemorybankIds = this.GetMemoryBanksContainingDirtyBytes(this._nfcDataStructure.DirtyBytesMb);
            }
        }

        return tuple.Item1 && tuple.Item2;
    }

    /// <summary>
    /// The read memory bank version.
    /// </summary>
    /// <param name="memoryBankId">The memory bank id.</param>
    /// <param name="majorVersion">The major version.</param>
    /// <param name="minorVersion">The minor version.</param>
    /// <returns>The response.</returns>
    internal CommunicationResult GetDaliVersion(ushort memoryBankId, out byte majorVersion, out byte minorVersion)
    {
        const int MemoryBankNotFoundVersion = 0;
        const int MemoryBankNotFoundMinorVersion = 0;

        majorVersion = MemoryBankNotFoundVersion;
        minorVersion = MemoryBankNotFoundMinorVersion;

        // The memory bank you are trying to access is not available in this device and hence an invalid access was made.
        MemoryBankInfo outMemoryBankFormat;
        if (!this._nfcDataStructure.FindMemoryBankId(memoryBankId, out outMemoryBankFormat))
        {
            return new CommunicationResult(ResultValue.Failure, null);
        }

        majorVersion = outMemoryBankFormat.MemoryBankVersion;
        // The minor version out parameter carries the bank length value, not a version field.
        minorVersion = outMemoryBankFormat.MemoryBankLength;

        return new CommunicationResult(ResultValue.Successful, null);
    }

    /// <summary>
    /// The on read owp capabilities done.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="eventArgs">The event args.</param>
    protected virtual void OnReadOwpCapabilitiesDone(object sender, StatusEventArgs eventArgs)
    {
        // The handler is copied first so a concurrent unsubscribe cannot null it between the check
        // and the call.
        var handler = this.StatusChanged;
        if (handler == null)
        {
            return;
        }

        handler(sender, eventArgs);
    }

    /// <summary>
    /// Get Address method.
    /// </summary>
    /// <param name="address">
    /// The address.
    /// </param>
    /// <param name="isDaliSpecMb">
    /// The is dali spec mb.
    /// </param>
    /// <returns>
    /// Calculated address. byte
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// ArgumentOutOfRangeException
    /// </exception>
    protected byte ToBankOffset(byte address, bool isDaliSpecMb)
    {
        // The special bank data starts right after its three byte header, so its offset is address
        // minus 3; ordinary banks subtract BaseAddress. Example: BaseAddress 4 and address 10 give
        // offset 6.
        if (!isDaliSpecMb && address < this.BaseAddress)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings.LookupString(34397), string.Format(Strings.addressNotSupportFormat, string.Format(ResourceStrings.LookupString(34389), this.BaseAddress)));
        }

        if (isDaliSpecMb)
        {
            // Special bank addresses below 3 would wrap in the byte cast; ReadMemoryBank answers
            // those from cache before this point.
            return (byte)(address - MEMORYBANK_VERSION_ADDRESS);
        }

        return (byte)(address - this.BaseAddress);
    }

    /// <summary>
    /// Writes the cached dirty bytes to the device and verifies them by reading them back.
    /// </summary>
    /// <returns>The communication result.</returns>
    private CommunicationResult ReadDirtyByteMB()
    {
        var dirtyBytes = this._nfcDataStructure.DirtyBytesMb;
        byte[] result;

        // The cached block is written first and then read back, so the cache and the device agree
        // only after a matching read.
        if (!MemoryBankIo.WriteBlocks(MO_DIRTY_BYTES_BLOCK_ADDRESS, 1, dirtyBytes, this._adapter))
        {
            return new CommunicationResult(ResultValue.Failure, null);
        }

        // Block length 1 here means one block at address 63, which holds the whole dirty byte
        // array.
        if (!MemoryBankIo.ReadBlocks(MO_DIRTY_BYTES_BLOCK_ADDRESS, 1, out result, this._adapter))
        {
            return new CommunicationResult(ResultValue.Failure, null);
        }

        var isDirtyBytesSame = result.SequenceEqual(dirtyBytes);
        if (isDirtyBytesSame)
        {
            return new CommunicationResult(ResultValue.Successful, dirtyBytes);
        }

        // On mismatch the cache takes the device value so later parity and flag checks run on what
        // the device holds; the call still reports failure.
        this._nfcDataStructure.DirtyBytesMb = result;
        return new CommunicationResult(ResultValue.Failure, result);
    }

    /// <summary>
    /// The evaluate check sum and dirty byte.
    /// </summary>
    /// <returns>The tuple: all dirty bits set, and parity bit matching.</returns>
    private Tuple<bool, bool> EvaluateCheckSumAndDirtyByte()
    {
        // The dirty block is reversed before wrapping so that BitArray index 0 is the least
        // significant bit of the last byte; the highest index, the most significant bit of the
        // first byte, is the parity bit and is excluded from the count. Example: two bytes give 16
        // bits, indices 0 to 14 are bank flags and index 15 is parity.
        var bitArray = new BitArray(this._nfcDataStructure.DirtyBytesMb.Reverse().ToArray());
        bool validCheckSum, isMemoryChanged;

        var sum = 0;
        for (var i = 0; i < bitArray.Length - 1; i += 1)
        {
            var bit = bitArray.Get(i);
            if (bit)
            {
                sum += 1;
            }
        }

        validCheckSum = sum % 2 == 1;
        isMemoryChanged = bitArray.Get(bitArray.Length - 1);

        // Item1 is true only when every flag bit is set, so a set bit means clean and a cleared
        // bit means dirty. Item2 is true when the stored parity bit equals odd parity of the
        // flags. Example: 15 flag bits all set give sum 15, parity true, so a clean block must
        // carry a set top bit.
        return new Tuple<bool, bool>(sum.Equals(bitArray.Length - 1), validCheckSum.Equals(isMemoryChanged));
    }

    /// <summary>
    /// The get memory banks containing dirty bytes.
    /// </summary>
    /// <param name="dirtyBytes">The dirty bytes.</param>
    /// <returns>The list of memory bank ids.</returns>
    private List<ushort> GetMemoryBanksContainingDirtyBytes(byte[] dirtyBytes)
    {
        var bitArray = new BitArray(dirtyBytes.Reverse().ToArray());
        var dirtyBitIndices = new List<int>();
        // The last index is the parity bit and is never mapped to a bank. Indices with no bank
        // assigned by DirtyBankId are dropped in GetActualMemoryBankIds.
        for (var i = 0; i < bitArray.Length - 1; i += 1)
        {
            var bit = bitArray.Get(i);
            if (!bit)
            {
                dirtyBitIndices.Add(i);
            }
        }

        return this.GetActualMemoryBankIds(dirtyBitIndices);
    }

    /// <summary>
    /// Gets the ids of all memory banks.
    /// </summary>
    /// <returns>The list of memory bank ids.</returns>
    private List<ushort> GetAllDirtyMemoryBanks()
    {
        return this._nfcDataStructure.GetAllMemoryBankIds();
    }

    /// <summary>
    /// Set dirty byte.
    /// </summary>
    /// <param name="dirtyBitIndices">The dirty bit indices.</param>
    /// <param name="valueToSet">The value to set.</param>
    private void SetDirtyByte(IEnumerable<int> dirtyBitIndices, bool valueToSet)
    {
        var bitArray = new BitArray(this._nfcDataStructure.DirtyBytesMb.Reverse().ToArray());
        foreach (var i in dirtyBitIndices)
        {
            bitArray.Set(i, valueToSet);
        }

        // CopyTo fills the existing cached array in reversed order; the second Reverse restores
        // the device byte order, so both steps are needed to keep the layout used by
        // EvaluateCheckSumAndDirtyByte. The array length never changes here.
        bitArray.CopyTo(this._nfcDataStructure.DirtyBytesMb, 0);
        this._nfcDataStructure.DirtyBytesMb = this._nfcDataStructure.DirtyBytesMb.Reverse().ToArray();
    }

    /// <summary>
    /// Set dirty byte.
    /// </summary>
    /// <param name="valueToSet">The value to set.</param>
    private void SetDirtyByte(bool valueToSet)
    {
        var bitArray = new BitArray(this._nfcDataStructure.DirtyBytesMb.Reverse().ToArray());
        bitArray.SetAll(valueToSet);
        bitArray.CopyTo(this._nfcDataStructure.DirtyBytesMb, 0);
        this._nfcDataStructure.DirtyBytesMb = this._nfcDataStructure.DirtyBytesMb.Reverse().ToArray();
    }

    /// <summary>
    /// Updates the checksum byte.
    /// </summary>
    private void UpdateCheckSumByte()
    {
        var bitArray = new BitArray(this._nfcDataStructure.DirtyBytesMb.Reverse().ToArray());
        var sum = 0;
        for (var i = 0; i < bitArray.Length - 1; i += 1)
        {
            var bit = bitArray.Get(i);
            if (bit)
            {
                sum += 1;
            }
        }

        var parityBit = sum % 2 == 1;
        // Parity is odd over the flag bits only and goes into the top bit. Any change to flag bits
        // must be followed by this update, or TryGetInvalidBanks treats the whole block as
        // corrupt.
        bitArray.Set(bitArray.Length - 1, parityBit);
        bitArray.CopyTo(this._nfcDataStructure.DirtyBytesMb, 0);
        this._nfcDataStructure.DirtyBytesMb = this._nfcDataStructure.DirtyBytesMb.Reverse().ToArray();
    }

    /// <summary>
    /// The get actual memory bank ids.
    /// </summary>
    /// <param name="indices">The indices.</param>
    /// <returns>The list of memory bank ids.</returns>
    private List<ushort> GetActualMemoryBankIds(IEnumerable<int> indices)
    {
        var result = new List<ushort>();
        foreach (var index in indices)
        {
            ushort memoryBankId;
            if (this._nfcDataStructure.DirtyBankId(index, out memoryBankId))
            {
                result.Add(memoryBankId);
            }
        }

        return result;
    }

    /// <summary>
    /// The is protected memory bank address.
    /// </summary>
    /// <param name="address">The address.</param>
    /// <param name="isDaliEditionTwoSpecificMb">The dali edition two specific mb.</param>
    /// <returns>A value indicating whether it is a protected memory bank address that we expect. bool</returns>
    private bool IsProtectedMemoryBankAddress(byte address, bool isDaliEditionTwoSpecificMb = false)
    {
        if (isDaliEditionTwoSpecificMb)
        {
            return address <= LOCKBYTE_ADDRESS;
        }

        return address <= MEMORYBANK_VERSION_ADDRESS;
    }

    /// <summary>
    /// Returns the header value of a memory bank.
    /// </summary>
    /// <param name="address">
    /// The address.
    /// </param>
    /// <param name="memoryBankToRead">
    /// The memory bank to read.
    /// </param>
    /// <returns>
    /// Communication Result
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// ArgumentOutOfRangeException
    /// </exception>
    private CommunicationResult GetVersionForMB(byte address, MemoryBankInfo memoryBankToRead)
    {
        if (address == MEMORYBANK_LENGTH_ADDRESS)
        {
            var value = new byte[1];
            value[0] = memoryBankToRead.MemoryBankLength;
            return new CommunicationResult(ResultValue.Successful, value);
        }

        if (address == CHECKSUM_ADDRESS)
        {
            return new CommunicationResult(ResultValue.NotFound, new byte[1]);
        }

        if (address == LOCKBYTE_ADDRESS)
        {
            var value = new byte[1];
            value[0] = UNLOCKED_VALUE;
            return new CommunicationResult(ResultValue.Successful, value);
        }

        if (address == MEMORYBANK_VERSION_ADDRESS)
        {
            var value = new byte[1];
            value[0] = memoryBankToRead.MemoryBankVersion;
            return new CommunicationResult(ResultValue.Successful, value);
        }

        // Reached only for addresses above 3, which ReadMemoryBank never passes here.
        throw new ArgumentOutOfRangeException(ResourceStrings.LookupString(34397), string.Format(Strings.addressNotSupportFormat, ResourceStrings.LookupString(34411)));
    }

    /// <summary>
    /// Returns the header value of a DALI specific memory bank.
    /// </summary>
    /// <param name="address">
    /// The address.
    /// </param>
    /// <param name="memoryBankToRead">
    /// The memory bank to read.
    /// </param>
    /// <returns>
    /// Communication Result
    /// </returns>
    /// <exception cref="ArgumentOutOfRangeException">
    /// ArgumentOutOfRangeException
    /// </exception>
    private CommunicationResult GetLockAndVersionForMB(byte address, MemoryBankInfo memoryBankToRead)
    {
        if (address == MEMORYBANK_LENGTH_ADDRESS)
        {
            var value = new byte[1];
            value[0] = memoryBankToRead.MemoryBankLength;
            return new CommunicationResult(ResultValue.Successful, value);
        }

        if (address == DALI_MB_VERSION_ADDRESS)
        {
            var value = new byte[1];
            value[0] = memoryBankToRead.MemoryBankVersion;
            return new CommunicationResult(ResultValue.Successful, value);
        }

        if (address == LOCKBYTE_ADDRESS)
        {
            var value = new byte[1];
            value[0] = UNLOCKED_VALUE;
            return new CommunicationResult(ResultValue.Successful, value);
        }

        // Address 3 of the special bank is not a cached header field and throws here.
        throw new ArgumentOutOfRangeException(ResourceStrings.LookupString(34397), string.Format(Strings.addressNotSupportFormat, ResourceStrings.LookupString(34405)));
    }

    #endregion
}
