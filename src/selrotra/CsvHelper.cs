/*
 * Converts between DataTable and UTF-8 CSV text. Datable2Csv writes a header line and then one
 * line per row, quoting fields through ToCsvValue. Csv2DateTable reads records with ReadCsvLine,
 * which undoes that quoting, so commas, quotes and line breaks inside a value survive a round
 * trip. Both methods treat a line limit of 0 as no limit, and the reader adds columns when a
 * record is longer than the first one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using bstcs.Util;
using Newtonsoft.Json.Linq;

namespace selrotra
{
    public static class CsvHelper
    {
        /// <summary>
        /// Returns false instead of throwing when anything fails, including opening the file.
        /// Header texts come from jsnCaptionConf keyed by column name, with an empty string for a
        /// missing key. When jsnCaptionConf is null they come from each column's Caption, and
        /// bUseCaption false writes the raw column names instead.
        /// </summary>
        public static bool Datable2Csv(DataTable dataTable1, string strCsvFileName, JObject jsnCaptionConf, Action<int, int> actProg, bool bUseCaption = true, int nMaxLines = 0)
        {
            try
            {
                var writer1 = new StreamWriter(strCsvFileName, false, Encoding.UTF8);
                var ls_names = new List<string>();
                var ls_captions = new List<string>();
                foreach (DataColumn col1 in dataTable1.Columns)
                {
                    ls_names.Add(col1.ColumnName);
                    if (jsnCaptionConf != null)
                    {
                        ls_captions.Add(jsnCaptionConf.GetStringValue(col1.ColumnName, ""));
                    }
                    else
                    {
                        ls_captions.Add(col1.Caption);
                    }
                }

                var headNames = bUseCaption.IsTrue() ? ls_captions : ls_names;
                writer1.WriteLine(string.Join(",", headNames.Select(ToCsvValue)));

                // 0 means every row; otherwise the count is capped. For example, 500 rows with
                // nMaxLines 100 writes 100 rows and reports progress against nTotal 100.
                if (nMaxLines == 0)
                {
                    nMaxLines = dataTable1.Rows.Count;
                }
                var nTotal = Math.Min(dataTable1.Rows.Count, nMaxLines);
                var strLine = "";
                for (int rowId = 0; rowId < dataTable1.Rows.Count && rowId < nMaxLines; rowId++)
                {
                    // Called before each row with the zero-based row index, so the last call is
                    // (nTotal-1, nTotal); a null callback makes the whole call fail and return
                    // false.
                    actProg(rowId, nTotal);
                    strLine = "";
                    for (int colId = 0; colId < dataTable1.Columns.Count; colId++)
                    {
                        if (colId > 0)
                        {
                            strLine += ",";
                        }
                        // Each cell goes through ToString, so DBNull becomes an empty field, and
                        // it is quoted only when needed.
                        strLine += ToCsvValue(dataTable1.Rows[rowId][colId].ToString());
                    }
                    writer1.WriteLine(strLine);
                }
                writer1.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The limit counts records read including the header line: with a header and nMaxLines 3,
        /// records 1 and 2 become rows. Rows longer than the table add unnamed columns, and shorter
        /// rows leave their trailing cells unset.
        /// </summary>
        public static DataTable Csv2DateTable(string strCsvFileName, bool bHasTblHead = false, int nMaxLines = 0)
        {
            var dt1 = new DataTable();
            if (nMaxLines == 0)
            {
                nMaxLines = int.MaxValue;
            }
            using (var fio = new StreamReader(strCsvFileName, Encoding.UTF8, false))
            {
                int nRowIndex = -1;
                fio.Peek();
                // Stops at end of file; each pass consumes one whole record, which may span
                // several physical lines when a value is quoted.
                while (fio.Peek() > 0)
                {
                    nRowIndex++;
                    string[] arrs1 = ReadCsvLine(fio);
                    if (nRowIndex == 0)
                    {
                        if (bHasTblHead)
                        {
                            dt1 = DataTableCreateHelper.CreateDataTable(arrs1.ToList());
                            continue;
                        }
                        // Without a header, the first record fixes the starting column count and
                        // then falls through to be stored as data.
                        dt1 = DataTableCreateHelper.CreateDataTable(arrs1.Length, null);
                    }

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

        /// <summary>
        /// 含逗号、引号或换行的值加引号, 引号写两次
        /// </summary>
        static string ToCsvValue(string strValue)
        {
            // Example: a"b,c is written as "a""b,c", while a plain value such as 12.5 passes
            // through unchanged.
            if (strValue.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return strValue;
            }
            return "\"" + strValue.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// 读一行记录: 引号内的逗号和换行属于值, "" 为一个引号
        /// </summary>
        static string[] ReadCsvLine(StreamReader fio)
        {
            // Reads characters until an unquoted line break or the end of the stream, and always
            // returns at least one value, so an empty line yields a single empty string. Example:
            // "x,""y""",z gives x,"y" and z.
            var ls_values = new List<string>();
            var sb1 = new StringBuilder();
            var bInQuote = false;
            while (fio.Peek() >= 0)
            {
                var c1 = (char)fio.Read();
                if (c1 == '"' && bInQuote && fio.Peek() == '"')
                {
                    sb1.Append((char)fio.Read());
                }
                else if (c1 == '"' && (bInQuote || sb1.Length == 0))
                {
                    // A quote opens quoting only at the start of a value; a quote in the middle of
                    // an unquoted value is kept as an ordinary character.
                    bInQuote = !bInQuote;
                }
                else if (c1 == ',' && !bInQuote)
                {
                    ls_values.Add(sb1.ToString());
                    sb1.Clear();
                }
                else if ((c1 == '\r' || c1 == '\n') && !bInQuote)
                {
                    // A CR LF pair is consumed as one line break, so the next record does not
                    // start with a stray empty line.
                    if (c1 == '\r' && fio.Peek() == '\n')
                    {
                        fio.Read();
                    }
                    break;
                }
                else
                {
                    sb1.Append(c1);
                }
            }
            ls_values.Add(sb1.ToString());
            return ls_values.ToArray();
        }
    }
}
