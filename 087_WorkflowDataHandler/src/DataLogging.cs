/*
 * Defines the object tree that XmlSerializer turns into a data log document: a Datalogging root
 * with a Version attribute and one Device. The Device holds device identity, raw feature XML and
 * the details of a configuration run. The constructors create DeviceInfo and ConfigurationData up
 * front, so a new root always serializes those two elements.
 */
using CommLayerInterface;
using System;
using System.ComponentModel;
using System.Xml;
using System.Xml.Serialization;

namespace WorkflowDataHandler
{
    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false)]
    public class Datalogging
    {
        public Datalogging()
        {
            this.Device = new DataloggingDevice();
        }

        public DataloggingDevice Device { get; set; }

        [XmlAttribute()]
        public byte Version { get; set; }
    }

    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingDevice
    {
        public DataloggingDevice()
        {
            this.DeviceInfo = new DataloggingDeviceInfo();
            this.ConfigurationData = new DataloggingConfigurationData();
        }

        public DataloggingDeviceInfo DeviceInfo { get; set; }

        [XmlArrayItem("Feature", IsNullable = false)]
        public XmlNode[] Features { get; set; }

        public DataloggingConfigurationData ConfigurationData { get; set; }
    }

    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingDeviceInfo
    {
        /// <summary>
        /// Defaulting to String.Empty makes an unset field serialize as an empty element instead of
        /// being left out.
        /// </summary>
        public string DeviceName { get; set; } = String.Empty;

        public string DeviceVersion { get; set; } = String.Empty;

        public string HardwareVersion { get; set; } = String.Empty;

        public string FirmwareRevision { get; set; } = String.Empty;

        public string DeviceIdentifier { get; set; } = String.Empty;

        public string TwelveNc { get; set; } = String.Empty;
    }

    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingConfigurationData
    {
        /// <summary>
        /// Held as text, so the timestamp format is whatever the caller writes and the serializer
        /// does no conversion.
        /// </summary>
        public string DateTime { get; set; }

        public string SchedulerFile { get; set; }

        public string FeatureFileLocation { get; set; }

        public ConfigurationResult ConfigurationResult { get; set; }

        public CommType Protocol { get; set; }

        /// <summary>
        /// No constructor creates BatchInfo, CustomFields or WorkflowConfiguration, so they stay
        /// null and are dropped from the XML until a caller assigns them.
        /// </summary>
        public DataloggingBatchInfo BatchInfo { get; set; }

        public DataloggingCustomFields CustomFields { get; set; }

        public DataloggingWorkflowConfiguration WorkflowConfiguration { get; set; }
    }

    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingBatchInfo
    {
        /// <summary>
        /// BatchProgress is stored independently of BatchSize; nothing here keeps it at or below
        /// the size.
        /// </summary>
        public uint BatchSize { get; set; }

        public uint BatchProgress { get; set; }
    }

    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingCustomFields
    {
        public string CustomField1 { get; set; } = String.Empty;

        public string CustomField2 { get; set; } = String.Empty;
    }

    [Serializable()]
    [DesignerCategoryAttribute("code")]
    [XmlType(AnonymousType = true)]
    public class DataloggingWorkflowConfiguration
    {
        public string WorkflowVersion { get; set; } = String.Empty;

        public string WorkflowType { get; set; } = String.Empty;

        public string FileLocation { get; set; } = String.Empty;

        /// <summary>
        /// Workflow options are recorded as strings, not as the booleans the validators test, so
        /// the caller chooses their text form.
        /// </summary>
        public string Verify { get; set; } = String.Empty;

        public string IdentifyAlways { get; set; } = String.Empty;

        public string MultiDevice { get; set; } = String.Empty;

        public string CommissionAll { get; set; } = String.Empty;

        public string CheckDevicemodel { get; set; } = String.Empty;

        public string DaliFactoryNew { get; set; } = String.Empty;

        public string CheckDevicePresent { get; set; } = String.Empty;
    }
}
