using CommLayerInterface;
using NetworkLayout;

namespace CommLayer
{
    /// <summary>
    /// The communication type that serves nodes of a protocol type (see <see cref="CommTypeConvertor"/>).
    /// </summary>
    public static class CommTypeHelper
    {
        public static CommType GetCommType(ProtocolType type)
        {
            return CommTypeConvertor.toCommType(type);
        }

        public static CommType ToCommType(this ProtocolType type)
        {
            return CommTypeConvertor.toCommType(type);
        }

        public static CommType DaliType(this ProtocolType type)
        {
            return CommTypeConvertor.toCommType(type);
        }
    }

    /// <summary>
    /// The protocol type of the nodes a communication type serves (see <see cref="CommTypeConvertor"/>).
    /// </summary>
    public static class LookUpHelper
    {
        public static ProtocolType GetProtocolType(CommType type)
        {
            return CommTypeConvertor.toProtocolType(type);
        }
    }
}
