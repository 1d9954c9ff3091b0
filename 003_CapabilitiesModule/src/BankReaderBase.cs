using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility.Types;

/// <summary>
/// Reads the version byte of one sub memory bank; a failed or cancelled read leaves the version 0.
/// </summary>
internal abstract class BankReaderBase : BankReader
{
    private const byte MEMORYBANK_VERSION_ADDRESS = 3;

    private readonly ushort _bankNumber;

    protected BankReaderBase(int mb, int subMb)
    {
        _bankNumber = CommandFactory.je(mb, subMb);
    }

    internal override ushort BankNumber => _bankNumber;

    protected int MbVersion { get; private set; }

    internal override void ProcessNode(NetworkNode node, ICommunicationManager commManager, CancellationToken cancellationToken)
    {
        if (cancellationToken.IsCancellationRequested)
        {
            OnMemoryBankRead();
            return;
        }

        commManager.DataContainerRead(node, _bankNumber, MEMORYBANK_VERSION_ADDRESS, 1, message =>
        {
            if (message.Result == Result.Success)
            {
                MbVersion = message.Data[0];
            }
            OnMemoryBankRead();
        });
    }
}
