#region Imports

//System
using System;
using System.Collections.Generic;
using System.Linq;


//DALI
using IOLab.Dali;

//Project
using DaliCommunicationModule;


#endregion

/// <summary>
/// Class that routes DALI commands.
/// Each command is sent through the first enabled communicator, as a query or as a plain command.
/// </summary>
class DaliCommandRouter : IDaliTransmitter
{
    private readonly List<IDaliCommunicator> _comm;

    internal DaliCommandRouter(List<IDaliCommunicator> handlers)
    {
        _comm = handlers;
    }

    public CommunicationData Transmit(byte shortAddress,int cmdId, byte data)
    {
        CommunicationData res = new CommunicationData();

        var cmd = DaliUtils.Convert(cmdId);
        DaliResults cmdResult;
        if (cmd != null)
        {
            // First throws InvalidOperationException when no communicator is enabled; only the
            // first enabled one is used, so list order sets priority.
            if (cmd.Query)
                cmdResult = _comm.First(x => x.IsEnabled).QueryCommand(shortAddress, cmd, ref data);
            else
                cmdResult = _comm.First(x => x.IsEnabled).SendCommand(shortAddress, cmd, data);
        }
        else
            cmdResult = (DaliResults)ConstantLookup.GetIntEntry(0);

        res.Result = DaliResultMapper.ToCommunicationResult(cmdResult);
        // For queries this holds the byte returned by ref; otherwise the input byte is echoed
        // back.
        res.Data = new byte[] {data};

        return res;
    }
}
