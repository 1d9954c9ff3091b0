using System.Linq;
using IOLab.Dali;

internal partial class DaliCommunicator
{
    /// <summary>
    /// Selects a memory location the DALI way: DTR2:DTR1 hold the bank number, DTR0 the offset.
    /// DTR1 and DTR2 are sent only when they differ from the last values sent since the interface
    /// connected, DTR0 always, as every read and write moves it on. Returns the first failure, or OK.
    /// </summary>
    private DaliResults EnableWriteMemory(byte shortAddress, ushort memoryBank, byte address)
    {
        var comm = _comm.First(x => x.IsEnabled);
        if (_shortAddress != shortAddress)
        {
            ResetDevice();
            _shortAddress = shortAddress;
        }

        var result = SetDtr(comm, shortAddress, new Dali_DTR2(), (byte)(memoryBank >> 8), ref _dtr2);
        if (result == DaliResults.OK)
            result = SetDtr(comm, shortAddress, new Dali_DTR1(), (byte)memoryBank, ref _dtr1);
        if (result == DaliResults.OK)
        {
            _dtr = null;
            result = SetDtr(comm, shortAddress, new Dali_DTR0(), address, ref _dtr);
        }
        return result;
    }

    private static DaliResults SetDtr(IDaliCommunicator comm, byte shortAddress, IDaliObject cmd, byte value, ref byte? sent)
    {
        if (sent == value)
            return DaliResults.OK;
        var result = comm.SendCommand(shortAddress, cmd, value);
        sent = result == DaliResults.OK ? value : (byte?)null;
        return result;
    }
}
