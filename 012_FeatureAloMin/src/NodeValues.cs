using System;
using CommLayerInterface;
using NetworkLayout;

namespace FeatureAloMin
{
    /// <summary>
    /// Values a node keeps by name rather than in a memory bank. No protocol handler of the program
    /// answers a value by name, so each request is answered at once as not available.
    /// </summary>
    internal static class NodeValues
    {
        internal static void Read(this NetworkNode node, string key, Action<CommunicationMessage> callback, object userState, int timeout)
        {
            callback(NotAvailable(node, key, null));
        }

        internal static void Write(this NetworkNode node, string key, int value, Action<CommunicationMessage> callback)
        {
            callback(NotAvailable(node, key, BitConverter.GetBytes(value)));
        }

        private static CommunicationMessage NotAvailable(NetworkNode node, string key, byte[] data)
        {
            DateTime now = DateTime.Now;
            return new CommunicationMessage { Node = node, DataType = key, Data = data, ScheduleTime = now, TimeStamp = now, Result = Result.NoDataAvail };
        }
    }
}
