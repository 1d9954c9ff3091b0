using System.Xml.Serialization;

namespace FeaturesHandler.FileHandler
{
    /// <summary>
    /// Aditional device settings for BoM export
    /// </summary>
    public class OrderSettings
    {
        /// <summary>
        /// 12NC of a the current device
        /// </summary>
        [XmlElement(ElementName = "d12nc")]
        public string Device12Nc { get; set; }

        /// <summary>
        /// Networking protocol in the current project
        /// </summary>
        [XmlElement(ElementName = "p")]
        public string Protocol { get; set; }

        /// <summary>
        /// Quantity for BoM export
        /// </summary>
        [XmlElement(ElementName = "q")]
        public uint Quantity { get; set; }

        /// <summary>
        /// Custom Field 1, for BoM exported
        /// </summary>
        [XmlElement(ElementName = "cf1")]
        public string CustomField1 { get; set; }

        /// <summary>
        /// Custom Field 2, for BoM exported
        /// </summary>
        [XmlElement(ElementName = "cf2")]
        public string CustomField2 { get; set; }
    }
}
