/*
 * Flattens serialized feature items into a DataTable and writes it as an Excel sheet. Export makes
 * one row per item, and the AddData overloads recurse through each item's values, so every leaf
 * value lands in a column named after the top-level value that contains it. Columns are created on
 * first use. The table and current row are instance fields shared by these methods.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using FeatureGenerics.ViewModel;
using FeaturesHandler.Export.FileHandler;
using FileHandler.Excel;

internal class ExcelFeatureItemDataExporter : ISerializedFeatureItemDataExporter, IDisposable
{
    private const string SEPARATOR = ", ";
    private const string SHEETNAME = "Sheet1";

    /// <summary>
    /// Row being filled for the current item, reset by Export for each item before AddData runs.
    /// </summary>
    private DataRow _rowUnderProcess;
    private DataTable _result;

    #region ISerializedFeatureItemDataExporter

    public void Export(List<SerializedFeatureItemData> serializedFeatureItemDatas, string exportFile)
    {
        _result = new DataTable();
        foreach (SerializedFeatureItemData serializedFeatureItemData in serializedFeatureItemDatas)
        {
            _rowUnderProcess = _result.NewRow();
            foreach (var serializedItemValue in serializedFeatureItemData.ItemValues)
            {
                AddData(serializedItemValue.ItemName, serializedItemValue);
            }
            _result.Rows.Add(_rowUnderProcess);
        }
        SaveToExcelFile(exportFile);
    }

    #endregion ISerializedFeatureItemDataExporter

    #region IDisposable

    public void Dispose()
    {
        Dispose(true);
    }

    /// <summary>
    /// Only the table holds disposable state; it is null if Export never ran.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (_result != null)
                _result.Dispose();
        }
    }

    #endregion IDisposable

    private void SaveToExcelFile(string filePath)
    {
        // A path without extension gets ".xls", so "out/report" becomes "out/report.xls".
        if (string.IsNullOrEmpty(Path.GetExtension(filePath)))
        {
            filePath = filePath + ".xls";
        }

        string directory = Path.GetDirectoryName(filePath);
        // An empty directory part means the current directory, which needs no creation.
        if (string.IsNullOrEmpty(directory) == false && Directory.Exists(directory) == false)
            Directory.CreateDirectory(directory);

        // Write out flat excel file
        ExcelHandler.ToExcel(_result, filePath, "Sheet1");
    }

    /// <summary>
    /// The while loop runs at most once and acts as a leaf check. For example, a top-level "Color"
    /// whose children are "Red"=1 and "Blue"=2 gives column Color "Red: 1, Blue: 2", and deeper
    /// grandchildren still go into Color.
    /// </summary>
    private void AddData(string itemName, SerializedFeatureItemData serializedFeatureItemData, bool addItemName = false)
    {
        // Create flat data
        while (serializedFeatureItemData.ItemValues.Count == 0)
        {
            string columnName = itemName;
            if (string.IsNullOrEmpty(columnName))
            {
                columnName = serializedFeatureItemData.ItemName;
            }
            if (_result.Columns.Contains(columnName) == false) _result.Columns.Add(columnName);
            // An unset cell holds DBNull, whose text is empty, so only later values get the
            // separator.
            if (string.IsNullOrEmpty(_rowUnderProcess[columnName].ToString()) == false)
                _rowUnderProcess[columnName] += SEPARATOR;
            if (addItemName) _rowUnderProcess[columnName] += serializedFeatureItemData.ItemName + ": ";
            _rowUnderProcess[columnName] += serializedFeatureItemData.ItemValue;
            return;
        }
        AddData(itemName, serializedFeatureItemData.ItemValues);
    }

    private void AddData(string featureName, IEnumerable<SerializedFeatureItemData> serializedFeatureItemDatas)
    {
        foreach (SerializedFeatureItemData serializedFeatureItemData in serializedFeatureItemDatas)
        {
            AddData(featureName, serializedFeatureItemData, true);
        }
    }
}
