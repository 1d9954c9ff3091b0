using System.Collections.Generic;
using System.Data;
using System.IO;
using ClosedXML.Excel;
using FileHandler.Excel;
using Xunit;

namespace Tests.FileHandler
{
    public class ExcelHandlerTests
    {
        [Fact]
        public void ExportsADataTableToXlsx()
        {
            var path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xlsx");
            File.WriteAllText(path, "old");
            var table = new DataTable();
            table.Columns.Add("Code");
            table.Columns.Add("Level", typeof(int));
            table.Rows.Add("007", 42);

            Assert.True(table.ToExcel(path, "Sheet1", new List<int> { 0 }));

            using (var workbook = new XLWorkbook(path))
            {
                var sheet = workbook.Worksheet("Sheet1");
                Assert.Equal("Code", sheet.Cell(1, 1).GetString());
                Assert.Equal("Level", sheet.Cell(1, 2).GetString());
                Assert.Equal("007", sheet.Cell(2, 1).GetString());
                Assert.Equal("42", sheet.Cell(2, 2).GetString());
                Assert.Equal("@", sheet.Column(1).Style.NumberFormat.Format);
            }
            File.Delete(path);
        }
    }
}
