using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using System.Collections.Generic;

namespace FeatureCodedLight
{
    /// <summary>
    /// Device script of coded light 2.0: the enabled flag is one byte in the coded light memory
    /// bank of the driver, the bank the randomize setting is written to as well.
    /// </summary>
    internal class CodedLightScript_2_0 : CodedLightScript
    {
        //  Memory Banks
        private const ushort MB_CODEDLIGHT = 0x6417;

        //  Addresses
        private const byte ENABLED_ADDRESS = 3;

        public CodedLightScript_2_0(ICommunicationManager commManager)
            : base(commManager)
        {
        }

        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort> { MB_CODEDLIGHT };
        }

        protected override void ReadEnableCall(NetworkNode node)
        {
            ReadMemoryBank(MB_CODEDLIGHT, ENABLED_ADDRESS, 1, ProcessMessage, node);
        }

        protected override void WriteEnabledToNode(bool enabled, NetworkNode node)
        {
            UnlockMemoryBank(MB_CODEDLIGHT, node);
            WriteMemoryBank(MB_CODEDLIGHT, ENABLED_ADDRESS, new[] { (byte)(enabled ? 1 : 0) }, node);
            LockMemoryBank(MB_CODEDLIGHT, node);
        }

        protected override void ProcessMessage(CommunicationMessage message)
        {
            AppendEnabledRow(message.Data[0] != 0);
        }
    }
}
