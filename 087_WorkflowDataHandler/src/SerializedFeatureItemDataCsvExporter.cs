/*
 * Writes a list of feature items as a CSV file of three rows: item names, then units, then values.
 * Export resets three string buffers kept in instance fields, lets the recursive
 * AddSerializedFeatureItemData append cells to each, and then writes them out in that order.
 */
using FeatureGenerics.ViewModel;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace WorkflowDataHandler
{
    public class SerializedFeatureItemDataCsvExporter : ISerializedFeatureItemDataExporter
    {
        private const string FILE_EXTENSION = ".csv";
        private const char SEPARATOR = ',';
        private string _nameHeader;
        private string _unitHeader;
        private string _data;

        public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFilePath)
        {
            _nameHeader = string.Empty;
            // The .csv extension is always appended, so a path that already ends in .csv becomes
            // name.csv.csv.
            string csvExportFilePath = String.Format("{0}{1}", exportFilePath, FILE_EXTENSION);
            _unitHeader = string.Empty;
            _data = string.Empty;

            AddSerializedFeatureItemData(string.Empty, serializedFeatureItemDatas);

            // Passing false overwrites any existing file, and Encoding.UTF8 makes the writer emit
            // a byte order mark.
            using (StreamWriter streamWriter = new StreamWriter(csvExportFilePath, false, Encoding.UTF8))
            {
                // Every row ends with a trailing separator, because each cell is appended with a
                // comma after it.
                streamWriter.WriteLine(_nameHeader);
                streamWriter.WriteLine(_unitHeader);
                streamWriter.WriteLine(_data);
                streamWriter.Close();
            }
        }

        public XmlNodeList Export(List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            // Only file output is offered; the XmlNodeList form of Export is not supported by this
            // exporter.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Walks items depth-first; leaves add one column. Nested items are flattened under the
        /// top-level name only, e.g. group "A" with leaf "x" adds the header cells "A,x,", and the
        /// unit and value rows get an empty cell under "A". Values are not quoted or escaped, so commas inside them split cells.
        /// </summary>
        private void AddSerializedFeatureItemData(string prefix, List<SerializedFeatureItemData> serializedFeatureItemDatas)
        {
            foreach (var serializedFeatureItemData in serializedFeatureItemDatas)
            {
                if (serializedFeatureItemData.ItemValues.Count == 0)
                {
                    var unit = string.IsNullOrEmpty(serializedFeatureItemData.ItemUnit) ? string.Empty : serializedFeatureItemData.ItemUnit;

                    if (string.IsNullOrEmpty(prefix))
                    {
                        _nameHeader = _nameHeader + serializedFeatureItemData.ItemName + SEPARATOR;
                    }
                    else
                    {
                        _nameHeader = _nameHeader + prefix + SEPARATOR + serializedFeatureItemData.ItemName + SEPARATOR;
                        // For example, a leaf "V" with unit "mA" and value 5 under group "Out"
                        // adds "Out,V," to the name row, ",mA," to the unit row and ",5," to the
                        // value row.
                        _unitHeader = _unitHeader + SEPARATOR;
                        _data = _data + SEPARATOR;
                    }
                    _unitHeader = _unitHeader + unit + SEPARATOR;
                    _data = _data + serializedFeatureItemData.ItemValue + SEPARATOR;
                }
                else
                {
                    if (string.IsNullOrEmpty(prefix))
                    {
                        AddSerializedFeatureItemData(serializedFeatureItemData.ItemName, serializedFeatureItemData.ItemValues);
                    }
                    else
                    {
                        // Deeper groups pass the outer prefix on unchanged, so a leaf two levels
                        // down is still labelled with the top-level group name, and its direct
                        // parent's name does not appear.
                        AddSerializedFeatureItemData(prefix, serializedFeatureItemData.ItemValues);
                    }
                }
            }
        }
    }
}
