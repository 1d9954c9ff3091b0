/*
 * Reads and writes a device's memory bank over DALI through the first enabled handler in the
 * supplied list. Both public operations call EnableWriteMemory with the bank and start address
 * first, and transfer bytes one by one only when it returns OK. Results come back as
 * CommunicationData, with DALI results mapped to communication results. ResetDevice clears the
 * three nullable DTR fields.
 */
using System.Collections.Generic;
using System.Linq;
using IOLab.Dali;
using IOLab.Dali.BaseTypes;
using DaliCommunicationModule;

internal partial class DaliCommunicator : IDaliMemory
{
    private readonly List<IDaliCommunicator> _comm;
    private byte? _dtr1 = null;
    private byte? _dtr2 = null;
    private byte? _dtr = null;
    private byte? _shortAddress;

    #region Constructors

    /// <summary>
    /// The list is kept as given, not copied, and each transfer uses the first handler whose
    /// IsEnabled is true at call time.
    /// </summary>
    internal DaliCommunicator(List<IDaliCommunicator> handlers)
    {
        _comm = handlers;
    }

    #endregion

    #region Public Methods

    public CommunicationData ReadMemoryBank(byte shortAddress, ushort memoryBank, byte address, byte nrOfBytes)
    {
        var enb = EnableWriteMemory(shortAddress, memoryBank, address);

        if (DaliResults.OK == enb)
        {
            var data = ReadData(shortAddress, nrOfBytes);

            return data;
        }

        // When the enable fails, no read is attempted and Data is a zero-filled array of the
        // requested length.
        return new CommunicationData
        {
            Data = new byte[nrOfBytes],
            Result = DaliResultMapper.ToCommunicationResult(enb)
        };
    }

    public CommunicationData WriteMemoryBank(byte shortAddress, ushort memoryBank, byte address, byte[] data)
    {
        var enb = EnableWriteMemory(shortAddress, memoryBank, address);

        CommunicationData result;
        if (DaliResults.OK == enb)
        {
            result = WriteData(shortAddress, data);
        }
        else
        {
            // When the enable fails, the caller's array is returned unchanged along with the
            // mapped failure.
            result = new CommunicationData
            {
                Data = data,
                Result = DaliResultMapper.ToCommunicationResult(enb)
            };
        }

        return result;
    }

    public void ResetDevice()
    {
        _dtr = null;
        _dtr1 = null;
        _dtr2 = null;
    }

    #endregion

    #region Private Methods

    private CommunicationData ReadData(byte shortAddress, byte nrOfBytes)
    {
        // First throws InvalidOperationException when no handler is enabled.
        var comm = _comm.First(x => x.IsEnabled);
        var result = DaliResults.OK;
        var data = new byte[nrOfBytes];
        var toReturn = new CommunicationData();
        byte runningIndex = 0;
        // Each pass queries one location, and the reply arrives through runningIndex. The loop
        // stops after the first non-OK result: with nrOfBytes 4 and a failure on the third query,
        // bytes 0 and 1 are read, byte 2 holds whatever runningIndex then holds, and byte 3 stays
        // zero.
        for (var i = 0; DaliResults.OK == result && nrOfBytes > i; i++)
        {
            var cmd = new Dali_READ_MEMORY_LOCATION();
            result = comm.QueryCommand(shortAddress, cmd, ref runningIndex);
            data[i] = runningIndex;
        }

        toReturn.Data = data;
        toReturn.Result = DaliResultMapper.ToCommunicationResult(result);
        return toReturn;
    }

    /// <summary>
    /// Writes are sent only after ENABLE_WRITE_MEMORY succeeds. The loop stops at the first failed
    /// reply, so later bytes are not written and the result reports that failure; an empty array
    /// returns the enable result.
    /// </summary>
    private CommunicationData WriteData(byte shortAddress, byte[] data)
    {
        var comm = _comm.First(x => x.IsEnabled);
        var enb = comm.SendCommand(shortAddress, new Dali_ENABLE_WRITE_MEMORY(), 0);
        var result = enb;

        if (DaliResults.OK == enb)
        {
            foreach (var t in data)
            {
                result = comm.SendCommand(shortAddress, new Dali_WRITE_MEMORY_LOCATION(), t);
                if (DaliResults.OK != result)
                    break;
            }
        }

        return new CommunicationData
        {
            Data = data,
            Result = DaliResultMapper.ToCommunicationResult(result)
        };
    }

    #endregion
    
}
