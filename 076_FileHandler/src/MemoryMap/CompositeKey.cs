/*
 * Pairs two strings into one dictionary key that equals another only when both strings match.
 */
namespace FileHandler.MemoryMap
{
    public class CompositeKey
    {
        public CompositeKey(string key1, string key2)
        {
            Key1 = key1;
            Key2 = key2;
        }
        public string Key1 { get; set; }
        public string Key2 { get; set; }
        public override bool Equals(object obj)
        {
            var other = (CompositeKey)obj;
            return other != null && other.Key1 == Key1 && other.Key2 == Key2;
        }
        public override int GetHashCode()
        {
            // XOR makes swapped pairs such as ("a","b") and ("b","a") share a hash, and Equals
            // then tells them apart.
            return Key1.GetHashCode() ^ Key2.GetHashCode();
        }
    }


}
