/*
 * Base for scripts that move one control-output byte. The constructor registers an empty
 * one-column byte table under the control-output key. QueueRead and QueueWrite then queue the
 * subclass's OnReadNode or OnWriteNode for a node, tagged with that key and a read or write
 * status.
 */
using System.Data;
using CommLayer;
using CommLayerInterface;
using FeatureGenerics.Scripts;
using NetworkLayout;
using Utility;

namespace FeatureCodedMainsReceiver
{
  abstract class MemoryBankScript : FeatureScript
  {
    protected MemoryBankScript(ICommunicationManager commManager) : base(commManager, null)
    {
      DataTable controlOutputData = new DataTable(FeatureSet.CodedMainsReceiver.ControlOutput);
      controlOutputData.Columns.Add(FeatureSet.CodedMainsReceiver.ControlOutput, typeof(byte));
      this.FeatureData.Add(FeatureSet.CodedMainsReceiver.ControlOutput, controlOutputData);

    }

    internal void QueueRead(NetworkNode node)
    {
      // The table is cleared before each read is queued, so it holds only the fresh row that the
      // data handler later takes as Rows[0].
      this.FeatureData[FeatureSet.CodedMainsReceiver.ControlOutput].Clear();

      this.QueueAction(() => OnReadNode(node), FeatureSet.CodedMainsReceiver.ControlOutput, ReadWriteStatus.READ, node);
    }

    protected abstract void OnReadNode(NetworkNode node);



    internal void QueueWrite(byte data, NetworkNode node)
    {
      this.QueueAction(() => OnWriteNode(data, node), FeatureSet.CodedMainsReceiver.ControlOutput, ReadWriteStatus.WRITE, node);
    }

    protected abstract void OnWriteNode(byte data, NetworkNode node);


  }
}
