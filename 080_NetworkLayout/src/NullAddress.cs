/*
 * Empty placeholder address that prints as an empty string and compares equal to anything.
 */
namespace NetworkLayout
{
    public class NullAddress : NetworkAddress
    {
        public override string ToString()
        {
            return string.Empty;
        }

        public override int CompareTo(object obj)
        {
            return 0;
        }
    }
}
