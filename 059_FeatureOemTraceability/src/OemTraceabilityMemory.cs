/*
 * Reads and writes a node's OEM traceability fields in the RFU memory bank: GTIN, identification
 * number, format identifier and additional info. Each read passes an address, a length and a
 * callback to ReadMemoryBank. The callback decodes the big-endian response and appends one row to
 * the matching FeatureData table. Each write converts the value to big-endian bytes and places a
 * single WriteMemoryBank call between an unlock and a lock of that bank.
 */
using CommLayer;
using System.Collections.Generic;
using System;
using String = System.String;
using System.Linq;
using Utility;
using CommLayerInterface;
using System.Data;
using System.Text;
using NetworkLayout;

class OemTraceabilityMemory : OemTraceabilityFeature
{
    /// <summary>
    /// These are field offsets in the RFU bank. With the lengths below, the GTIN uses bytes 3 to 8,
    /// the identification number uses bytes 9 to 16 and the content ID uses bytes 17 to 18.
    /// </summary>
    private const byte GTIN_START_ADDR = 3;
    private const byte ID_NUM_START_ADDR = 9;
    private const byte CONTENT_ID_START_ADDR = 17;
    private const int GTIN_LENGTH = 6;
    private const int ID_NUM_LENGTH = 8;
    private const int CONTENT_ID_LENGTH = 2;
    private const int ADD_INFO_LENGTH = 42;

    public OemTraceabilityMemory(ICommunicationManager commManager)
        : base(commManager)
    {
    }

    protected override byte MemoryBank
    {
        // The field accessors in this class address Constants.BANK_RFU directly instead of using
        // this value.
        get { return Byte.MaxValue; }
    }

    /// <returns>The list of used memory banks</returns>
    public override List<UInt16> UsedMemoryBanks()
    {
        return new List<UInt16>() { Constants.BANK_RFU };
    }

    protected override void ReadGtin(NetworkNode node)
    {
        ReadMemoryBank(Constants.BANK_RFU, GTIN_START_ADDR, GTIN_LENGTH, GtinReadComplete, node);
    }

    protected override void ReadIdentificationNumber(NetworkNode node)
    {
        ReadMemoryBank(Constants.BANK_RFU, ID_NUM_START_ADDR, ID_NUM_LENGTH, OemIdNumberReadComplete, node);
    }

    protected override void ReadFormatValueFromTag_Implementation(NetworkNode node)
    {
        ReadMemoryBank(Constants.BANK_RFU, OemTraceabilityAddresses.FORMAT_IDENTIFIER_ADDR, OemTraceabilityLengths.FORMAT_IDENTIFIER_LENGTH, FormatIdentifierReadComplete, node);
    }

    protected override void WriteOemGtinValueToTag_Implementation(string value, NetworkNode node)
    {
        byte[] convertedValue = BitConverter.GetBytes(Convert.ToInt64(value));

        // Keeps the first six of the eight bytes, which are the low-order bytes on a little-endian
        // host. The reversal then puts the most significant byte first, so a value of 1 is written
        // as 00 00 00 00 00 01.
        System.Array.Resize<byte>(ref convertedValue, GTIN_LENGTH);

        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(convertedValue);
        }

