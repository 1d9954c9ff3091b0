/*
 * Checks and decodes a raw memory dump read from an NFC tag through one template method, Parse,
 * whose steps come from derived classes. Parse calls the overrides in a fixed order: CreateState,
 * ParseExtendedFlags, ParseHeader, PrepareFrame, RemoveGraphicalEvaluationPadding, ParseRecords
 * and CreateProcessor. Between these calls it checks the header version, the bank count and a
 * checksum. Every step shares the Header state object, which the early overrides must fill before
 * Parse reads it. Sizes and offsets come from ResourceLoader, both in the constructor and inside
 * the private helpers.
 */
using System;
using System.Linq;
using Utility;
using String = System.String;

/// <summary>
/// Represent a faceplate tag record data from a connected tag.
/// </summary>
internal abstract class TagMemoryParser
{
    #region Protected Constants

    protected const Int32 MAX_ALLOWED_MBS_DEFAULT = 20;

    protected const int BYTES_PER_MEMORYBANK = 6;

    /// <summary>
    /// Destination offset in the checksum buffer. The copy source starts at HEADER_START_LOC, so
    /// byte 0 of the frame is left out of the checksum.
    /// </summary>
    protected const int CRC_START_LOC = 0;
    protected const int HEADER_START_LOC = 1;
    protected const int TAGTYPE_START_LOC = 2;
    /// <summary>
    /// Added to the bank bytes when Parse sizes the span it checksums.
    /// </summary>
    protected const int HEADER_LENGTH_CRC_CALCULATION = 5;

    /// <summary>
    /// This is an inclusive range, so Parse rejects any HeaderVersion below 1 or above 5 before
    /// ParseHeader runs.
    /// </summary>
    protected const int MIN_SUPPORTED_HEADER_VERSION = 1;
    protected const int MAX_SUPPORTED_HEADER_VERSION = 5;

    protected const int MO_DIRTY_BYTES_SECTOR_1_START = 124;
    protected const int MO_DIRTY_BYTES_LENGTH_SECTOR_1 = 4;

    // Keys of the record field offsets in the hidden ResourceLoader table.
    protected const int MEMORYBANKMAJORVERSION_OFFSET_V1 = 14;
    protected const int MEMORYBANKMINORVERSION_OFFSET_V1 = 15;
    protected const int MEMORYBANKID_OFFSET_V2 = 17;
    protected const int MEMORYBANKADDR_OFFSET_V2 = 18;
    protected const int MEMORYBANKMAJORVERSION_OFFSET_V2 = 19;
    protected const int MEMORYBANKMINORVERSION_OFFSET_V2 = 22;
    protected const int MEMORYBANK_PROPERTIES_OFFSET_V5 = 27;
    #endregion


    #region Private Fields

    private int m_BlockSize;
    private DeviceState m_Header;
    private int m_MaxSectors;

    #endregion

    #region Abstract Methods
    protected abstract void CreateState();

    protected abstract void ParseExtendedFlags(Byte[] receivedData);

    protected abstract void ParseHeader(Byte[] receivedData);

    protected abstract Byte[] RemoveGraphicalEvaluationPadding(Byte[] receivedData);

    protected abstract void ParseRecords(Byte[] receivedData);

    protected abstract Byte[] PrepareFrame(Byte[] receivedData, Int32 maxNumberOfSector1Mbs);

    protected abstract ResponseProcessor CreateProcessor(NfcAdapter adapter);
    #endregion

    #region Ctors

    /// <summary>
    /// Reads the bank limit and the block size once, so derived constructors and every Parse call
    /// see the same values.
    /// </summary>
    internal TagMemoryParser()
    {
        this.MaxSectors = ResourceLoader.GetInt(28);
        this.BlockSize = ResourceLoader.GetInt(10);
    }
    #endregion

    #region Protected Properties

    protected int BlockSize
    {
        get
        {
            return m_BlockSize;
        }
        set
        {
            m_BlockSize = value;
        }
    }

    protected DeviceState Header
    {
        get
        {
            return m_Header;
        }
        set
        {
            m_Header = value;
        }
    }

    /// <summary>
    /// Gets or sets the maximum number of memory banks to parse.
    /// </summary>
    /// <value>
    /// The maximum number of memory banks to parse.
    /// </value>
    protected int MaxSectors
    {
        get
        {
            return m_MaxSectors;
        }
        set
        {
            m_MaxSectors = value;
        }
    }

