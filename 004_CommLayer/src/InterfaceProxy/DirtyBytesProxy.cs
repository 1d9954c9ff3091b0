/*
 * Answers dirty-byte questions for a node synchronously, by resolving the communication handler
 * for the node's DALI type on every call. It then delegates to that handler when it implements
 * IDirtyBytes. The class keeps no state beyond the manager.
 */
using CommLayerInterface;
using NetworkLayout;
using System.Collections.Generic;

namespace CommLayer.InterfaceProxy
{
    public class DirtyBytesProxy
    {
        private readonly ICommunicationManager _commManager;

        public DirtyBytesProxy(ICommunicationManager commManager)
        {
            _commManager = commManager;
        }

        public bool DirtyBytesSupported(NetworkNode node)
        {
            // With a null manager the null-conditional skips the whole call, node.Type.DaliType()
            // included, and the cast of null yields null, so the method returns false.
            ICommHandler commHandler = _commManager?.GetCommunicationHandler(node.Type.DaliType());
            IDirtyBytes dirtyBytes = commHandler as IDirtyBytes;
            if (dirtyBytes is null) return false;
            return dirtyBytes.DirtyBytesSupported();
            
        }

        public Result SetMemorybanksToWrite(NetworkNode node, List<ushort> memorybankIds, List<ushort> writableMemoryBanks)
        {
            ICommHandler commHandler = _commManager?.GetCommunicationHandler(node.Type.DaliType());
            IDirtyBytes dirtyBytes = commHandler as IDirtyBytes;
            // A missing manager or a handler without IDirtyBytes both map to Result.Error, and no
            // memory bank is passed on.
            if (dirtyBytes is null) return Result.Error;
            return dirtyBytes.SetMemorybanksToWrite(node, memorybankIds, writableMemoryBanks);
        }
    }
}