        // The write is placed between an unlock and a lock of the same bank, in the same order as
        // every other write in this class.
        UnlockMemoryBank(Constants.BANK_RFU, node);
        WriteMemoryBank(Constants.BANK_RFU, GTIN_START_ADDR, convertedValue, node);
        LockMemoryBank(Constants.BANK_RFU, node);
    }

    protected override void WriteIdentificationNumber(string value, NetworkNode node)
    {
        byte[] convertedValue = new byte[ID_NUM_LENGTH];

        if (String.IsNullOrEmpty(value))
        {
            // An empty value becomes eight 0xFF bytes, which OemIdNumberReadComplete reads back as
            // an empty string.
            FillWithEmptyValue(convertedValue);
        }
        else
        {
            // A ulong gives exactly ID_NUM_LENGTH bytes, which are reversed on little-endian hosts
            // to get big-endian order.
            convertedValue = BitConverter.GetBytes(Convert.ToUInt64(value));

            if (BitConverter.IsLittleEndian)
            {
                Array.Reverse(convertedValue);
            }
        }

        UnlockMemoryBank(Constants.BANK_RFU, node);
        WriteMemoryBank(Constants.BANK_RFU, ID_NUM_START_ADDR, convertedValue, node);
        LockMemoryBank(Constants.BANK_RFU, node);
    }

    protected override void WriteFormatIdentifier(UInt16 value, NetworkNode node)
    {
        byte[] convertedValue = BitConverter.GetBytes(value);

        if (BitConverter.IsLittleEndian)
        {
            // Big-endian order matches FormatIdentifierReadComplete, which treats the first byte
            // as the high byte.
            Array.Reverse(convertedValue);
        }

        UnlockMemoryBank(Constants.BANK_RFU, node);
        WriteMemoryBank(Constants.BANK_RFU, OemTraceabilityAddresses.FORMAT_IDENTIFIER_ADDR, convertedValue, node);
        LockMemoryBank(Constants.BANK_RFU, node);
    }

    /// <summary>
    /// The caller's bytes are written as given, from the address the additional info is read from;
    /// no length check is made here.
    /// </summary>
    protected override void WriteOemAdditionalInfoToTag_Implementation(byte[] value, NetworkNode node)
    {
        UnlockMemoryBank(Constants.BANK_RFU, node);
        WriteMemoryBank(Constants.BANK_RFU, ADD_INFO_START_ADDR, value, node);
        LockMemoryBank(Constants.BANK_RFU, node);
    }

    private static void FillWithEmptyValue(byte[] value)
    {
        for (int i = 0; i < value.Length; i++)
        {
            value[i] = 0xFF;
        }
    }

    private void GtinReadComplete(CommunicationMessage message)
    {
        // Two leading zero bytes widen the six-byte big-endian GTIN to eight bytes so it can be
        // read as an Int64. For example, 00 00 00 00 00 2A gives 42, which is then left-padded
        // with zeros to the required digit count.
        List<byte> gtinBytes = new List<byte>() { 0, 0 };
        gtinBytes.AddRange(message.Data);
        byte[] data = gtinBytes.ToArray();

        if (BitConverter.IsLittleEndian)
        {
            Array.Reverse(data);
        }

        string gtin = BitConverter.ToInt64(data, OemTraceabilityLengths.RESPONSE_ADDRESS_OFFSET).ToString().PadLeft(OemTraceabilityLengths.GTIN_DIGITS_REQUIRED, '0');
        FeatureData[FeatureSet.OemTraceability.OemGtin].Rows.Add(new Object[] { gtin });
    }

    private void OemIdNumberReadComplete(CommunicationMessage message)
    {
        var receivedText = message.Data;

        // A response of all 0xFF bytes, as written by FillWithEmptyValue, means the number is not
        // set.
        if (receivedText.All(x => x == 0xFF))
        {
            FeatureData[FeatureSet.OemTraceability.OemIdentificationNumber].Rows.Add(new Object[] { string.Empty });
        }
        else
        {
            if (BitConverter.IsLittleEndian)
            {
                // Reverses the response buffer in place.
                Array.Reverse(message.Data);
            }

            ulong oemIdNum = (BitConverter.ToUInt64(message.Data, OemTraceabilityLengths.RESPONSE_ADDRESS_OFFSET));

            FeatureData[FeatureSet.OemTraceability.OemIdentificationNumber].Rows.Add(new Object[] { oemIdNum.ToString()});
        }
    }

    private void FormatIdentifierReadComplete(CommunicationMessage message)
    {
        // The first byte is the high byte, so 0x00 followed by 0x03 gives 0x0003.
        var formatIdentifier = (UInt16)((message.Data[1]) | (message.Data[0] << 8));

        FeatureData[FeatureSet.OemTraceability.FormatIdentifier].Rows.Add(new Object[] { formatIdentifier });
    }
}
