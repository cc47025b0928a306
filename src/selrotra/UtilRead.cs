/*
 * Loads the first sheet of an Excel file, a CSV file or a separator-delimited text file into a
 * DataTable whose cells are all strings. ReadFromFile picks the reader from the file name and
 * catches exceptions. The Excel path goes through ReadExcelFile, CSV through
 * CsvHelper.Csv2DateTable, and text through ReadTxtFile. Each reader takes an optional header row
 * that names the columns, treats nMaxLines 0 as no limit, and adds unnamed columns when a later
 * row is longer than the first.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using bstcs.Util;

namespace selrotra
{
    public class UtilRead
    {


        /// <summary>
        /// 读取文件. 
        /// </summary>
        /// <param name="strSrcFileName"></param>
        /// <param name="bHasHeadLine"></param>
        /// <param name="strSEP"></param>
        /// <param name="nMaxLines"></param>
        /// <returns></returns>
        public static System.Data.DataTable ReadFromFile(string strSrcFileName, bool bHasHeadLine = true, string strSEP = ",", int nMaxLines = 0)
        {

            // Stays null when a reader throws, so callers get null for a failed CSV or text read;
            // ReadExcelFile catches its own errors and still returns a table.
            DataTable dt1 = null;
            try
            {
                // Matching is by substring anywhere in the name, and .xlsx is tested first because
                // .xls is contained in it. For example, data.xlsx takes this branch, data.xls the
                // next one, and any name without these or .csv is read as text.
                if (StringExtensions_Util.ExistSubStr(strSrcFileName, ".xlsx"))
                {
                    DebugInfo.Print("读.xlsx");
                    dt1 = UtilRead.ReadXlsxFile(strSrcFileName, bHasHeadLine, nMaxLines);

                }
                else if (StringExtensions_Util.ExistSubStr(strSrcFileName, ".xls"))
                {
                    DebugInfo.Print("读.xls");
                    // Both Excel branches reach ReadExcelFile, which picks XSSF or HSSF again from
                    // the extension.
                    dt1 = UtilRead.ReadXlsxFile(strSrcFileName, bHasHeadLine, nMaxLines);

                }
                else if (StringExtensions_Util.ExistSubStr(strSrcFileName, ".csv"))
                {
                    DebugInfo.Print("读.csv");
                    dt1 = UtilRead.ReadCsvFile(strSrcFileName, bHasHeadLine, nMaxLines);


                }
                else
                {

                    DebugInfo.Print("读.txt");
                    dt1 = UtilRead.ReadTxtFile(strSrcFileName, bHasHeadLine, strSEP, nMaxLines: nMaxLines);

                }

            }
            catch (Exception ex2)
            {
                DebugInfo.Print(ex2);
            }
            return dt1;
        }


        /// <summary>
        /// Excel2007格式
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="bHasHeadLine"></param>
        /// <returns></returns>
        static DataTable ReadXlsxFile(string strFileName, bool bHasHeadLine = true, int nMaxLines = 0)
        {


            return ReadExcelFile(strFileName, bHasHeadLine, nMaxLines);
        }



        DataTable ReadXlsFile(string strFileName, bool bHasHeadLine = true, int nMaxLines = 0)
        {
            return ReadExcelFile(strFileName, bHasHeadLine, nMaxLines);
        }


        /// <summary>
        /// 
        /// Excel2007格式,Excel2003格式
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="bHasHeadLine"></param>
        /// <returns></returns>
        static DataTable ReadExcelFile(string strFileName, bool bHasHeadLine = true, int nMaxLines = 0)
        {


            var dt1 = new DataTable();
            try
            {
                // FileShare.ReadWrite lets the file be read while another program has it open for
                // writing, and the whole workbook is loaded into memory before the stream closes.
                IWorkbook wk1 = null;
                //Excel2007格式
                using (var fileStream = new FileStream(strFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                   
                    if (FileExtType.IsXLSX(strFileName))
                    {
                        //Excel2007格式
                        wk1 = new XSSFWorkbook(fileStream);
                    }
                    else if (FileExtType.IsXLS(strFileName))
                    {
                       
                        wk1 = new HSSFWorkbook(fileStream);
                    }
                    else
                    {
                        DebugInfo.WriteRed("不能识别的excel后缀名： " + strFileName);
                    }
                  
                    
                }
                if (wk1 == null)
                {
                    // An unrecognized extension gives an empty table with no columns.
                    return dt1;//返回空
                }
                var sheet1 = wk1.GetSheetAt(0);
                if (nMaxLines == 0)
                {
                    nMaxLines = int.MaxValue;
                }
               
                var nRowIndex = 0;
                if (bHasHeadLine)
                {
                    var headRow = sheet1.GetRow(0);
                    var ls_str_cols = new System.Collections.Generic.List<string>();
                    // Header names run from FirstCellNum to LastCellNum - 1, since LastCellNum is
                    // one past the last cell. Missing cells give empty names, and
                    // SetCellType(String) turns numeric or date headers into text so
                    // StringCellValue can be read.
                    for (int j = headRow.FirstCellNum; j < headRow.LastCellNum; j++)
                    {
                        headRow.GetCell(j)?.SetCellType(CellType.String);
                        ls_str_cols.Add(headRow.GetCell(j)?.StringCellValue ?? "");
                    }
                    dt1 = DataTableCreateHelper.CreateDataTable(ls_str_cols);

                    nRowIndex = 1;
                }
                else
                {
                    //让列数一致
                    
                    var nColumn1 = sheet1.GetRow(sheet1.FirstRowNum).LastCellNum;
                 
                    DebugInfo.Write($"表格列数: {nColumn1}, 最后一页的序号: {nColumn1}", "white");
                    // Without a header, the cell count of the first physical row sets the starting
                    // width; longer rows add columns below.
                    dt1 = DataTableCreateHelper.CreateDataTable(nColumn1, null);
                    nRowIndex = 0;

                }

                var nStep = 0;
                // Missing rows are skipped and do not count toward the limit, because nStep counts
                // only rows added. Example: with a header and nMaxLines 2, sheet rows 1 and 2 are
                // added, and the loop stops on reaching row 3.
                for (int i = nRowIndex; i <= sheet1.LastRowNum; i++)
                {
                    var row1 = sheet1.GetRow(i);
                    if (row1 == null)
                    {
                        continue;
                    }
                    if (nStep >= nMaxLines)
                    {
                        break;
                    }

                    while (dt1.Columns.Count < row1.LastCellNum)
                    {
                        dt1.Columns.Add();
                    }
                    DataRow dr1 = dt1.NewRow();


                    for (int j = 0; j < row1.LastCellNum; j++)
                    {
                        // SetCellType converts the cell in the loaded workbook itself; blank or
                        // missing cells come through as empty strings.
                        row1.GetCell(j)?.SetCellType(CellType.String);
                        DebugInfo.WriteYellow($"nRowId=[{i}], nColId=[{j}], value=[{row1.GetCell(j)?.StringCellValue}]");
                        dr1[j] = row1.GetCell(j)?.StringCellValue ?? "";
                    }
                    dt1.Rows.Add(dr1);
                    nStep++;
                }


            }
            catch (Exception ex)
            {
                DebugInfo.TracePrint(ex);

            }
            return dt1;

        }

        /// <summary>
        /// 读取.csv文件
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="bHasHeadLine"></param>
        /// <returns></returns>
        public static DataTable ReadCsvFile(string strFileName, bool bHasHeadLine = false, int nMaxLines = 0)
        {

            // The header default here is false, unlike ReadFromFile's true, and the limit counts
            // the header line as in CsvHelper.
            return CsvHelper.Csv2DateTable(strFileName, bHasHeadLine, nMaxLines);
        }


        /// <summary>
        /// 如果是xlss,只能导出excel保存的为txt的，其他报错
        /// </summary>
        /// <param name="strFileName"></param>
        /// <param name="bHasHeadLine"></param>
        /// <param name="strSEP"></param>
        /// <returns></returns>
        public static DataTable ReadTxtFile(string strFileName, bool bHasHeadLine = false, string strSEP = ",", int nMaxLines = 0)
        {

            // Each physical line from ReadLine is one record, split by CutBy on strSEP; no quote
            // handling happens here.
            var dt1 = new DataTable();

            if (nMaxLines == 0)
            {
                nMaxLines = int.MaxValue;
            }
            using (var fio = new System.IO.StreamReader(strFileName, Encoding.UTF8, false))
            {
                int nRowIndex = -1;
                fio.Peek();
                // The loop ends when Peek reports end of file; the Peek before it only reads
                // ahead, and its result is not used.
                while (fio.Peek() > 0)
                {
                    nRowIndex++;
                    var ls1 = fio.ReadLine();

                    var arrs1 = ls1.CutBy(strSEP);
                    if (nRowIndex == 0)
                    {
                        if (bHasHeadLine)
                        {
                            dt1 = DataTableCreateHelper.CreateDataTable(arrs1.ToList());
                            continue;

                        }
                        else
                        {
                            dt1 = DataTableCreateHelper.CreateDataTable(arrs1.Length, null);
                        }
                    }

                    //第1行数据后

                    if (nRowIndex >= nMaxLines)
                    {
                        break;
                    }

                    while (dt1.Columns.Count < arrs1.Length)
                    {
                        dt1.Columns.Add();
                    }
                    DataRow newRow = dt1.NewRow();

                    for (int i = 0; i < arrs1.Length; i++)
                    {
                        newRow[i] = arrs1[i];
                    }
                    dt1.Rows.Add(newRow);
                }
            }

            return dt1;
        }

    }
}
