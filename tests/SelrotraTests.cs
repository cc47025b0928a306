/*
 * xUnit tests for the selrotra exporters and readers and the bstcs workbook extensions. Each test
 * writes new files in the temp folder and reads them back with the library's readers or with NPOI
 * and File directly. It then compares the text of every cell. Test parallelization is disabled for
 * the whole assembly.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using Form = System.Windows.Forms.Form;
using bstcs.Util;
using Newtonsoft.Json.Linq;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using selrotra;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace selrotra.Tests
{
    public class Item
    {
        public int Id { get; set; }
        /// <summary>
        /// Gives Name the caption 名称, which ExportData is expected to use when the JSON has no
        /// entry for it.
        /// </summary>
        [Description("名称")]
        public string Name { get; set; }
        public int Age { get; set; }
    }

    public static class Data
    {
        public static List<Item> Items()
        {
            return new List<Item> { new Item { Id = 1, Name = "a", Age = 10 }, new Item { Id = 2, Name = "b", Age = 20 }, new Item { Id = 3, Name = "c", Age = 30 } };
        }

        public static DataTable Table()
        {
            var dt1 = new DataTable();
            dt1.Columns.Add("Id");
            dt1.Columns.Add("Name");
            dt1.Columns.Add("Age");
            foreach (var item1 in Items())
            {
                // Columns added by name hold strings, so Id and Age are stored as text such as "1"
                // and "10".
                dt1.Rows.Add(item1.Id, item1.Name, item1.Age);
            }
            return dt1;
        }

        public static string NewFile(string strExt)
        {
            // A GUID in "N" format is 32 hex digits with no dashes, so each call names a different
            // file.
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + strExt);
        }

        /// <summary>
        /// Id,Name header and rows 1,a 2,b 3,c, written with NPOI alone
        /// </summary>
        public static string WriteSheet(IWorkbook workbook, string strExt)
        {
            var sheet1 = workbook.CreateSheet("s");
            var lines = new[] { new[] { "Id", "Name" }, new[] { "1", "a" }, new[] { "2", "b" }, new[] { "3", "c" } };
            for (int k = 0; k < lines.Length; k++)
            {
                sheet1.CreateRow(k).CreateCell(0).SetCellValue(lines[k][0]);
                sheet1.GetRow(k).CreateCell(1).SetCellValue(lines[k][1]);
            }
            var strFileName = NewFile(strExt);
            using (var fs1 = File.Create(strFileName))
            {
                workbook.Write(fs1);
            }
            return strFileName;
        }

        public static string[][] Rows(DataTable dt1)
        {
            // Puts the column names first, then each row's values as strings, giving a jagged
            // array that Assert.Equal compares element by element. DBNull prints as an empty
            // string.
            return new[] { dt1.Columns.Cast<DataColumn>().Select(c => c.ColumnName).ToArray() }
                .Concat(dt1.Rows.Cast<DataRow>().Select(r => r.ItemArray.Select(v => v.ToString()).ToArray())).ToArray();
        }
    }

    public class CsvTests
    {
        [Fact]
        public void Datable2Csv_WritesCaptionsRowsUpToMaxLinesWithProgress()
        {
            var strFileName = Data.NewFile(".csv");
            var ls_prog = new List<string>();
            // The asserts show that the trailing 2 caps output at two data rows. They also show
            // that the progress callback receives (n, total) once per row, with n counting from 0.
            var bOK = CsvHelper.Datable2Csv(Data.Table(), strFileName, new JObject { ["Id"] = "编号", ["Name"] = "名称", ["Age"] = "年龄" }, (n, total) => ls_prog.Add($"{n}/{total}"), true, 2);
            Assert.True(bOK);
            Assert.Equal(new[] { "编号,名称,年龄", "1,a,10", "2,b,20" }, File.ReadAllLines(strFileName));
            Assert.Equal(new[] { "0/2", "1/2" }, ls_prog);

            var dt1 = new DataTable();
            // With no JSON, the column Caption rather than the column name becomes the header.
            // This caption holds a comma, so it must be quoted.
            dt1.Columns.Add("A").Caption = "x,y";
            dt1.Columns.Add("B");
            dt1.Rows.Add("1,5", "say \"hi\"\nbye");
            Assert.True(CsvHelper.Datable2Csv(dt1, strFileName, null, (n, total) => { }));
            // A field with a comma, a quote or a newline is wrapped in quotes, and inner quotes
            // are doubled. The \n stays inside the quoted field, and each record ends with
            // Environment.NewLine.
            Assert.Equal("\"x,y\",B" + Environment.NewLine + "\"1,5\",\"say \"\"hi\"\"\nbye\"" + Environment.NewLine, File.ReadAllText(strFileName));
            // Reading back with a header line undoes the quoting, including the newline inside a
            // field, so the round trip returns the original caption and values.
            Assert.Equal(new[] { new[] { "x,y", "B" }, new[] { "1,5", "say \"hi\"\nbye" } }, Data.Rows(CsvHelper.Csv2DateTable(strFileName, true)));
        }

        [Fact]
        public void Csv2DateTable_WithAndWithoutHeadLine()
        {
            var strFileName = Data.NewFile(".csv");
            File.WriteAllLines(strFileName, new[] { "Id,Name", "1,a", "2,b" });
            Assert.Equal(new[] { new[] { "Id", "Name" }, new[] { "1", "a" }, new[] { "2", "b" } }, Data.Rows(CsvHelper.Csv2DateTable(strFileName, true)));
            // Without a head line, the header text becomes the first data row, giving three rows
            // instead of two.
            var dt1 = CsvHelper.Csv2DateTable(strFileName, false);
            Assert.Equal(3, dt1.Rows.Count);
            Assert.Equal(new object[] { "Id", "Name" }, dt1.Rows[0].ItemArray);
            // Opening with FileShare.None succeeds only if the reader has released its handle. The
            // empty block just closes the file again.
            using (File.Open(strFileName, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }

            File.WriteAllLines(strFileName, new[] { "Id,Name", "1,a,x" });
            // A data row longer than the header keeps its extra value, because the table gains a
            // third column for x.
            Assert.Equal(new object[] { "1", "a", "x" }, CsvHelper.Csv2DateTable(strFileName, true).Rows[0].ItemArray);
        }
    }

    public class ExportTests
    {
        [Fact]
        public void ExportData_CaptionsFromJsonThenDescriptionThenName_AndUnknownFieldFails()
        {
            var strFileName = Data.NewFile(".xlsx");
            using (var formHost = new Form())
            {
                // The headers check the caption order: 编号 comes from the JSON for Id, 名称 from
                // Item's Description for Name, and the bare name for Age. A field Item lacks makes
                // ExportData return false instead of throwing.
                Assert.True(NPOIExportHelpEx.ExportData(formHost, strFileName, Data.Items(), new List<string> { "Id", "Name", "Age" }, "数据", new JObject { ["Id"] = "编号" }, false));
                Assert.False(NPOIExportHelpEx.ExportData(formHost, Data.NewFile(".xlsx"), Data.Items(), new List<string> { "Id", "Nope" }, bPopup: false));
            }
            var rows = Data.Rows(UtilRead.ReadFromFile(strFileName));
            Assert.Equal(new[] { "编号", "名称", "Age" }, rows[0]);
            Assert.Equal(new[] { "3", "c", "30" }, rows[3]);
        }

        [Fact]
        public void ExportDataByDataTable_ChosenColumnsUnderTheirHeaders_AndUnknownExtensionThrows()
        {
            var strFileName = Data.NewFile(".xls");
            var ls_prog = new List<int>();
            // The callback records n, and the assert shows 1, 2, 3. This counts from 1, unlike the
            // progress in Datable2Csv.
            NPOIExportHelpEx.ExportDataByDataTable(strFileName, Data.Table(), new List<string> { "Name", "Age" }, actProg: (n, total) => ls_prog.Add(n));
            // Only the chosen columns are written, under their column names, and the .xls file
            // reads back with its values as text.
            Assert.Equal(new[] { new[] { "Name", "Age" }, new[] { "a", "10" }, new[] { "b", "20" }, new[] { "c", "30" } }, Data.Rows(UtilRead.ReadFromFile(strFileName)));
            Assert.Equal(new[] { 1, 2, 3 }, ls_prog);
            // An extension other than xlsx or xls throws ThrowFieldObject, both through
            // ExportDataByDataTable and from CreateWorkBook directly.
            Assert.Throws<ThrowFieldObject>(() => NPOIExportHelpEx.ExportDataByDataTable(Data.NewFile(".doc"), Data.Table(), new List<string> { "Name" }));
            Assert.Throws<ThrowFieldObject>(() => WorkbookHelper.CreateWorkBook(".doc"));
        }

        [Fact]
        public void ExportHelperEx_WritesChosenColumnsWithCaptions_AndUnknownExtensionAsXlsx()
        {
            var jsnCaptions = new JObject { ["Name"] = "名称" };
            var ls_fields = new List<string> { "Name", "Age" };
            var strCsv = Data.NewFile(".csv");
            var strXlsx = Data.NewFile(".xlsx");
            var strOther = Data.NewFile(".dat");
            var ls_items = Data.Items();
            ls_items[0].Name = "a,b";
            using (var formHost = new Form())
            {
                Assert.True(ExportHelperEx.ExportData(formHost, strCsv, ls_items, ls_fields, jsnCaptions, false));
                Assert.True(ExportHelperEx.ExportData(formHost, strXlsx, Data.Items(), ls_fields, jsnCaptions, false));
                // .dat is not a known type, and the last assert shows the file is saved under the
                // given name with .xlsx appended.
                Assert.True(ExportHelperEx.ExportData(formHost, strOther, Data.Items(), ls_fields, jsnCaptions, false));
                Assert.Empty(formHost.Controls);
            }
            // Only Name is captioned, so Age keeps its property name. The first value is quoted
            // because it contains a comma.
            Assert.Equal(new[] { "名称,Age", "\"a,b\",10", "b,20", "c,30" }, File.ReadAllLines(strCsv));
            var rows = Data.Rows(UtilRead.ReadFromFile(strXlsx));
            Assert.Equal(new[] { "名称", "Age" }, rows[0]);
            Assert.Equal(new[] { "a", "10" }, rows[1]);
            Assert.True(File.Exists(strOther + ".xlsx"));
        }
    }

    public class ReadTests
    {
        [Fact]
        public void ReadFromFile_ExcelCsvAndText()
        {
            var expected = new[] { new[] { "Id", "Name" }, new[] { "1", "a" }, new[] { "2", "b" }, new[] { "3", "c" } };
            // Sheets built directly with NPOI in both workbook formats must read back to the same
            // header and rows as the CSV and tab-separated text files.
            Assert.Equal(expected, Data.Rows(UtilRead.ReadFromFile(Data.WriteSheet(new XSSFWorkbook(), ".xlsx"))));
            Assert.Equal(expected, Data.Rows(UtilRead.ReadFromFile(Data.WriteSheet(new HSSFWorkbook(), ".xls"))));
            var strCsv = Data.NewFile(".csv");
            File.WriteAllLines(strCsv, expected.Select(l => string.Join(",", l)));
            Assert.Equal(expected, Data.Rows(UtilRead.ReadFromFile(strCsv)));
            var strTxt = Data.NewFile(".txt");
            File.WriteAllLines(strTxt, expected.Select(l => string.Join("\t", l)));
            // For .txt the tab separator is passed explicitly. The true says the first line holds
            // headers, and with false every line is data under Column1 and Column2.
            Assert.Equal(expected, Data.Rows(UtilRead.ReadFromFile(strTxt, true, "\t")));
            using (File.Open(strTxt, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
            {
            }
            File.WriteAllLines(strTxt, new[] { "1\t1", "2\t2" });
            Assert.Equal(new[] { new[] { "Column1", "Column2" }, new[] { "1", "1" }, new[] { "2", "2" } }, Data.Rows(UtilRead.ReadFromFile(strTxt, false, "\t")));
        }

        [Fact]
        public void ReadFromFile_RowLongerThanFirstLine_KeepsAllRowsAndValues()
        {
            var strTxt = Data.NewFile(".txt");
            File.WriteAllLines(strTxt, new[] { "Id\tName", "1\ta\tx", "2\tb" });
            // The extra field in the first data row adds a column named Column1. The shorter later
            // row leaves that cell DBNull, which Data.Rows prints as "".
            Assert.Equal(new[] { new[] { "Id", "Name", "Column1" }, new[] { "1", "a", "x" }, new[] { "2", "b", "" } }, Data.Rows(UtilRead.ReadFromFile(strTxt, true, "\t")));
            var wk1 = new XSSFWorkbook();
            var sheet1 = wk1.CreateSheet("s");
            sheet1.CreateRow(0).CreateCell(0).SetCellValue("Id");
            // Row 1 has only its second cell and row 2 only its first, so values must be placed by
            // cell index. Missing cells read back empty, and column B, with no header text, is
            // named Column1.
            sheet1.CreateRow(1).CreateCell(1).SetCellValue("a");
            sheet1.CreateRow(2).CreateCell(0).SetCellValue("2");
            var strXlsx = Data.NewFile(".xlsx");
            using (var fs1 = File.Create(strXlsx))
            {
                wk1.Write(fs1);
            }
            Assert.Equal(new[] { new[] { "Id", "Column1" }, new[] { "", "a" }, new[] { "2", "" } }, Data.Rows(UtilRead.ReadFromFile(strXlsx)));
        }

        [Fact]
        public void ReadFromFile_ExcelStopsAtMaxLines_AndMissingFileDoesNotThrow()
        {
            // The fourth argument caps the rows read, giving 2 data rows out of the 3 in the
            // sheet.
            Assert.Equal(2, UtilRead.ReadFromFile(Data.WriteSheet(new XSSFWorkbook(), ".xlsx"), true, ",", 2).Rows.Count);
            var dt1 = UtilRead.ReadFromFile(Data.NewFile(".csv"));
            // A file that does not exist may give either null or an empty table. The test only
            // requires that no exception is thrown.
            Assert.True(dt1 == null || dt1.Rows.Count == 0);
        }

        [Fact]
        public void OpenWorkBook_XlsxAndXls_OpenXSSF_GetSheetEx()
        {
            var strXlsx = Data.WriteSheet(new XSSFWorkbook(), ".xlsx");
            var strXls = Data.WriteSheet(new HSSFWorkbook(), ".xls");
            Assert.NotNull(WorkbookHelper.OpenWorkBook(strXlsx));
            Assert.Equal("c", WorkbookHelper.OpenWorkBook(strXls).GetSheetAt(0).GetRow(3).GetCell(1).StringCellValue);
            Assert.Equal("b", WorkbookHelper.OpenXSSF(strXlsx).GetSheetAt(0).GetRow(2).GetCell(1).StringCellValue);
            Assert.Equal("a", Workbook_Extensions_Utility.GetSheetEx(strXls).GetRow(1).GetCell(1).StringCellValue);
            Assert.Throws<ThrowFieldObject>(() => WorkbookHelper.OpenXSSF(Data.NewFile(".xlsx")));
        }
    }

    public class StyleTests
    {
        [Fact]
        public void GetHeadCellStyle_FillsGreenInXlsAndXlsx()
        {
            var wkXls = new HSSFWorkbook();
            var styleXls = wkXls.GetHeadCellStyle();
            Assert.Equal(FillPattern.SolidForeground, styleXls.FillPattern);
            // In .xls the fill colour is an index into the custom palette, so it is looked up to
            // compare RGB bytes. In .xlsx the colour object carries its RGB directly.
            Assert.Equal(new byte[] { 0x92, 0xD0, 0x50 }, wkXls.GetCustomPalette().GetColor(styleXls.FillForegroundColor).RGB);
            var styleXlsx = new XSSFWorkbook().GetHeadCellStyle();
            Assert.Equal(new byte[] { 0x92, 0xD0, 0x50 }, ((XSSFColor)styleXlsx.FillForegroundColorColor).RGB);
            Assert.Equal(HorizontalAlignment.Center, styleXlsx.Alignment);
            Assert.Equal(BorderStyle.Thin, styleXlsx.BorderTop);
        }

        [Fact]
        public void DataAndTextStyles_HaveTheirFormats()
        {
            var wk1 = new XSSFWorkbook();
            // "@" is Excel's text format. It is expected for string and for the default data
            // style, and General is expected for int.
            Assert.Equal("@", wk1.GetDataCellStyle(typeof(string)).GetDataFormatString());
            Assert.Equal("General", wk1.GetDataCellStyle(typeof(int)).GetDataFormatString());
            Assert.Equal("@", wk1.GetDataCellStyle().GetDataFormatString());
            Assert.Equal("@", wk1.GetTextStyle().GetDataFormatString());
        }
    }

    public class SheetTests
    {
        [Fact]
        public void SheetExtensions_FilterAutoSizeAndRowCount()
        {
            var wk1 = new XSSFWorkbook();
            var sheet1 = (XSSFSheet)wk1.CreateSheetEx("s");
            Assert.Equal(0, sheet1.GetRealRowCount());
            var rowHead = sheet1.CreateRow(0);
            rowHead.CreateCell(0).SetCellValue("Id");
            rowHead.CreateCell(1).SetCellValue("Name");
            rowHead.CreateCell(2).SetCellValue("Age");
            sheet1.CreateRow(1).CreateCell(1).SetCellValue(new string('x', 40));
            sheet1.CreateRow(2).CreateCell(0).SetCellValue("1");
            Assert.Equal(3, sheet1.GetRealRowCount());
            sheet1.SetAutoFilterEx();
            // The filter spans the header row across the used columns, A to C, read from the raw
            // worksheet object.
            Assert.Equal("A1:C1", sheet1.GetCTWorksheet().autoFilter.@ref);
            sheet1.SetAutoSizeColumnEx();
            // Column widths are in 1/256 of a character, so 40 * 256 means 40 characters. Column
            // B, holding the 40-character text, must reach that width, and column A must stay
            // under it.
            Assert.True(sheet1.GetColumnWidth(1) >= 40 * 256);
            Assert.True(sheet1.GetColumnWidth(0) < 40 * 256);
        }
    }
}
