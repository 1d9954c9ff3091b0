/*
 * XML-serializable settings holding the name of the selected interface, which starts out null.
 */
using CommLayerInterface;
using System.Xml.Serialization;

namespace DaliCommunicationModule
{
    public class DaliSettings
    {
        public DaliSettings()
        {
            this.SelectedInterface = null;
        }
        
        [XmlElement(ElementName = "SelectedInterface")]
        public string SelectedInterface { get; set; }

    }
}
