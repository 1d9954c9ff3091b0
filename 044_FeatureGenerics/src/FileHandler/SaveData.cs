/*
 * Root object of a saved file: tool attributes, device info, write-protection password, the list
 * of features and a version attribute. SaveData exposes the same version pattern as DaliSettings,
 * where writing emits the constant and a loaded value lands in Version.
 */
using FeatureGenerics.DataHandler;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace FeatureGenerics.FileHandler
{
	public class SaveData
	{
		#region Public Properties

		[XmlAttribute(AttributeName = "ToolType")]
		public string ToolType { get; set; } = "LMT";

		[XmlAttribute(AttributeName = "ToolVersion")]
		public string ToolVersion { get; set; } = "LMT";

		public DeviceInfo DeviceInfo { get; set; } = new DeviceInfo();

		public OemWriteProtection OemWriteProtection { get; set; } = new OemWriteProtection();

		public List<FeatureData> Features { get; set; } = new List<FeatureData>();

		[XmlAttribute(AttributeName = "Version")]
		public int FileVersion
		{
			// A saved file always carries the current format number, 3, whatever version was
			// loaded.
			get => SAVE_DATA_VERSION;
			set => Version = value;
		}

		[XmlIgnore]
		public int Version { get; set; }

		[XmlIgnore]
		public static readonly int SAVE_DATA_VERSION = 3;
		#endregion // Public Properties

		#region Methods
		public SaveData()
		{ }

		public static SaveData CopyMemberOf(SaveData oSaveData)
		{
			// Makes a deep copy through each member type's copy constructor. Version is not
			// copied, so the result keeps its default of 0.
			SaveData resultSaveData = new SaveData
			{
				ToolType        = oSaveData.ToolType,
				ToolVersion     = oSaveData.ToolVersion,
				DeviceInfo      = new DeviceInfo(oSaveData.DeviceInfo),
				OemWriteProtection = new OemWriteProtection(oSaveData.OemWriteProtection),
				Features        = oSaveData.Features.Select(fd => new FeatureData(fd)).ToList()
			};

			return resultSaveData;
		}
		#endregion // Methods
	}
}
