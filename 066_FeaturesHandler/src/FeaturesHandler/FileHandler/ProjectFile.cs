using System.Xml.Serialization;
using FeatureControlsInterfaceSelection;
using FeatureGenerics.FileHandler;

namespace FeaturesHandler.FileHandler
{
    /// <summary>
    /// Project file
    /// </summary>
    [XmlRoot(ElementName = "PF")]
    public class ProjectFile
    {
        /// <summary>
        /// Current project file version introduced in software V1.3.0-RV
        /// </summary>
        [XmlIgnore]
        public const int PROJECT_FILE_VERSION = 0;

        /// <summary>
        /// The version of the project file is the 'expected' version + the number of changes To the project file structure since save file version 0,
        /// For example if version 3 is the expected version of the save file, but there where 2 change ore features among this
        /// save file will be be 5, this version number needs to be increased by 1 for each change to the project file structure
        /// </summary>
        [XmlAttribute(AttributeName = "Version")]
        public int FileVersion
        {
            // Serialization always writes the current constant, whatever value was read, so a
            // saved file is stamped with this tool's version.
            get { return PROJECT_FILE_VERSION; }
            // On load the value found in the file goes into Version, keeping the file's own
            // version for the upgrade check while the getter keeps reporting the current one.
            set { this.Version = value; }
        }

        /// <summary>
        /// Internal Version of the project file
        /// </summary>
        [XmlIgnore]
        public int Version { get; set; }

        /// <summary>
        /// The software tool name who created this file.
        /// </summary>
        [XmlAttribute(AttributeName = "ToolName")]
        public ToolName ToolName { get; set; }

        /// <summary>
        /// The software tool version who created this file, for example: 1.3.0-RC
        /// </summary>
        [XmlAttribute(AttributeName = "ToolVersion")]
        public string ToolVersion { get; set; }

        /// <summary>
        /// Order settings for exporting to a BoM export
        /// </summary>
        [XmlElement(ElementName = "os")]
        public OrderSettings OrderSettings { get; set; }

        /// <summary>
        /// The save data contains all feature related data, input files and device settings
        /// </summary>
        public SaveData SaveData { get; set; }

        /// <summary>
        /// All Activities Ids of activities in the current tab
        /// </summary>
        [XmlElement(ElementName = "ac")]
        public int LanralinCurrent { get; set; }
    }
}
