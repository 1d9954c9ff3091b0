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
            var varkey = (CompositeKey)obj;
            return varkey != null && varkey.Key1 == Key1 && varkey.Key2 == Key2;
        }
        public override int GetHashCode()
        {
            return Key1.GetHashCode() ^ Key2.GetHashCode();
        }
    }


}
