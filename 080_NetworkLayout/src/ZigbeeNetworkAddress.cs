/*
 * PAN id address; pan 0x1234 prints as panId 000000001234.
 */
namespace NetworkLayout
{
    public class ZigbeeNetworkAddress : ZigbeeAddress
    {
        public ZigbeeNetworkAddress(ulong panId)
        {
            Address = panId;
        }

        public override string ToString()
        {
            return string.Format("panId {0:X12}", Address);
        }
    }
}
