using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using FeatureGenerics.ViewModel;
using Utility;
using Languages;

namespace WorkflowDataHandler
{
    /// <summary>
    /// Builds a tree with a "Commissioning" root, one element per top-level item, and one nested
    /// element per value. Each Export call replaces the document kept in _savefile, so an instance
    /// holds only its latest export.
    /// </summary>
    public class SerializedFeatureItemDataXmlExporter : ISerializedFeatureItemDataExporter
    {
        private XmlDocument _savefile;
        public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath)
        {
            if (!Utility.String.IsValidFilePath(exportFilePath))
                throw new ArgumentException(Strings.FeatureHandler_InvalidFilePath);

            // The document must be new before the tree is built: appending a second root to an
            // existing XmlDocument throws.
            CreateNewDocument();
            CreateNewDocument(serializedFeatureItemDatas);
            SaveFile(exportFilePath);
        }

        /// <summary>
        ///  Method to save .xml file data as XmlNodeList, which can be used later on for serialization.
        /// </summary>
        /// <param name="serializedFeatureItemDatas">Data to be saved</param>
        /// <returns>The datafile as a XmlNodeList</returns>
        public XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            CreateNewDocument();
            XmlNode mainNode = _savefile.CreateElement("Commissioning");
            _savefile.AppendChild(mainNode);

            foreach (var data in serializedFeatureItemDatas)
            {
                XmlNode itemNode = _savefile.CreateElement(FormatName(data.ItemName));
                mainNode.AppendChild(itemNode);

                foreach (var value in data.ItemValues)
                {
                    XmlNode nodeToAdd = _savefile.CreateElement(FormatName(value.ItemName));
                    itemNode.AppendChild(SetMembersWithData(_savefile, nodeToAdd, value));
                }
            }

            // Returns the root's children, not the root itself. The nodes still belong to
            // _savefile, so another document must import them before appending.
            return mainNode.ChildNodes;
        }

        private void CreateNewDocument()
        {
            _savefile = new XmlDocument();
        }

        private void CreateNewDocument(List<SerializedFeatureItemData> data)
        {
            XmlNode mainNode = _savefile.CreateElement("Commissioning");

            _savefile.AppendChild(mainNode);

            foreach (var item in data)
            {
                XmlNode nodeToAdd;

                XmlNode node = _savefile.CreateElement(FormatName(item.ItemName));
                foreach (var value in item.ItemValues)
                {
                    nodeToAdd = _savefile.CreateElement(FormatName(value.ItemName));
                    node.AppendChild(SetMembersWithData(_savefile, nodeToAdd, value));
                }
                mainNode.AppendChild(node);
            }
        }

        /// <summary>
        /// Recurses into values that have children. The element returned is first appended to
        /// nodeToExtend, and the caller's AppendChild moves it out again, so each value appears
        /// once, e.g. &lt;Speed&gt;5&lt;/Speed&gt;.
        /// </summary>
        private XmlNode SetMembersWithData(XmlDocument document, XmlNode nodeToExtend, SerializedFeatureItemData data)
        {
            XmlElement elem;

            if (data.ItemValues.Count > 0)
            {
                elem = document.CreateElement(FormatName(data.ItemName));
                nodeToExtend.AppendChild(elem);
                foreach (var item in data.ItemValues)
                {
                    XmlNode item2 = document.CreateElement(FormatName(item.ItemName));
                    elem.AppendChild(SetMembersWithData(document, item2, item));
                }
            }
            else
            {
                elem = document.CreateElement(FormatName(data.ItemName));
                nodeToExtend.AppendChild(elem);
                // Trailing NUL characters are stripped, since XmlDocument rejects '\0' in text
                // when saving.
                elem.InnerText = data.ItemValue.TrimEnd('\0');

            }

            return elem;
        }

        private void SaveFile(string exportFilePath)
        {
            // Set default extension to .xml
            if (string.IsNullOrEmpty(Path.GetExtension(exportFilePath)))
            {
                // A path without an extension gets ".xml" added; any existing extension is left as
                // it is.
                exportFilePath += ".xml";
            }

            var filePathRoot = Path.GetDirectoryName(exportFilePath);

            // Prevent errors in case directory does not exist
            if (string.IsNullOrEmpty(filePathRoot) == false && Directory.Exists(filePathRoot) == false)
            {
                Directory.CreateDirectory(filePathRoot);
            }

            _savefile.Save(exportFilePath);
        }

        /// <summary>
        /// Turns an item name into an element name. For example, "_max_level[]" becomes
        /// "GlobalMaxLevelList" and "dim_curve" or "Dim curve" becomes "DimCurve". Each part is
        /// capitalised unless the name starts with a digit, in which case the parts are joined as
        /// they are. The result is not otherwise checked, so a leading digit makes CreateElement
        /// throw, and an empty name returns an empty string.
        /// </summary>
        private string FormatName(string name)
        {
            // Handle collections
            string formattedName = string.Empty;
            if (name.Contains(@"[]"))
            {

                // "[]" becomes "List" before the split, so "[]" at the end joins the last part.
                string nameFirstPart = name.Replace(@"[]", @"List");

                if (nameFirstPart.StartsWith("_"))
                {
                    // Only the first leading underscore is replaced; "__x" becomes "Global_x",
                    // whose split gives the parts "Global" and "x".
                    nameFirstPart = "Global" + nameFirstPart.Remove(0, 1);
                }
                string[] nameSplitted = nameFirstPart.Split('_', ' ');

                int i = 0;

                while (i < nameSplitted.Length)
                {
                    var part = nameSplitted[i];
                    if (!string.IsNullOrEmpty(nameFirstPart) && Char.IsDigit(nameFirstPart[0]))
                    {
                        formattedName += part;
                    }
                    else
                    {
                        formattedName += Utility.String.ToUpperFirstLetter(part);

                    }
                    i++;
                }
            }
            else
            {
                string nameWithGlobals = name;
                if (nameWithGlobals.StartsWith("_"))
                {
                    nameWithGlobals = "Global" + nameWithGlobals.Remove(0, 1);
                }
                string[] nameSplitted = nameWithGlobals.Split('_', ' ');


                int i = 0;

                while (i < nameSplitted.Length)
                {
                    var part = nameSplitted[i];
                    if (!string.IsNullOrEmpty(nameWithGlobals))
                    {
                        if (Char.IsDigit(nameWithGlobals[0]))
                        {
                            formattedName += part;
                        }
                        else
                        {
                            formattedName += Utility.String.ToUpperFirstLetter(part);

                        }
                    }
                    i++;
                }
            }

            return formattedName;
        }
    }
}
