/*
 * Probes one DALI device through an IDaliCommunicationModule and records what it reports on its
 * DeviceNode: supported version, memory bank addressing style, device types, product number, name,
 * family data and sub memory bank support. GetAdditionalInformation is the only entry point, and
 * its call order matters. The version step sets node.MemorybankType, which picks the
 * identification bank. The device-type step fills node.DeviceType, which the identification step
 * consults to choose a product-number path. Field offsets and lengths for several reads come from
 * the memory bank database, keyed by a bank and the version pair read from the device. Most
 * numeric arguments come from ConstantLookup.GetIntEntry and strings from
 * ResourceLoader.GetString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DaliCommunicationModule;
using DatabaseHandler;
using NetworkLayout;

/// <summary>
/// Keeps no per-device state of its own; every result is written to the DeviceNode passed in, and
/// the injected handler is the only field.
/// </summary>
internal class DaliDeviceReader
{
	private const ushort                                     MB_207_001                                         = 0xCF01; // 52_993   //!< Memory bank 207 subbank 001
	private const ushort                                     MB_0                                               = 0x0000; // 0        // 0x0000 = 00_0000_00000_0000b //!< MEMORY_BANK_0
	private const ushort                                     MB_110                                             = 0x6E00; // 28_160   // 0x6E00 = 11_0111_00000_0000b //!< MEMORY_BANK_110

	private const ushort                                     SUBMB_IDENTIFICATION                               = 0x6432; // 25_650   //!< SUBBANK_IDENTIFICATION
	private const ushort                                     MB_IDENTIFICATION                                  = 0x3200; // 12_800   // 0x3200 = 11_0010_00000_0000b //!< MEMORY_BANK_IDENTIFICATION

	private const byte                                       MB_CONTROLS_PRODUCT_IDENTIFICATION_INITIAL_MAJOR_VERSION = 1;
	private const byte                                       MB_CONTROLS_PRODUCT_IDENTIFICATION_INITIAL_MINOR_VERSION = 69;


	private const byte                                       MB_VERSION_ADDR_MINOR                              = 0;
	private const byte                                       MB_VERSION_ADDR_MAJOR                              = 3;

	private const byte                                       MB_CONFIGURATION_TOOLING_PROPERTIES_ADDR           = 0x00;
	private const byte                                       MB_CONFIGURATION_TOOLING_PROPERTIES_OFFSET         = 0x04;
	private const byte                                       MB_CONFIGURATION_TOOLING_PROPERTIES_MAJOR_VERSION_POS = 0x03;
	private const byte                                       MB_CONFIGURATION_TOOLING_PROPERTIES_MINOR_VERSION_POS = 0x00;

	private const int                                        QUERY_DEVICE_TYPE                                  = 0x99;
	private const int                                        QUERY_TYPE_1                                       = 0x100FF;
	private const int                                        QUERY_TYPE_2                                       = 0x200FF;
	private const int                                        QUERY_TYPE_6                                       = 0x600FF;
	private const int                                        QUERY_TYPE_8                                       = 0x800FF;
	private const int                                        QUERY_VERSION_NUMBER                               = 0x97;
	private const int                                        DALI_EDITION_2                                     = 0x02;
	private const int                                        DALI_EDITION_1                                     = 0x01;

	/// <summary>
	/// Used to check whether a bank version pair is known and to look up named field offsets and
	/// byte counts. The constructor stores it without a null check, so a null handler fails only
	/// when a lookup is first reached.
	/// </summary>
	private readonly IMemoryBanksDatabaseHandler             _memoryBanksDatabaseHandler;

	public DaliDeviceReader(IMemoryBanksDatabaseHandler memoryBanksDatabaseHandler)
	{
		_memoryBanksDatabaseHandler = memoryBanksDatabaseHandler;
	}

	/// <summary>
	/// Reads version, device type and identification of a device into its node. The
	/// identification comes from the sub memory bank where the device's memory banks are
	/// addressed that way, otherwise from the identification memory bank.
	/// </summary>
	internal void GetAdditionalInformation(DeviceNode node, IDaliCommunicationModule comm)
	{
		// Must run first, because it sets node.MemorybankType, which the identification bank
		// choice below depends on.
		ReadDaliNodeVersion(node, comm);
		// Appends to node.DeviceType and may change node.State. The identification read checks
		// DeviceType later, so this call must come before it.
		GetNodeInformationToUseBeforeVersion0FFh(node, comm);
		ushort identificationMemorybank = node.MemorybankType == MemorybankType.SubMemorybank ? SUBMB_IDENTIFICATION : MB_IDENTIFICATION;
		// Name and Version flags share one result. When the identification read returns early, the
		// node's name, version and family fields are left with whatever they held before.
		bool identified = GetInformationToUse15_ff_MB207(node, comm, identificationMemorybank);
		node.NameRead = identified;
		node.VersionRead = identified;
	}

	/// <summary>
	/// Sends one query command and decodes a single reply byte. Normally the byte splits into major
	/// (bits above a shift) and minor (bits under a mask). One special byte value sets major to
	/// that value with a null minor. Any other reply keeps the looked-up defaults.
	/// </summary>
	private static void ReadDaliNodeVersion(DeviceNode node, IDaliCommunicationModule comm)
	{
		CommunicationData commResult = comm.CommandSend(((DaliAddress)node.Address).Address, ConstantLookup.GetIntEntry(108), (byte)ConstantLookup.GetIntEntry(2));

		int? daliVersionMajor = ConstantLookup.GetIntEntry(1);
		int? daliVersionMinor = ConstantLookup.GetIntEntry(2);

		if (commResult.Data[ConstantLookup.GetIntEntry(2)] > ConstantLookup.GetIntEntry(1) && commResult.Data[ConstantLookup.GetIntEntry(2)] != ConstantLookup.GetIntEntry(16))
		{
			daliVersionMajor = commResult.Data[ConstantLookup.GetIntEntry(2)] >> ConstantLookup.GetIntEntry(3);
			daliVersionMinor = commResult.Data[ConstantLookup.GetIntEntry(2)] & ConstantLookup.GetIntEntry(11);
		}
		else if (commResult.Data[ConstantLookup.GetIntEntry(2)] == ConstantLookup.GetIntEntry(16))
		{
			daliVersionMajor = ConstantLookup.GetIntEntry(16);
			daliVersionMinor = null;
		}

		((DaliNodeInfo)node.NodeInfo).SupportedDaliVersionMajor = daliVersionMajor;
		((DaliNodeInfo)node.NodeInfo).SupportedDaliVersionMinor = daliVersionMinor;
		// Major is never null here, since every branch assigns it; only minor can be null. Majors
		// up to a threshold give one addressing type, and larger majors give the other.
		node.MemorybankType = (MemorybankType)(daliVersionMajor.Value <= ConstantLookup.GetIntEntry(1) ? ConstantLookup.GetIntEntry(1) : ConstantLookup.GetIntEntry(3));
	}

	/// <summary>
	/// Reads one byte but never inspects it. The device type depends only on whether the read
	/// returned data: success gives one type, any other result gives the fallback type.
	/// </summary>
	private static DeviceType GetDeviceTypeFromMemoryBank200(byte address, IDaliCommunicationModule comm)
	{
		CommunicationData commResult = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(110), (byte)ConstantLookup.GetIntEntry(2), (byte)ConstantLookup.GetIntEntry(1));

		if (commResult.Result != CommunicationResult.IlDataReceived)
		{
			return (DeviceType)ConstantLookup.GetIntEntry(2);
		}
		
		return (DeviceType)ConstantLookup.GetIntEntry(11);
	}

	/// <summary>
	/// Maps exactly two values to specific device types; every other value, including negative
	/// ones, maps to the fallback type.
	/// </summary>
	private static DeviceType CreateControlDeviceType(int value)
	{
		if (value == ConstantLookup.GetIntEntry(1))
		{
			return (DeviceType)ConstantLookup.GetIntEntry(1);
		}

		if (value == ConstantLookup.GetIntEntry(25))
		{
			return (DeviceType)ConstantLookup.GetIntEntry(4);
		}

		return (DeviceType)ConstantLookup.GetIntEntry(2);
	}

	/// <summary>
	/// Sends all four query commands even after one has answered, adding one type per successful
	/// reply in send order. The type returned is the list entry at a looked-up index, so reordering
	/// the sends changes the result. When no command answers, the fallback type is returned.
	/// </summary>
	private static DeviceType GetDeviceTypeFromMemoryBank111(byte address, IDaliCommunicationModule comm)
	{
		List<DeviceType> deviceTypeList = new List<DeviceType>();

		if (comm.CommandSend(address, ConstantLookup.GetIntEntry(111), (byte)ConstantLookup.GetIntEntry(2)).Result == CommunicationResult.IlDataReceived)
		{
			deviceTypeList.Add((DeviceType)ConstantLookup.GetIntEntry(12));
		}

		if (comm.CommandSend(address, ConstantLookup.GetIntEntry(112), (byte)ConstantLookup.GetIntEntry(2)).Result == CommunicationResult.IlDataReceived)
		{
			deviceTypeList.Add((DeviceType)ConstantLookup.GetIntEntry(3));
		}

		if (comm.CommandSend(address, ConstantLookup.GetIntEntry(113), (byte)ConstantLookup.GetIntEntry(2)).Result == CommunicationResult.IlDataReceived)
		{
			deviceTypeList.Add((DeviceType)ConstantLookup.GetIntEntry(11));
		}

		if (comm.CommandSend(address, ConstantLookup.GetIntEntry(114), (byte)ConstantLookup.GetIntEntry(2)).Result == CommunicationResult.IlDataReceived)
		{
			deviceTypeList.Add((DeviceType)ConstantLookup.GetIntEntry(13));
		}

		return !deviceTypeList.Any() ? (DeviceType)ConstantLookup.GetIntEntry(2) : deviceTypeList[ConstantLookup.GetIntEntry(2)];
	}

	/// <summary>
	/// Reads the identification data and writes name, version, family, subfamily and sub memory
	/// bank support to the node. The return value ANDs the success of most reads. Some reads use
	/// offsets and lengths from the database, keyed by the identification bank's own version pair.
	/// </summary>
	private bool GetInformationToUse15_ff_MB207(DeviceNode node, IDaliCommunicationModule comm, ushort identificationMemorybank)
	{
		CommunicationData readData;

		int productNumberMajor;
		int productNumberMinor;

		byte address = ((DaliAddress)node.Address).Address;

		// The identification bank's version pair is read first, one byte at a time. If either read
		// fails, the method returns at once without writing anything to the node.
		readData = comm.Read(address, identificationMemorybank, (byte)ConstantLookup.GetIntEntry(11), (byte)ConstantLookup.GetIntEntry(1));

		if (readData.Result != CommunicationResult.IlDataReceived) return ConstantLookup.GetIntEntry(2) != 0;

		byte major205Bank = readData.Data[ConstantLookup.GetIntEntry(2)];

		readData = comm.Read(address, identificationMemorybank, (byte)ConstantLookup.GetIntEntry(2), (byte)ConstantLookup.GetIntEntry(1));

		if (readData.Result != CommunicationResult.IlDataReceived) return ConstantLookup.GetIntEntry(2) != 0;

		byte minor205Bank = readData.Data[ConstantLookup.GetIntEntry(2)];

		// An unknown version pair is replaced by a fixed pair, so the parameter lookups further
		// down still find a layout rather than returning null.
		if (!_memoryBanksDatabaseHandler.CheckIfMemoryBankIsSupported(identificationMemorybank, major205Bank, minor205Bank))
		{
			major205Bank = (byte)ConstantLookup.GetIntEntry(1);
			minor205Bank = (byte)ConstantLookup.GetIntEntry(23);
		}

		// From here, each read ANDs its success into result by comparing the numeric
		// CommunicationResult against a looked-up code. A failed read therefore does not stop
		// later reads.
		bool result = ConstantLookup.GetIntEntry(1) != 0;

		readData = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(2), (byte)ConstantLookup.GetIntEntry(105), (byte)ConstantLookup.GetIntEntry(1));
		result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
		// The byte is taken even when the read failed, so productNumberMajor may be overwritten
		// below.
		productNumberMajor = readData.Data[ConstantLookup.GetIntEntry(2)];

		// The text product number path is taken only when the byte read failed and an earlier step
		// had put this particular type into node.DeviceType. Every other case, including a
		// successful read, goes to the else branch.
		if (!result && node.DeviceType.Contains((DeviceType)ConstantLookup.GetIntEntry(4)))
		{
			string productNumberString;

			result = ConstantLookup.GetIntEntry(1) != 0;
			// The text is read in two parts from one bank. If the first part fails, both parts are
			// re-read from a second bank, and the earlier text is discarded.
			readData = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(115), (byte)ConstantLookup.GetIntEntry(116), (byte)ConstantLookup.GetIntEntry(1));
			result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
			productNumberString = Encoding.Default.GetString(readData.Data);

			if (result)
			{
				readData = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(115), (byte)ConstantLookup.GetIntEntry(119), (byte)ConstantLookup.GetIntEntry(24));
				result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
				productNumberString += Encoding.Default.GetString(readData.Data);
			}
			else
			{
				result = ConstantLookup.GetIntEntry(1) != 0;
				readData = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(117), (byte)ConstantLookup.GetIntEntry(118), (byte)ConstantLookup.GetIntEntry(1));
				result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
				productNumberString = Encoding.Default.GetString(readData.Data);

				if (result)
				{
					readData = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(117), (byte)ConstantLookup.GetIntEntry(32), (byte)ConstantLookup.GetIntEntry(24));
					result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
					productNumberString += Encoding.Default.GetString(readData.Data);
				}
			}

			// A new char array holds only '\0' elements, so this trim strips trailing NUL padding
			// from the fixed-length fields.
			productNumberString = productNumberString.TrimEnd(new char[ConstantLookup.GetIntEntry(1)]);

			// A pattern from resources gates the split. int.Parse throws FormatException on a
			// non-numeric part, so the pattern must ensure both split parts are digits. A
			// non-matching text sets both numbers to the looked-up default.
			Regex rx = new Regex(ResourceLoader.GetString(11861));
			if (rx.IsMatch(productNumberString))
			{
				// A one-character separator taken from the lookup; the first two split parts
				// become major and minor, and any further parts are ignored.
				char[] separator = new char[ConstantLookup.GetIntEntry(1)];
				separator[ConstantLookup.GetIntEntry(2)] = (char)ConstantLookup.GetIntEntry(45);
				string[] array = productNumberString.Split(separator);
				productNumberMajor = int.Parse(array[ConstantLookup.GetIntEntry(2)]);
				productNumberMinor = int.Parse(array[ConstantLookup.GetIntEntry(1)]);
			}
			else
			{
				productNumberMajor = ConstantLookup.GetIntEntry(2);
				productNumberMinor = ConstantLookup.GetIntEntry(2);
			}
		}
		else
		{
			// Minor comes from the same bank as major, at another offset.
			readData = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(2), (byte)ConstantLookup.GetIntEntry(10), (byte)ConstantLookup.GetIntEntry(1));
			result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
			productNumberMinor = readData.Data[ConstantLookup.GetIntEntry(2)];
		}

		// Each of the three named fields uses the offset and byte count from the database. Only
		// the first byte is kept for the numeric fields, even when more are read.
		int familyType = ConstantLookup.GetIntEntry(2);
		MemoryBanksDatabaseHandler.ParameterValues memoryBankDatabaseParameter = _memoryBanksDatabaseHandler.GetParameterValues(identificationMemorybank, major205Bank, minor205Bank, ResourceLoader.GetString(11854));
		if (memoryBankDatabaseParameter != null)
		{
			readData = comm.Read(address, identificationMemorybank, Convert.ToByte(memoryBankDatabaseParameter.Offset), Convert.ToByte(memoryBankDatabaseParameter.BytesToRead));
			result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
			familyType = readData.Data[ConstantLookup.GetIntEntry(2)];
		}
		else
		{
			// A missing parameter assigns result outright rather than ANDing, so it decides the
			// outcome whatever the earlier reads did.
			result = ConstantLookup.GetIntEntry(2) != 0;
		}

		int subFamilyType = ConstantLookup.GetIntEntry(2);
		memoryBankDatabaseParameter = _memoryBanksDatabaseHandler.GetParameterValues(identificationMemorybank, major205Bank, minor205Bank, ResourceLoader.GetString(11889));
		if (memoryBankDatabaseParameter != null)
		{
			readData = comm.Read(address, identificationMemorybank, Convert.ToByte(memoryBankDatabaseParameter.Offset), Convert.ToByte(memoryBankDatabaseParameter.BytesToRead));
			result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
			subFamilyType = readData.Data[ConstantLookup.GetIntEntry(2)];
		}
		else
		{
			result = ConstantLookup.GetIntEntry(2) != 0;
		}

		string controlsProductVersionString = string.Empty;
		memoryBankDatabaseParameter = _memoryBanksDatabaseHandler.GetParameterValues(identificationMemorybank, major205Bank, minor205Bank, ResourceLoader.GetString(11879));
		if (memoryBankDatabaseParameter != null)
		{
			readData = comm.Read(address, identificationMemorybank, Convert.ToByte(memoryBankDatabaseParameter.Offset), Convert.ToByte(memoryBankDatabaseParameter.BytesToRead));
			result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
			// Encoding.Default depends on the platform (the ANSI code page on .NET Framework,
			// UTF-8 on .NET Core), so non-ASCII names may decode differently.
			controlsProductVersionString = Encoding.Default.GetString(readData.Data).TrimEnd(new char[ConstantLookup.GetIntEntry(1)]);
		}
		else
		{
			result = ConstantLookup.GetIntEntry(2) != 0;
		}

		// Sub memory bank support starts at a looked-up default. A header read gives two bytes
		// that key the lookup. If that header read fails or no parameter exists, the default stays
		// and result is unaffected.
		bool supportsSubMemoryBank = ConstantLookup.GetIntEntry(2) != 0;
		readData = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(120), (byte)ConstantLookup.GetIntEntry(2), (byte)ConstantLookup.GetIntEntry(4));
		if (readData.Result == CommunicationResult.IlDataReceived)
		{
			memoryBankDatabaseParameter = _memoryBanksDatabaseHandler.GetParameterValues(ConstantLookup.GetIntEntry(120), readData.Data[ConstantLookup.GetIntEntry(11)], readData.Data[ConstantLookup.GetIntEntry(2)], ResourceLoader.GetString(11882));
			if (memoryBankDatabaseParameter != null)
			{
				readData = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(120), Convert.ToByte(memoryBankDatabaseParameter.Offset), Convert.ToByte(memoryBankDatabaseParameter.BytesToRead));
				result &= (int)readData.Result == ConstantLookup.GetIntEntry(2);
				// Support is set only when the byte equals one exact value.
				supportsSubMemoryBank = (readData.Data[ConstantLookup.GetIntEntry(2)] == ConstantLookup.GetIntEntry(1));
			}
		}
		
		node.Name = controlsProductVersionString;

		// The version text is major, then a resource separator, then minor, e.g. 3 and 12 become
		// "3" + separator + "12".
		node.Version = string.Concat(productNumberMajor, ResourceLoader.GetString(11777), productNumberMinor);
		node.SupportsSubMemoryBanks = supportsSubMemoryBank;


		((DaliNodeInfo) node.NodeInfo).FamilyType = familyType;
		((DaliNodeInfo) node.NodeInfo).SubFamilyType = subFamilyType;
		
		return result;
	}

	/// <summary>
	/// Classifies the device from a single query reply and appends exactly one entry to
	/// node.DeviceType on every path. The list is never cleared, so calling this twice on one node
	/// adds a second entry.
	/// </summary>
	private void GetNodeInformationToUseBeforeVersion0FFh(DeviceNode node, IDaliCommunicationModule comm)
	{
		byte address = ((DaliAddress)node.Address).Address;

		CommunicationData commResult = comm.CommandSend(address, ConstantLookup.GetIntEntry(121), (byte)ConstantLookup.GetIntEntry(2));

		// One result code marks the node's network state and records the fallback type. A second
		// code makes the device type come from a memory bank read instead.
		if ((int)commResult.Result == ConstantLookup.GetIntEntry(3))
		{
			node.State = (NetworkState)ConstantLookup.GetIntEntry(11);
			node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(2));
			return;
		}

		if ((int)commResult.Result == ConstantLookup.GetIntEntry(11))
		{
			node.DeviceType.Add(GetDeviceTypeFromMemoryBank200(address, comm));
			return;
		}

		// A reply whose length differs from the expected count is not decoded and records the
		// fallback type.
		if (commResult.Data.Length != ConstantLookup.GetIntEntry(1))
		{
			node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(2));
			return;
		}

		byte deviceType = commResult.Data[ConstantLookup.GetIntEntry(2)];

		// Small type bytes are handled apart. Zero triggers a memory bank lookup, the threshold
		// value maps directly, and anything in between is the fallback type.
		if (deviceType <= (uint)ConstantLookup.GetIntEntry(3))
		{
			if (deviceType == 0)
			{
				node.DeviceType.Add(GetDaliDeviceTypeFromMemoryBank110(address, comm));
			}
			else if (deviceType == ConstantLookup.GetIntEntry(3))
			{
				node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(3));
			}
			else
			{
				node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(2));
			}
			return;
		}

		// The switch works on an offset from a base value. Bytes below the base give negative
		// offsets, which fall to default.
		switch (deviceType - ConstantLookup.GetIntEntry(12))
		{
			case 0:
				node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(11));
				break;
			case 2:
				node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(13));
				break;
			case 3:
				node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(104));
				break;
			case 1:
				node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(2));
				break;
			default:
				// The unsigned cast makes a single-compare range test. With base b and limit L,
				// b+L passes, while b−1 wraps to 4294967295 and fails.
				if ((uint)(deviceType - ConstantLookup.GetIntEntry(122)) <= (uint)ConstantLookup.GetIntEntry(1))
				{
					node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(4));
				}
				else if (deviceType == ConstantLookup.GetIntEntry(16))
				{
					node.DeviceType.Add(GetDeviceTypeFromMemoryBank111(address, comm));
				}
				else
				{
					node.DeviceType.Add((DeviceType)ConstantLookup.GetIntEntry(2));
				}
				break;
		}
	}
	/// <summary>
	/// Gets a device type from a 16-bit value, first from a direct read and otherwise from a
	/// database-described field.
	/// </summary>
	private DeviceType GetDaliDeviceTypeFromMemoryBank110(byte address, IDaliCommunicationModule comm)
	{
		CommunicationData commResult = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(2), (byte)ConstantLookup.GetIntEntry(68), (byte)ConstantLookup.GetIntEntry(3));

		if (commResult.Result == CommunicationResult.IlDataReceived)
		{
			byte firstByte = commResult.Data[ConstantLookup.GetIntEntry(2)];
			byte secondByte = commResult.Data[ConstantLookup.GetIntEntry(1)];

			// With bytes a, b and shift s, the value is a·2^s + b. If that exceeds the limit, it
			// is rebuilt as b·2^s + a, the other byte order, before mapping.
			int value = (firstByte << ConstantLookup.GetIntEntry(25)) + secondByte;
			if (value > ConstantLookup.GetIntEntry(7))
			{
				value = (secondByte << ConstantLookup.GetIntEntry(25)) + firstByte;
			}

			return CreateControlDeviceType(value);
		}

		// The fallback reads a bank header whose two bytes (identifier and chapter) key the
		// database. An unknown pair is replaced by a fixed pair, as in the identification read.
		commResult = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(22), (byte)ConstantLookup.GetIntEntry(2), (byte)ConstantLookup.GetIntEntry(4));

		byte memoryBankIdentifier = commResult.Data[ConstantLookup.GetIntEntry(11)];
		byte chapterNumber = commResult.Data[ConstantLookup.GetIntEntry(2)];

		if (_memoryBanksDatabaseHandler.CheckIfMemoryBankIsSupported(ConstantLookup.GetIntEntry(22), memoryBankIdentifier, chapterNumber) == false)
		{
			memoryBankIdentifier = (byte)ConstantLookup.GetIntEntry(1);
			chapterNumber = (byte)ConstantLookup.GetIntEntry(23);
		}

		MemoryBanksDatabaseHandler.ParameterValues memoryBankDatabaseParameter = _memoryBanksDatabaseHandler.GetParameterValues(ConstantLookup.GetIntEntry(22), memoryBankIdentifier, chapterNumber, ResourceLoader.GetString(12699));

		if (memoryBankDatabaseParameter != null)
		{
			commResult = comm.Read(address, (ushort)ConstantLookup.GetIntEntry(22), Convert.ToByte(memoryBankDatabaseParameter.Offset), Convert.ToByte(memoryBankDatabaseParameter.BytesToRead));
			if (commResult.Result == CommunicationResult.IlDataReceived)
			{
				int bytesToRead = memoryBankDatabaseParameter.BytesToRead;
				// When the field's byte count equals the looked-up length, two bytes are combined
				// as first·2^s + second, with no byte-order retry. Otherwise only the first byte
				// is mapped.
				if (bytesToRead.Equals(ConstantLookup.GetIntEntry(3)))
				{
					int value = (commResult.Data[ConstantLookup.GetIntEntry(2)] << ConstantLookup.GetIntEntry(25)) + commResult.Data[ConstantLookup.GetIntEntry(1)];

					return CreateControlDeviceType(value);
				}
				else
				{
					return CreateControlDeviceType(commResult.Data[ConstantLookup.GetIntEntry(2)]);
				}
			}
		}
		// Reached when no parameter exists or the field read fails.
		return (DeviceType)ConstantLookup.GetIntEntry(2);
	}
}
