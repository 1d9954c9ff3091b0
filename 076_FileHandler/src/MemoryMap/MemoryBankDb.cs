using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Xml;

namespace FileHandler.MemoryMap {
    public class DataContainerItem {
        public DataContainerItem() {
            ValueList = new List<CValueListEntry>();
        }

        public string Identifier { get; set; }
        public string AddresName { get; set; }
        public int DC { get; set; }
        public string DCName { get; set; }
        public int Addr { get; set; }
        public int Size { get; set; }
        public int Count { get; set; }
        public string Type { get; set; }
        public AccessType Access { get; set; }
        public double ConversionFactor { get; set; }
        public double ConversionOffset { get; set; }
        public double? Min { get; set; }
        public double? Max { get; set; }
        public string Unit { get; set; }
        public string Description { get; set; }
        public List<CValueListEntry> ValueList { get; set; }

        public override string ToString()
        {
            return this.Identifier;
        }
    }

    public class DataContainer {
        public DataContainer() {
            DC = 0;
            DCType = String.Empty;
            DCDescription = string.Empty;
            Name = string.Empty;
            Label = string.Empty;
            HasDuplicates = false;
            DCItems = new Dictionary<string, DataContainerItem>();
        }
        public int DC { get; set; }
        public string DCType { get; set; }
        public string DCDescription { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public bool HasDuplicates { get; set; }

        public Dictionary<string, DataContainerItem> DCItems { get; set; }
    }

    [XmlType(TypeName = "ValueListEntry")]
    public class CValueListEntry {
        public CValueListEntry() {
            SValue = null;
            SText = null;
        }

        public CValueListEntry(string sValue, string sText) {
            SValue = sValue;
            SText = sText;
        }

        [XmlElement(ElementName = "Value")]
        public string SValue { get; set; }

        [XmlElement(ElementName = "Text")]
        public string SText { get; set; }
    }

    public class DaliMemoryBankEntry {
        public DaliMemoryBankEntry() {
            SName = string.Empty;
            SLongName = string.Empty;
            SType = string.Empty;
            SDescription = string.Empty;
            SUnit = string.Empty;
            SLabel = string.Empty;
            SAccess = string.Empty;
            PValueList = null;
        }

        [XmlElement(ElementName = "Name")]
        public string SName { get; set; }

        [XmlElement(ElementName = "LongName")]
        public string SLongName { get; set; }

        [XmlElement(ElementName = "Uid")]
        public string SUid { get; set; }

        [XmlElement(ElementName = "Offset")]
        public int Offset { get; set; }

        [XmlElement(ElementName = "Size")]
        public int Size { get; set; }

        [XmlElement(ElementName = "Count")]

        public int Count { get; set; }

        [XmlElement(ElementName = "Access")]
        public string SAccess { get; set; }

        [XmlElement(ElementName = "Type")]
        public string SType { get; set; }

        [XmlElement(ElementName = "Mask")]
        public int Mask { get; set; }

        [XmlElement(ElementName = "Min")]
        public Double? DMin { get; set; }

        [XmlElement(ElementName = "Max")]
        public Double? DMax { get; set; }

        [XmlElement(ElementName = "Unit")]
        public string SUnit { get; set; }

        [XmlElement(ElementName = "ConversionFactor")]
        public double DConversionFactor { get; set; }

        [XmlElement(ElementName = "ConversionOffset")]
        public double DConversionOffset { get; set; }

        [XmlElement(ElementName = "Description")]
        public string SDescription { get; set; }

        [XmlElement(ElementName = "Label")]
        public string SLabel { get; set; }

        [XmlElement(ElementName = "Visible")]
        public bool BlVisible { get; set; }

        [XmlElement(ElementName = "ValueList")]
        public List<CValueListEntry> PValueList { get; set; }
    }

    public class DaliMemoryBank {
        public DaliMemoryBank() {
            PMainEntry = new DaliMemoryBankEntry();
            PEntryList = new List<DaliMemoryBankEntry>();
        }

        [XmlElement(ElementName = "DALIMemoryBankID")]
        public int DaliMemoryBankId { get; set; }

        [XmlElement(ElementName = "MemoryBankID")]
        public int MemoryBankId { get; set; }

        [XmlElement(ElementName = "MainEntry")]
        public DaliMemoryBankEntry PMainEntry { get; set; }

        [XmlElement(ElementName = "EntryList")]
        public List<DaliMemoryBankEntry> PEntryList { get; set; }
    }

    [XmlRoot("MemoryDatabase")]
    public class MemoryBankDb {
        public MemoryBankDb() {
            PDaliMemoryBankList = new List<DaliMemoryBank>();
        }
        [XmlElement(ElementName = "XML_generator_version")]
        public string SXmlGeneratorVersion { get; set; }

        [XmlElement(ElementName = "ParseDate")]
        public string SParseDate { get; set; }

        [XmlElement(ElementName = "Settings")]
        public CXmlSettings XmlSettings { get; set; }

        [XmlElement(ElementName = "SectionList")]
        public List<DaliMemoryBank> PDaliMemoryBankList { get; set; }
    }

    public class CXmlSettings {
        public CXmlSettings() {
            SEndianness = string.Empty;
        }

        [XmlElement(ElementName = "Endianness")]
        public string SEndianness { get; set; }

        public void Clear() {
            SEndianness = string.Empty;
        }
    }

    // Generated by Visual Studio
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Strings {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Strings() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FileHandler.MemoryMap.Strings", typeof(Strings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo ResourceCulture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        internal static string LocalizedText {
            get {
                return ResourceManager.GetString("CollapseCarrot", resourceCulture);
            }
        }
    }
}
