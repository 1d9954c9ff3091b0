/*
 * Reads and writes the single control-output byte at offset 0x03 of memory bank 0x9F00. A read
 * adds that byte as a row in the inherited control-output table, and each write is wrapped in an
 * unlock and a lock of the bank.
 */
using System.Collections.Generic;
using CommLayer;
using CommLayerInterface;
using NetworkLayout;
using Utility;

namespace FeatureCodedMainsReceiver
{
  class CodedMainsReceiverScript : MemoryBankScript
  {
    private const ushort FEATURE_MB = 0x9F00;
    private const byte CONTROL_OUTPUT = 0x03;


    public CodedMainsReceiverScript(ICommunicationManager commManager) : base(commManager)
    {

    }

    public override List<ushort> UsedMemoryBanks()
    {
      return new List<ushort>() { FEATURE_MB };
    }

    protected override void OnReadNode(NetworkNode node)
    {
      base.ReadMemoryBank(FEATURE_MB, CONTROL_OUTPUT, 0x01, x =>
      {
        // The read asks for one byte (length 0x01), so only x.Data[0x00] is added as a row.
        this.FeatureData[FeatureSet.CodedMainsReceiver.ControlOutput].Rows.Add(x.Data[0x00]);
      }, node);
    }

    protected override void OnWriteNode(byte data, NetworkNode node)
    {
      // The bank stays unlocked only while this one byte is written, and is locked again straight
      // after.
      base.UnlockMemoryBank(FEATURE_MB, node);
      base.WriteMemoryBank(FEATURE_MB, CONTROL_OUTPUT, new byte[] { data }, node);
      base.LockMemoryBank(FEATURE_MB, node);
    }
  }
}
