/*
 * Exports a list of objects to an Excel, CSV or text file by binding it to a temporary DevExpress
 * grid on the host form and using the grid's own export methods. A wait form is shown while the
 * grid is built and its columns are captioned and filtered, and it is closed before the file is
 * written. In finally, the grid is removed from the form and the wait form is closed again, so
 * both happen whether the export succeeds or fails.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Newtonsoft.Json.Linq;
using DevExpress.XtraEditors;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using bstcs.Util;
using bstui;

namespace selrotra
{
    public class ExportHelperEx
    {
      
        /// <summary>
        /// Returns true only when the export and the optional open-file prompt finish without an
        /// exception; failures are traced and give false.
        /// </summary>
        public static bool ExportData<T>(Form formHost, string strSaveName, List<T> dataList, List<string> showFieldList, JObject jsnCaptions = null, bool bPopup = true)
        {

            bool bOK = false;
          
            var ssm = SSM.OpenSSM2(formHost, "请等待", "导出进行中...");
            GridControl gridControl1 = null;
            GridView gridView1 = null;
            try
            {
                
                gridControl1 = new GridControl();
                gridControl1.BindingContext = new BindingContext();
                gridView1 = new GridView(gridControl1);
                gridControl1.MainView = gridView1;
                gridControl1.ForceInitialize();

                gridControl1.Location = new System.Drawing.Point(3, 3);
                gridControl1.Size = new System.Drawing.Size(1, formHost.Width - 5);
                formHost.Controls.Add(gridControl1);
                gridControl1.DataSource = dataList;
                gridView1.OptionsView.BestFitMaxRowCount = 20;
                gridView1.BestShow();

                if (jsnCaptions != null && gridView1.Columns.Count > 0)
                {
                    foreach (GridColumn col1 in gridView1.Columns)
                    {
                        // A field missing from jsnCaptions keeps its field name as its caption.
                        col1.Caption = jsnCaptions.GetStringValue(col1.FieldName, col1.FieldName);
                    }
                }

                // An empty showFieldList leaves column visibility as the grid set it; otherwise
                // only the listed fields stay visible and are exported.
                if (showFieldList.Count > 0)
                {
                    foreach (GridColumn col1 in gridView1.Columns)
                    {
                        col1.Visible = showFieldList.Contains(col1.FieldName);

                    }

                }


                ssm.CloseSSM();

                if (SaveFileType.IsXLSX(strSaveName))
                {
                    gridView1.ExportToXlsx(strSaveName);
                }
                else if (SaveFileType.IsXLS(strSaveName))
                {
                    gridView1.ExportToXls(strSaveName);
                }
                else if (SaveFileType.IsCSV(strSaveName))
                {
                    gridView1.ExportToCsv(strSaveName);
                }
                else if (SaveFileType.IsTXT(strSaveName))
                {
                    gridView1.ExportToText(strSaveName);
                }
                else
                {
                    // Names of any other type fall back to an .xlsx export; for example, report
                    // becomes report.xlsx.
                    if (strSaveName.EndsWith(".xlsx").IsFalse())
                    {
                        strSaveName += ".xlsx";
                    }

                    gridView1.ExportToXlsx(strSaveName);
                }
                if (bPopup.IsTrue())
                {
                    if (DialogResult.Yes == XtraMessageBox.Show("导出成功，是否打开文件？", "提示", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk))
                    {
                        // Opens the saved file with the default program registered for its type.
                        System.Diagnostics.Process.Start(strSaveName);

                    }
                }
                bOK = true;

            }
            catch (Exception ex)
            {
                DebugInfo.TracePrint(ex);

            }
            finally
            {
                if (formHost.Controls.Contains(gridControl1).IsTrue())
                {
                    formHost.Controls.Remove(gridControl1);
                }
                ssm.CloseSSM();
                GC.Collect();
            }
           

            return bOK;
        }

    

    }
}
