// Stand-in for DevExpress WinForms (XtraEditors, XtraGrid), which no package registry here serves.
// Not DevExpress's code: only the members that selrotra and bstui call, written from those callers.
// The grid shows nothing; it holds the columns of its data source, fits their widths and exports
// the visible columns through NPOI (.xlsx/.xls) or as separated text (.csv/.txt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace DevExpress.XtraEditors
{
    public static class XtraMessageBox
    {
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            // This stub shows the standard WinForms MessageBox, whereas DevExpress's
            // XtraMessageBox draws its own skinned dialog.
            return MessageBox.Show(text, caption, buttons, icon);
        }
    }
}

namespace DevExpress.XtraGrid
{
    public class GridControl : Control
    {
        object dataSource;

        public GridView MainView { get; set; }

        /// <summary>
        /// Setting it fills the main view's columns from the items' properties.
        /// </summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                dataSource = value;
                ForceInitialize();
            }
        }

        public void ForceInitialize()
        {
            MainView?.PopulateColumns();
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public int Width { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridOptionsView
    {
        /// <summary>
        /// Rows measured by BestFitColumns; -1 for all.
        /// </summary>
        public int BestFitMaxRowCount { get; set; } = -1;
    }

    public class GridView
    {
        readonly GridControl gridControl;

        public GridView(GridControl gridControl)
        {
            this.gridControl = gridControl;
        }

        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public List<GridColumn> Columns { get; } = new List<GridColumn>();

        internal void PopulateColumns()
        {
            Columns.Clear();
            if (gridControl.DataSource == null)
            {
                return;
            }
            foreach (PropertyDescriptor prop1 in ListBindingHelper.GetListItemProperties(gridControl.DataSource))
            {
                Columns.Add(new GridColumn { FieldName = prop1.Name, Caption = prop1.Name });
            }
        }

        /// <summary>
        /// Captions, then the text of each row, for the given columns.
        /// </summary>
        List<string[]> GetLines(List<GridColumn> ls_cols, int nMaxRows)
        {
            var lines = new List<string[]> { ls_cols.Select(c => c.Caption).ToArray() };
            var source = gridControl.DataSource;
            if (source == null)
            {
                return lines;
            }
            var props = ListBindingHelper.GetListItemProperties(source);
            var rows = ((IList)ListBindingHelper.GetList(source)).Cast<object>();
            if (nMaxRows >= 0)
            {
                rows = rows.Take(nMaxRows);
            }
            foreach (var row1 in rows)
            {
                lines.Add(ls_cols.Select(c => props.Find(c.FieldName, false).GetValue(row1)?.ToString() ?? "").ToArray());
            }
            return lines;
        }

        public void BestFitColumns()
        {
            var lines = GetLines(Columns, OptionsView.BestFitMaxRowCount);
            for (int k = 0; k < Columns.Count; k++)
            {
                // This stub measures plain cell text with TextRenderer and adds 10 pixels, rather
                // than measuring the grid's painted cells as DevExpress does.
                Columns[k].Width = lines.Max(l => TextRenderer.MeasureText(l[k], gridControl.Font).Width) + 10;
            }
        }

        public void ExportToXlsx(string filePath)
        {
            ExportToWorkbook(new XSSFWorkbook(), filePath);
        }

        public void ExportToXls(string filePath)
        {
            ExportToWorkbook(new HSSFWorkbook(), filePath);
        }

        public void ExportToCsv(string filePath)
        {
            ExportToSeparated(filePath, ",", v => v.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0 ? v : "\"" + v.Replace("\"", "\"\"") + "\"");
        }

        public void ExportToText(string filePath)
        {
            ExportToSeparated(filePath, "\t", v => v);
        }

        List<string[]> GetVisibleLines()
        {
            return GetLines(Columns.Where(c => c.Visible).ToList(), -1);
        }

        void ExportToWorkbook(IWorkbook workbook, string filePath)
        {
            var sheet1 = workbook.CreateSheet("Sheet1");
            var lines = GetVisibleLines();
            for (int rowId = 0; rowId < lines.Count; rowId++)
            {
                var row1 = sheet1.CreateRow(rowId);
                for (int colId = 0; colId < lines[rowId].Length; colId++)
                {
                    row1.CreateCell(colId).SetCellValue(lines[rowId][colId]);
                }
            }
            using (var stream = new FileStream(filePath, FileMode.Create, FileAccess.Write))
            {
                workbook.Write(stream);
            }
        }

        void ExportToSeparated(string filePath, string separator, Func<string, string> quote)
        {
            File.WriteAllLines(filePath, GetVisibleLines().Select(l => string.Join(separator, l.Select(quote))), Encoding.UTF8);
        }
    }
}