    #endregion

    #region Internal Methods

    /// <summary>
    /// Parses the data.
    /// </summary>
    /// <param name="adapter">The adapter.</param>
    /// <param name="receivedData">The received data.</param>
    internal ResponseProcessor Parse(NfcAdapter adapter, Byte[] receivedData, Int32 maxNumberOfSector1Mbs)
    {
        byte[] parsedData = null;
        int headerLength = 0;

        CreateState();

        // CreateState must set Header and ParseExtendedFlags must fill HeaderVersion, because the
        // version check below reads Header directly.
        ParseExtendedFlags(receivedData);

        if (Header.HeaderVersion < MIN_SUPPORTED_HEADER_VERSION || Header.HeaderVersion > MAX_SUPPORTED_HEADER_VERSION)
        {
            throw new NotSupportedException(String.Format(NfcCommunication.Strings.NetnetProtocolNotSupported));
        }

        ParseHeader(receivedData);

        // A header that claims more banks than MaxSectors is rejected before any bytes are copied.
        if (Header.NumberOfHeaderMemoryBanks > MaxSectors)
        {
            throw new ArgumentException(String.Format(NfcCommunication.Strings.NfcHeaderMoLengthExceedsLocalMaximum));
        }

        CopyHeaderBytes(receivedData);

        // Order matters: dirty bytes are cut from the raw data first, and the derived class then
        // frames the shortened array.
        parsedData = RemoveDirtyMbsIfNecessaryFromSector1(receivedData, maxNumberOfSector1Mbs);
        parsedData = PrepareFrame(parsedData, maxNumberOfSector1Mbs);
        // For example, 3 banks with a block size of 4 give 3*4+5 = 17 bytes to checksum.
        headerLength = (Header.NumberOfHeaderMemoryBanks * BlockSize) + HEADER_LENGTH_CRC_CALCULATION;

        byte[] parsedDataCopy = new byte[headerLength];
        try
        {
            // Either exception BlockCopy raises here, such as when the depadded frame is shorter
            // than 1 + headerLength, is turned into the same ArgumentException.
            Buffer.BlockCopy(RemoveGraphicalEvaluationPadding(parsedData), HEADER_START_LOC, parsedDataCopy, CRC_START_LOC, headerLength);
        }
        catch (ArgumentOutOfRangeException)
        {
            throw new ArgumentException(String.Format(NfcCommunication.Strings.NtnCannotProcessNfcData));
        }
        catch (ArgumentException)
        {
            throw new ArgumentException(String.Format(NfcCommunication.Strings.NtnCannotProcessNfcData));
        }


        Byte checkSum = Calculation.CalculateCheckSum(parsedDataCopy);
        if (!checkSum.Equals(Header.Checksum))
        {
            throw new ArgumentException(String.Format(NfcCommunication.Strings.NfcCrcNotValid));
        }

        // Records are parsed from the framed array, not from the depadded array used for the
        // checksum.
        ParseRecords(parsedData);

        return CreateProcessor(adapter);
    }

    private void CopyHeaderBytes(byte[] receivedData)
    {
        Header.Header = new Byte[ResourceLoader.GetInt(5)];
        // The length key is read again on each pass. If receivedData is too short, an
        // IndexOutOfRangeException escapes without being wrapped.
        for (int i = 0; i < ResourceLoader.GetInt(5); i++)
        {
            Header.Header[i] = receivedData[ResourceLoader.GetInt(21) + i];
        }
    }

    private Byte[] RemoveDirtyMbsIfNecessaryFromSector1(Byte[] receivedData, Int32 maxNumberOfSector1Mbs)
    {
        // When the header has more banks than the sector 1 limit, the bytes between the two
        // ResourceLoader offsets are dropped and the prefix is joined to the rest.
        if (this.Header.NumberOfHeaderMemoryBanks > maxNumberOfSector1Mbs)
        {
            return
                receivedData.Take(ResourceLoader.GetInt(21))
                    .Concat(
                        receivedData.Skip(ResourceLoader.GetInt(33)))
                    .ToArray();
        }
        else
        {
            // Returns the caller's own array rather than a copy.
            return receivedData;
        }
    }
    #endregion
}
