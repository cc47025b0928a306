using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using bstcs.Util;
using bstui;
using DevExpress.XtraEditors;
using Newtonsoft.Json.Linq;
using NPOI.SS.UserModel;

namespace selrotra
{
    public class NPOIExportHelpEx
    {
        /// <summary>
        /// Writes the properties of T named in showFieldList, in list order: the header in row 0,
        /// then one row per item. Any failure returns false, and the exception goes only to debug
        /// output.
        /// </summary>
        public static bool ExportData<T>(Form formHost, string strSaveName, List<T> dataList, List<string> showFieldList, string strSheetName = "数据", JObject jsnCaptions = null, bool bPopup = true)
        {

            bool bOK = true;
            // This is opened before the try, so a failure here reaches the caller instead of
            // returning false.
            var ssm = SSM.OpenSSM2(formHost, "请等待", "导出进行中...");

            try
            {

                var strExtName = strSaveName.GetOnlyExt();


                DebugInfo.WriteYellow($"strExtName: {strExtName}");


                var wook1 = WorkbookHelper.CreateWorkBook(strExtName);

                var sheet1 = wook1.CreateSheet(strSheetName);


                var bodyCellStyle1 = Workbook_Extensions.GetDataCellStyle(wook1);

                for (int k = 0; k < showFieldList.Count; k++)
                {
                    // Gives bordered text style to parts of these columns that get no cell of
                    // their own.
                    sheet1.SetDefaultColumnStyle(k, bodyCellStyle1);
                }

                var nStep = 0;
                var headStyle1 = wook1.GetHeadCellStyle();
                var rowHead = sheet1.CreateRow(0);
                for (int k = 0; k < showFieldList.Count; k++)
                {
                    var fieldname1 = showFieldList[k];
                    // An unknown field stops the export before any data row. The catch below turns
                    // this into a false result.
                    if (PropertyHelper.GetPropertyByFieldName<T>(fieldname1) == null)
                    {
                        var strTip = $"字段名{fieldname1}不存在!";
                        DebugInfo.WriteRed(strTip);
                        throw new ThrowFieldObject(strTip);
                    }
                    var col_comment = "";
                    // Caption order: the JSON config (a null value there gives an empty caption),
                    // then the Description attribute, then the field name. For Person this gives
                    // 姓名, Age, 城市.
                    if (jsnCaptions != null && jsnCaptions.ExistAttr(fieldname1).IsTrue())
                    {
                        col_comment = jsnCaptions.GetStringValue(fieldname1, "");
                    }
                    else
                    {
                        col_comment = AttributeHelper.GetFieldRemark<T>(fieldname1);
                        if (col_comment.IsFalse())
                        {
                            col_comment = fieldname1;
                        }
                    }


                    var cell1 = rowHead.CreateCell(k);
                    cell1.CellStyle = headStyle1;
                    cell1.SetCellValue(col_comment);
                    // Data rows start at row 1, below the header.
                    nStep = 1;
                }
                Type modelType = typeof(T);


                //text cell style
                var bodyCellStyle = Workbook_Extensions.GetDataCellStyle(wook1);

                for (int rowId = 0; rowId < dataList.Count; rowId++)
                {
                    // The progress text is 1-based, e.g. "2/3" for the second item.
                    ssm.UpdateLog("导出进度", $"{rowId + 1}/{dataList.Count}");
                    var srcRowi = sheet1.CreateRow(nStep);
                    var _ncol = showFieldList.Count;
                    for (int colId = 0; colId < _ncol; colId++)
                    {
                        // A null value gives an empty cell. All values are written as text, so Age
                        // 30 is stored as the string "30".
                        object value1 = modelType.GetProperty(showFieldList[colId]).GetValue(dataList[rowId], null);
                        if (value1 == null)
                        {
                            value1 = "";
                        }
                        var cell1 = srcRowi.CreateCell(colId);
                        cell1.CellStyle = bodyCellStyle;
                        cell1.SetCellValue(value1.ToString());
                    }
                    nStep++;

                }
                // Runs after all rows are written, so sizing sees data. SetAutoSizeColumnEx reads
                // at most the first 10 rows.
                sheet1.SetAutoFilterEx();
                sheet1.SetAutoSizeColumnEx();

                // FileMode.Create overwrites an existing file.
                using (var fileOStream = new FileStream(strSaveName, FileMode.Create, FileAccess.ReadWrite))
                {
                    wook1.Write(fileOStream);

                }

                sheet1 = null;
                wook1 = null;
                GC.Collect();
                // Closed before the popup so the wait window does not cover it. The second close
                // in finally is harmless because CloseSSM can be repeated.
                ssm.CloseSSM();

                if (bPopup.IsTrue())
                {
                    if (DialogResult.Yes == XtraMessageBox.Show("导出成功，是否打开文件？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        System.Diagnostics.Process.Start(strSaveName);
                    }
                }
                // The finally block still runs after this return.
                return true;
            }
            catch (Exception ex)
            {
                bOK = false;
                DebugInfo.TracePrint(ex);

            }
            finally
            {
                ssm.CloseSSM();
                GC.Collect();
            }

            return bOK;
        }

        /// <summary>
        /// Columns are looked up by name in the table. Captions come from the config or the column
        /// name; Description is not used. Failures are rethrown as ThrowFieldObject with a user
        /// message, so this method never returns false.
        /// </summary>
        public static bool ExportDataByDataTable(string strSaveName, DataTable dtTable, List<string> showFieldList, string strSheetName = "数据", JObject jsnCaptions = null, Action<int, int> actProg = null, Action<string> actLog=null)
        {

           
            try
            {

                var strExtName = strSaveName.GetOnlyExt();


                var wook1 = WorkbookHelper.CreateWorkBook(strExtName);

                var sheet1 = wook1.CreateSheet(strSheetName);


                var bodyCellStyle1 = Workbook_Extensions.GetDataCellStyle(wook1);

                for (int k = 0; k < showFieldList.Count; k++)
                {
                    sheet1.SetDefaultColumnStyle(k, bodyCellStyle1);
                }

                var nStep = 0;
                var headStyle1 = wook1.GetHeadCellStyle();
                var rowHead = sheet1.CreateRow(0);
                for (int k = 0; k < showFieldList.Count; k++)
                {
                    var fieldname1 = showFieldList[k];
                    var col_comment = "";
                    if (jsnCaptions != null && jsnCaptions.ExistAttr(fieldname1).IsTrue())
                    {
                        col_comment = jsnCaptions.GetStringValue(fieldname1, "");
                    }
                    else
                    {
                        col_comment = fieldname1;
                    }


                    var cell1 = rowHead.CreateCell(k);
                    cell1.CellStyle = headStyle1;
                    cell1.SetCellValue(col_comment);
                    nStep = 1;
                }


                //text cell style
                var bodyCellStyle = Workbook_Extensions.GetDataCellStyle(wook1);

                for (int rowId = 0; rowId < dtTable.Rows.Count; rowId++)
                {
                    if(actProg!=null)
                    {
                        // 1-based: the last call is (Count, Count).
                        actProg(rowId+1, dtTable.Rows.Count);
                    }
                   
                    var srcRowi = sheet1.CreateRow(nStep);
                    var _ncol = showFieldList.Count;
                    for (int colId = 0; colId < _ncol; colId++)
                    {
                        // An unknown column name makes the indexer throw. Missing values are
                        // DBNull, whose ToString is empty.
                        object value1 = dtTable.Rows[rowId][showFieldList[colId]];
                        if (value1 == null)
                        {
                            value1 = "";
                        }
                        var cell1 = srcRowi.CreateCell(colId);
                        cell1.CellStyle = bodyCellStyle;
                        cell1.SetCellValue(value1.ToString());
                    }
                    // Filter and widths are set once, right after the 21st data row. A table with
                    // 21 rows or fewer gets neither.
                    if(rowId==20)
                    {
                        sheet1.SetAutoFilterEx();
                        sheet1.SetAutoSizeColumnEx();
                    }
                    nStep++;

                }

                using (var fileOStream = new FileStream(strSaveName, FileMode.Create, FileAccess.ReadWrite))
                {
                    wook1.Write(fileOStream);
                    wook1.Close();

                }

                sheet1 = null;
                wook1 = null;
                GC.Collect();
           
             

                return true;
            }
            catch(OutOfMemoryException ex1)
            {
                ReleaseInfo.TracePrint(ex1);
                throw new ThrowFieldObject("内存溢出，导出失败。您可以偿试导出csv样式!");


            }
            catch (Exception ex)
            {
                ReleaseInfo.TracePrint(ex);
                throw new ThrowFieldObject("导出失败!");

            }
            finally
            {           
                GC.Collect();
              
            }

            
        }


    }
}
