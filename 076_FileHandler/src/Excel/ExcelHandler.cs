/*
 * Writes a DataTable to a new Excel file with ClosedXML: a header row of column names, then every
 * value as its ToString text from row 2 on. The thread culture is set to en-US while writing and
 * restored afterwards. An error deleting an old file propagates, while errors building or saving
 * the workbook return false.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Globalization;
using ClosedXML.Excel;

namespace FileHandler.Excel {
    public static class ExcelHandler {
        /// <summary>
        /// Write a DataTable into an Excel worksheet
        /// </summary>
        public static Boolean ToExcel(this DataTable data, string filePath, string worksheetName, List<int> columnsAsString = null) {
            try {
                if (File.Exists(filePath)) {
                    File.Delete(path: filePath);
                }
            } catch (Exception) {
                throw;
            }

            var origCulture = Thread.CurrentThread.CurrentCulture;

            try {
                // Fixes how values become text below, so a double 1.5 is written as "1.5" rather
                // than "1,5" under a comma-decimal culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                var workbook = new XLWorkbook();
                var excelSheet = workbook.Worksheets.Add(worksheetName);


                // Add columns
                for (var c = 1; c < data.Columns.Count + 1; c++) {
                    excelSheet.Cell(1, c).Value = data.Columns[c - 1].ColumnName;
                }

                // Columns that should be string
                if (columnsAsString != null) {
                    // Indices are zero-based DataTable positions, and worksheet columns start at
                    // 1, so index 0 formats column 1.
                    foreach (int column in columnsAsString) {
                        excelSheet.Column(column + 1).Style.NumberFormat.Format = "@"; //as text
                    }
                }

                // Add rows

                for (var r = 0; r < data.Rows.Count; r++) {
                    for (var c = 0; c < data.Columns.Count; c++) {
                        // Just explicitly cast everything to string
                        excelSheet.Cell(r + 2, c + 1).Value = data.Rows[r].ItemArray[c].ToString();
                    }
                }

                workbook.SaveAs(filePath);
                workbook.Dispose();

                return true;

            } catch {
                // Any failure while writing the workbook is reported only as false.
                return false;

            } finally {
                // Runs on success and failure alike, so the calling thread gets its culture back.
                Thread.CurrentThread.CurrentCulture = origCulture;
            }
        }

        
    }
}
