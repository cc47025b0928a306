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
                writer1.WriteLine(string.Join(",", headNames));

                if (nMaxLines == 0)
                {
                    nMaxLines = dataTable1.Rows.Count;
                }
                var nTotal = Math.Min(dataTable1.Rows.Count, nMaxLines);
                var strLine = "";
                for (int rowId = 0; rowId < dataTable1.Rows.Count && rowId < nMaxLines; rowId++)
                {
                    actProg(rowId, nTotal);
                    strLine = "";
                    for (int colId = 0; colId < dataTable1.Columns.Count; colId++)
                    {
                        if (colId > 0)
                        {
                            strLine += ",";
                        }
                        strLine += dataTable1.Rows[rowId][colId].ToString();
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

        public static DataTable Csv2DateTable(string strCsvFileName, bool bHasTblHead = false, int nMaxLines = 0)
        {
            var dt1 = new DataTable();
            if (nMaxLines == 0)
            {
                nMaxLines = int.MaxValue;
            }
            var fio = new StreamReader(strCsvFileName, Encoding.UTF8, false);
            int nRowIndex = -1;
            fio.Peek();
            while (fio.Peek() > 0)
            {
                nRowIndex++;
                string[] arrs1 = fio.ReadLine().CutBy(",");
                if (nRowIndex == 0)
                {
                    if (bHasTblHead)
                    {
                        dt1 = DataTableCreateHelper.CreateDataTable(arrs1.ToList());
                        continue;
                    }
                    dt1 = DataTableCreateHelper.CreateDataTable(arrs1.Length, null);
                }

                if (nRowIndex >= nMaxLines)
                {
                    break;
                }

                DataRow newRow = dt1.NewRow();
                for (int i = 0; i < arrs1.Length; i++)
                {
                    newRow[i] = arrs1[i];
                }
                dt1.Rows.Add(newRow);
            }
            return dt1;
        }
    }
}
