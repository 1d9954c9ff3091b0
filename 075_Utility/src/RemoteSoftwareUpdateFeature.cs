/*
 * Remote software update keys come from v.dq. They cover commands and registers (parameters,
 * verify, status, transfer file and packet, switch image), timing and sizing values, device
 * identity, and the per-packet fields. Every getter re-runs v.dq on each read, and the class holds
 * no state.
 */
namespace Utility
{
    public class RemoteSoftwareUpdateFeature : IFeatures
    {
        /// <summary>
        /// FeatureId, LongName and ShortName all pass 5174.
        /// </summary>
        public string FeatureId { get { return v.dq(5174); } }
        public string LongName { get { return v.dq(5174); } }
        public string ShortName { get { return v.dq(5174); } }
        public string UpdateParameters { get { return v.dq(5337); } }
        public string VerifySwImageCommand { get { return v.dq(5352); } }
        public string StatusRegister { get { return v.dq(5363); } }
        public string TransferFile { get { return v.dq(5260); } }
        public string TransferPacket { get { return v.dq(5279); } }
        public string UpdateStatus { get { return v.dq(5288); } }
        public string SwitchToNewImage { get { return v.dq(5307); } }
        public string PacketSize { get { return v.dq(4938); } }
        public string WaitTimeBetweenPackets { get { return v.dq(4935); } }
        public string WaitTimeAfterSwitch { get { return v.dq(4968); } }
        public string UuType { get { return v.dq(4988); } }
        public string ProductId { get { return v.dq(4981); } }
        public string HwVersion { get { return v.dq(4867); } }
        /// <summary>
        /// SwVersion passes 1114, as PowerBoxFeatures does, while Crc below passes 13856, not
        /// FccFeatures' 13868.
        /// </summary>
        public string SwVersion { get { return v.dq(1114); } }
        public string Status { get { return v.dq(4889); } }
        public string LastPerformedCommand { get { return v.dq(4882); } }
        public string FileId { get { return v.dq(4901); } }
        public string NumberOfPackets { get { return v.dq(4926); } }
        /// <summary>
        /// PacketId, Crc, Data and FileTransferComplete belong with the packet keys, alongside
        /// PacketSize and NumberOfPackets above.
        /// </summary>
        public string PacketId { get { return v.dq(5070); } }
        public string Crc { get { return v.dq(13856); } }
        public string Data { get { return v.dq(5061); } }
        public string FileTransferComplete { get { return v.dq(5080); } }
        public string PacketStatusBytes { get { return v.dq(5091); } }
    }
}
