using System.Collections.Generic;
using CommLayerInterface;

namespace FeatureAloMin
{
    internal partial class AloMinDeviceScript
    {
        /// <summary>
        /// The value is reached by name on the node, not in a memory bank.
        /// </summary>
        public override List<ushort> UsedMemoryBanks()
        {
            return new List<ushort>();
        }

        private void ExtractRead(CommunicationMessage message)
        {
            SetReadWriteStatus(message.Result == Result.Success);
            if (message.Result == Result.Success)
            {
                HandleMessage(message);
            }
        }

        /// <summary>
        /// A write counts only when the node confirmed it within the given milliseconds.
        /// </summary>
        private void CheckWriteStatus(CommunicationMessage message, int timeout)
        {
            SetReadWriteStatus(message.Result == Result.Success && (message.TimeStamp - message.ScheduleTime).TotalMilliseconds <= timeout);
        }
    }
}
