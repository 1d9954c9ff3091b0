/*
 * Gives a node a new short address by sending two commands through the communication manager: the
 * first carries the address shifted left one bit with the low bit set, the second a single zero
 * byte. Both commands share one response callback, and a list of pending command ids tracks which
 * responses are still due. Only when that list empties is the node's address object updated and
 * AddressChanged raised. The node and target address live in fields between the call and its
 * responses, so another WriteShortAddress before both responses arrive replaces them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommLayer;
using CommLayerInterface;
using DeviceLayerInterface;
using NetworkLayout;

namespace DevLayer
{
    internal class AddressAssigner
    {
        private static readonly int CommandSetDtr = ResourceAccess.GetIntValue(9);
        private static readonly int CommandAddressChange = ResourceAccess.GetIntValue(10);

        private readonly ICommunicationManager _commManager;
        private readonly List<int> _messageQueue;
        private byte _newShortAddress;
        private NetworkNode _node;

        internal event EventHandler<AddressSetEventArgs> AddressChanged;

        internal AddressAssigner(ICommunicationManager commManager)
        {
            _commManager = commManager;
            _messageQueue = new List<int>();
        }

        internal void WriteShortAddress(NetworkNode node, byte newShortAddress)
        {
            _node = node;
            _newShortAddress = newShortAddress;

            // Address 5 becomes (5 << 1) + 1 = 11, the address in the upper bits with bit 0 set.
            var dtrData = (byte) ((newShortAddress << 1) + 1);

            // The list is filled before the first CmdWrite, so a response that arrives early still
            // finds its command listed.
            _messageQueue.Clear();
            _messageQueue.Add(CommandSetDtr);
            _messageQueue.Add(CommandAddressChange);

            _commManager.CmdWrite(node, new[] {CommandSetDtr}, new[] {dtrData}, DtrSetResponse, null);

            _commManager.CmdWrite(node, new[] {CommandAddressChange}, new byte[1],
                DtrSetResponse, null);
        }

        private void DtrSetResponse(CommunicationMessage message)
        {
            // Each response removes its command, and the second one empties the queue. The two
            // responses may arrive on different threads at once.
            lock (_messageQueue)
            {
                var removed = _messageQueue.Remove(message.Cmd[0]);
                if (_messageQueue.Any())
                {
                    return;
                }
            }
            ((DaliAddress) _node.Address).Address = _newShortAddress;
            NotifyAddressSet(_node);
        }

        private void NotifyAddressSet(NetworkNode node)
        {
            // The local copy keeps a subscriber that leaves between the null check and the call
            // from making the call fail.
            var handler = AddressChanged;
            handler?.Invoke(this, new AddressSetEventArgs {NetworkNode = node});
        }
    }
}
