/*
 * Holds one feature's identity and its named item tables in a dictionary, which XML serialization
 * sees as two parallel arrays of keys and values. Reading either array property takes a fresh
 * snapshot of the dictionary. Assigning ItemValues rebuilds the dictionary from the stored keys
 * and the new values.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace FeatureGenerics.DataHandler
{
	public class FeatureData
	{
		[XmlElement(ElementName = "FeatureName")]
		public string FeatureId { get; set; }

		public int FeatureVersion { get; set; }

		public int? FeatureIdExtension { get; set; }

		public string[] ItemKeys
		{
			get => ItemData.Keys.ToArray();
			set => _itemKeys = value;
		}

		public FeatureItemData[] ItemValues
		{
			get => ItemData.Values.ToArray();
			set
			{
				_itemValues = value;
				BuildDictionary();
			}
		}

		[XmlIgnore]
		public Dictionary<string, FeatureItemData> ItemData { get; set; }

		private string[] _itemKeys;
		private FeatureItemData[] _itemValues;

		public FeatureData()
		{
			ItemData = new Dictionary<string, FeatureItemData>();
		}

		/// <summary>
		/// Each item is copied through FeatureItemData's copy constructor, so the new feature
		/// shares no item objects with the source.
		/// </summary>
		public FeatureData(FeatureData featureData) : this(featureData.FeatureId, featureData.FeatureIdExtension, featureData.FeatureVersion)
		{
			foreach (var kvp in featureData.ItemData)
			{
				ItemData.Add(string.Copy(kvp.Key), new FeatureItemData(kvp.Value));
			}
		}

		public FeatureData(string featureId, int? featureIdExtension, int featureVersion) : this()
		{
			FeatureId = featureId;
			FeatureIdExtension = featureIdExtension;
			FeatureVersion = featureVersion;
		}

		public void BuildDictionary()
		{
			var dict = ItemData;

			dict.Clear();

			// Keys and values are paired by index, so ItemKeys must be assigned before ItemValues,
			// and both arrays must be the same length; a repeated key makes Add throw.
			for (int i = 0; i < _itemKeys.Length; ++i)
			{
				dict.Add(_itemKeys[i], _itemValues[i]);
			}
		}
	}
}
