namespace NetworkLayout
{
    public partial class NetworkNode
    {
        /// <summary>
        /// Kinds of node a feature's page writes to, by the protocol of the node.
        /// </summary>
        public static class NodeType
        {
            /// <summary>
            /// A DALI device's page; a DALI group's nodes are DALI nodes too.
            /// </summary>
            public const ProtocolType DevicePage = ProtocolType.Dali;
        }
    }
}
