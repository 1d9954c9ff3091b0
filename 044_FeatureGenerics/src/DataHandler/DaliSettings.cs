/*
 * Per-device settings for XML serialization: a short address, a status with a list of group
 * strings, and a version attribute.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FeatureGenerics.DataHandler
{
	public class DaliSettings
	{
		[XmlAttribute(AttributeName = "Version")]
		public int FileVersion
		{
			// Writing always emits the current constant, while a version read from XML goes to
			// Version, so the two can be compared after loading.
			get => DaliSettingsVersion;
			set => Version = value;
		}

		[XmlIgnore]
		public int Version { get; set; }

		public string ShortAddress { get; set; }

		public Groups Groups { get; set; } = new Groups();

		[XmlIgnore]
		public static readonly int DaliSettingsVersion = 1;
	}

	public class Groups
	{
		public string Status { get; set; }

		[XmlElement("Group")]
		public List<string> Group { get; set; } = new List<string>();
	}
}
