/*
 * Maps a FeatureParameters XML document for XmlSerializer, where the root holds Feature elements
 * with Name attributes and Param children, plus one DeviceParameters element. Each Param carries a
 * Name and a Value attribute.
 */
using System.Xml.Serialization;

namespace DevLayer
{
    [XmlRoot(ElementName = "FeatureParameters")]
    public class Featureparameters
    {
        /// <summary>
        /// XmlElement on an array makes each Feature a direct child of the root, with no wrapping
        /// list element.
        /// </summary>
        [XmlElement("Feature")]
        public Feature[] Features { get; set; }
        [XmlElement("DeviceParameters")]
        public DeviceParameters DeviceParameters { get; set; }
    }

    public class Feature
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlElement("Param")]
        public Param[] Parameters { get; set; }
    }

    public class Param
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }
        [XmlAttribute("Value")]
        public string Value { get; set; }
    }

    public class DeviceParameters
    {
        [XmlElement("Param")]
        public Param[] Parameters { get; set; }
    }
}
