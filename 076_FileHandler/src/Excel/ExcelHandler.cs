using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Globalization;
using Microsoft.Office.Interop.Excel;

namespace FileHandler.Excel {
    public static class ExcelHandler {
        /// <summary>
        /// Write a DataTable into an Excel worksheet
        /// </summary>
        public static Boolean ToExcel(this DataTable data, string filePath, string worksheetName, List<int> columnsAsString = null) {
            try {
                // An existing file is deleted first so SaveAs does not stop on an overwrite
                // prompt; a failure here is rethrown rather than turned into false.
                if (File.Exists(filePath)) {
                    File.Delete(path: filePath);
                }
            } catch (Exception) {
                throw;
            }

            var origCulture = Thread.CurrentThread.CurrentCulture;

            try {
                // Forces en-US while Excel is driven, because interop calls can fail or format
                // differently under other cultures; the finally block restores the caller's
                // culture.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

                Application excel = (Application)Activator.CreateInstance(Marshal.GetTypeFromCLSID(new Guid("00024500-0000-0000-C000-000000000046")));
                var workbook = excel.Workbooks.Add(Type.Missing);
                // Sheets is 1-based in Excel interop, so index 1 is the first sheet of the new
                // workbook.
                Worksheet excelSheet = workbook.Sheets[1];
                excelSheet.Cells.ClearContents();
                excelSheet.Name = worksheetName;


                // Add columns
                for (var c = 1; c < data.Columns.Count + 1; c++) {
                    excelSheet.Cells[1, c] = data.Columns[c - 1].ColumnName;
                }

                // Columns that should be string
                if (columnsAsString != null) {
                    foreach (int column in columnsAsString) {
                        // columnsAsString holds 0-based DataTable indexes, so add one for Excel's
                        // 1-based columns; the text format is set before any rows are written.
                        Range range = excelSheet.Cells[1, column + 1];
                        range.EntireColumn.NumberFormat = "@"; //as text
                    }
                }

                // Add rows

                for (var r = 0; r < data.Rows.Count; r++) {
                    for (var c = 0; c < data.Columns.Count; c++) {
                        // Just explicitly cast everything to string
                        excelSheet.Cells[r + 2, c + 1] = data.Rows[r].ItemArray[c].ToString();
                    }
                }

                workbook.SaveAs(filePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing,
                    XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                workbook.Close(Type.Missing, Type.Missing, Type.Missing);
                excel.Quit();

                return true;

            } catch {
                // Any failure while driving Excel is reported only as false, and Excel is not quit
                // on that path.
                return false;

            } finally {
                Thread.CurrentThread.CurrentCulture = origCulture;
            }
        }

        
    }
}
