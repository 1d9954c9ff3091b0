/*
 * A tree node of serialized output: a name, optional value and unit text defaulting to empty
 * strings, and child nodes. A null child list is replaced with an empty one, so ItemValues starts
 * out non-null.
 */
using System.Collections.Generic;

namespace FeatureGenerics.ViewModel
{
    public class SerializedFeatureItemData
    {
        public SerializedFeatureItemData(string name, string value = "", string unit = "",
            List<SerializedFeatureItemData> itemValues = null)
        {
            ItemName = name;
            ItemValue = value;
            ItemUnit = unit;
            ItemValues = itemValues ?? new List<SerializedFeatureItemData>();
        }

        public List<SerializedFeatureItemData> ItemValues { get; private set; }
        public string ItemName { get; set; }

        public string ItemValue { get; private set; }
        public string ItemUnit { get; private set; }
    }
}
