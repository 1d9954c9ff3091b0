/*
 * Maps a "Products" XML document with a FileVersion attribute and repeated "Product" elements.
 * GetSupportedDevice returns the first product whose name and factory firmware version both equal
 * the arguments by exact string comparison, or null if none match.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace DevLayer
{
    [Serializable]
    [XmlRoot(ElementName = "Products")]
    public class SupportedDevicesCollection
    {
        public SupportedDevicesCollection()
        {
            // A new collection starts with an empty list, so a lookup returns null instead of
            // throwing.
            Items = new List<SupportedDevice>();
        }

        [XmlAttribute("FileVersion")] public string Version { get; set; }

        [XmlElement("Product")] public List<SupportedDevice> Items { get; set; }

        public SupportedDevice GetSupportedDevice(string productName, string factoryFirmwareVersion)
        {
            return Items.FirstOrDefault(product => (product.Name == productName) && (product.Version == factoryFirmwareVersion));
        }
    }

    [Serializable]
    [XmlRoot(ElementName = "Product")]
    public class SupportedDevice
    {
        /// <summary>
        /// XmlSerializer requires this parameterless constructor.
        /// </summary>
        public SupportedDevice()
        {
        }

        public SupportedDevice(string productShortName, string productName, string version)
        {
            ShortName = productShortName;
            Name = productName;
            Version = version;
        }

        /// <summary>
        /// The ShortName property maps to the "Name" attribute, while Name maps to the
        /// "ProductName" element.
        /// </summary>
        [XmlAttribute("Name")] public string ShortName { get; set; }
        [XmlElement("ProductName")] public string Name { get; set; }
        [XmlElement("FactoryFirmwareVersion")] public string Version { get; set; }
    }
}
