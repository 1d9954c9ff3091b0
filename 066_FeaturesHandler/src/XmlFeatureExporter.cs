/*
 * Writes a list of feature items to an XML file. Export checks the path, starts a new document,
 * builds the element tree from the items and then saves it, with each step using the shared
 * document field. Every top-level item becomes a child of one root element, and nested ItemValues
 * are turned into nested elements by recursion. Leaves hold their ItemValue as text. Items are
 * renamed in place before they are written, so the caller's objects are changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using FeaturesHandler.Export.FileHandler;
using FeatureGenerics.ViewModel;
using System.Linq;
using System.Text;
using FeaturesHandler.ViewModel;
using Utility;

internal class XmlFeatureExporter : ISerializedFeatureItemDataExporter
{
    /// <summary>
    /// Replaced on every Export; both CreateFeatureXML overloads that lack a document parameter
    /// expect it to be set first.
    /// </summary>
    XmlDocument _savefile;

    public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFile)
    {
        if (!Utility.String.IsValidFilePath(exportFile))
        {
            throw new ArgumentException(Languages.Properties.Resources.EXCEPTION_VALIDFILEPATH);
        }
        
        // A fresh document is needed each time, because XmlDocument rejects a second root element
        // on a later export.
        CreateXMLDocument();

        CreateFeatureXML(serializedFeatureItemDatas);
        CreateFeatureXML(exportFile);
    }

    private void CreateXMLDocument()
    {
        _savefile = new XmlDocument();
    }

    private void CreateFeatureXML(List<SerializedFeatureItemData> data)
    {
        XmlElement root = _savefile.CreateElement(Languages.Properties.Resources.XMLTAG_ACTILUME);
        _savefile.AppendChild(root);

        foreach (SerializedFeatureItemData itemData in data)
        {
            XmlNode lightFixtureNameXml = _savefile.CreateElement(ItemNameWithoutSpace(itemData.ItemName));
            root.AppendChild(lightFixtureNameXml);

            foreach (SerializedFeatureItemData singleNameItemData in itemData.ItemValues)
            {
                // Renaming before CreateElement makes the new names appear in the XML.
                RenameMinDimTo10VIfNecessary(singleNameItemData);
                var xmlNode = _savefile.CreateElement(ItemNameWithoutSpace(singleNameItemData.ItemName));
                // The recursive overload adds a second element of the same name inside xmlNode, so
                // each entry comes out as an element wrapping a same-named element.
                lightFixtureNameXml.AppendChild(CreateFeatureXML(_savefile, xmlNode, singleNameItemData));
            }
        }

        // With exactly one top-level item, an empty element with that item's name is added to the
        // root after its filled element.
        if (data.Count == 1)
        {
            var scheduleName = _savefile.CreateElement(ItemNameWithoutSpace(data.ToList()[0].ItemName));
            root.AppendChild(scheduleName);
        }
    }

    private XmlNode CreateFeatureXML(XmlDocument document, XmlNode nodeToExtend, SerializedFeatureItemData data)
    {
        XmlNode node;

        // Items with children recurse; only childless items get text.
        if (data.ItemValues.Count > 0)
        {
            node = document.CreateElement(ItemNameWithoutSpace(data.ItemName));
            nodeToExtend.AppendChild(node);

            foreach (var item in data.ItemValues)
            {
                var xmlNode = document.CreateElement(ItemNameWithoutSpace(item.ItemName));
                node.AppendChild(CreateFeatureXML(document, xmlNode, item));
            }
        }
        else
        {
            node = document.CreateElement(ItemNameWithoutSpace(data.ItemName));
            // Trailing NUL characters are removed because they are not legal XML characters.
            node.InnerText = data.ItemValue.TrimEnd('\0');
            nodeToExtend.AppendChild(node);
        }

        return node;
    }

    private void CreateFeatureXML(string exportFilePath)
    {
        // An extension is added only when the path has none.
        if (string.IsNullOrEmpty(Path.GetExtension(exportFilePath)))
        {
            exportFilePath += Languages.Properties.Resources.EXPORT_DEVICE_FILEEXTENSION;
        }

        string directory = Path.GetDirectoryName(exportFilePath);

        // A bare file name gives an empty directory, so the file is saved relative to the current
        // directory.
        if (!string.IsNullOrEmpty(directory))
        {
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        _savefile.Save(exportFilePath);
    }

    /// <summary>
    /// Splits on single spaces and joins the parts. For example, "a  10 b" gives "a", "", "10" and
    /// "b". The empty part is dropped, "10" is kept unchanged because it starts with a digit, and
    /// the other parts go through ToUpperFirstLetter.
    /// </summary>
    private string ItemNameWithoutSpace(string name)
    {

        var names = name.Split(' ');

        var sb = new StringBuilder();

        int index = 0;

        while (index < names.Length)
        {
            var subName = names[index];

            if (!string.IsNullOrEmpty(subName))
            {
                var subNameTemp = subName;
                if (!Char.IsDigit(subName[0]))
                {
                    subNameTemp = subName.ToUpperFirstLetter();
                }
                sb.Append(subNameTemp);
            }

            index++;
        }

        return sb.ToString();
    }

    private void RenameMinDimTo10VIfNecessary(SerializedFeatureItemData itemData)
    {
        // Runs for every second-level item, replacing the long name wherever it appears inside the
        // item name.
        itemData.ItemName = itemData.ItemName.Replace(FeatureSet.MinDimLevelOneToTenVolt.LongName,
            Languages.Properties.Resources.EXPORT_DEVICE_MINDIMVALUE_NAME);

        var minDimLevelItemWithSchedule = GetMinDimLevelItemWithSchedule(itemData);

        if (minDimLevelItemWithSchedule != null)
        {
            RenameMinDimTo10VValues(minDimLevelItemWithSchedule);
        }
    }

    /// <summary>
    /// Depth-first search. It returns the item itself if its name matches and its first child is
    /// the schedule entry, otherwise the first match among its descendants in order, or null.
    /// </summary>
    private SerializedFeatureItemData GetMinDimLevelItemWithSchedule(SerializedFeatureItemData serializedFeatureItemData)
    {
        if (serializedFeatureItemData.ItemName.Equals(
            Languages.Properties.Resources.PROFILE_CHECK_MINDIMLEVEL1TO10VIMPORTED) && ItemHasSchedule(serializedFeatureItemData))
        {
            return serializedFeatureItemData;
        }

        if (serializedFeatureItemData.ItemValues.Count == 0)
        {
            return null;
        }

        var firstItemDataWithSchedule = serializedFeatureItemData.ItemValues.Select(itemData => GetMinDimLevelItemWithSchedule(itemData))
                                                                       .FirstOrDefault(itemDataWithSchedule => itemDataWithSchedule != null);
        return firstItemDataWithSchedule;
    }

    private bool ItemHasSchedule(SerializedFeatureItemData itemData)
    {
        if (itemData.ItemValues.Count > 0)
        {
            return itemData.ItemValues[0].ItemName.Equals(
                Languages.Properties.Resources.MINDIMLEVELONETOTENVOLT_ALO_MINDIMLEVEL_FROM_SCHEDULE);
        }

        return false;
    }

    /// <summary>
    /// Each child gets the current index as a suffix and passes it on to its own children. The
    /// index grows only after a child that has children. For children A (leaf), B (children x, y)
    /// and C, the results are A1, B1, x1, y1 and C2.
    /// </summary>
    private void RenameMinDimTo10VValues(SerializedFeatureItemData serializedFeatureItemData, int index = 1)
    {
        foreach (var itemData in serializedFeatureItemData.ItemValues)
        {
            itemData.ItemName += index;
            RenameMinDimTo10VValues(itemData, index);

            if (itemData.ItemValues.Count <= 0)
            {
                continue;
            }

            ++index;
        }
    }
}
