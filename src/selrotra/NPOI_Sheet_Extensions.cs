/*
 * Sizes columns, adds a header auto-filter and counts rows on NPOI sheets, treating row 0 as the
 * header that sets the column count. SetAutoSizeColumnEx estimates widths itself from at most the
 * first 10 rows, using GetRealRowCount to limit how far it scans. The private variant leaves the
 * sizing to NPOI's AutoSizeColumn. Errors in that variant and in the filter method are traced
 * rather than thrown.
 */
using System;
using System.Text;
using NPOI.SS.UserModel;
using bstcs.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.Util;

namespace selrotra
{
    public static class Sheet_Extensions
    {
        /// <summary>
        /// Does nothing when row 0 has one cell or none, since nlastCellId is then 0 or less; a
        /// missing row 0 throws inside the try and is only traced.
        /// </summary>
        static void _SetAutoSizeColumnEx(this ISheet sheet)
        {
            try
            {
                int nlastCellId = sheet.GetRow(0).LastCellNum-1;
              
                DebugInfo.WriteYellow($"nlastCellId={nlastCellId}");
                if (nlastCellId <= 0)
                {
                    return;
                }
                for (int k = 0; k <= nlastCellId; k++)
                {
                    sheet.AutoSizeColumn(k);
                }
            }
            catch (Exception ex)
            {
                DebugInfo.TracePrint(ex);
            }

        }

        public static void SetAutoSizeColumnEx(this ISheet sheet1)
        {
            if (sheet1.LastRowNum == 0 && sheet1.GetRow(0) == null)
            {
                return;
            }
            var headRow = sheet1.GetRow(0);
            if (headRow == null)
            {
                return;
            }
            // Only rows 0 to min(row count, 10) - 1 are scanned.
            int totalRows = GetRealRowCount(sheet1);
            int _MaxRecNum = 10;
            int columnNum = headRow.LastCellNum;
            if(totalRows> _MaxRecNum)
            {
                totalRows = _MaxRecNum;
            }
            for (int i = 0; i < columnNum; i++)
            {
                // Widths are handled in characters here, while NPOI stores them in 1/256 of a
                // character, hence the divide here and the multiply when setting.
                int colWidth = (int)sheet1.GetColumnWidth(i) / 256;
               
                //each Rows
                for (int j = 0; j < totalRows; j++)
                {
                    var tmpRow = sheet1.GetRow(j);
                    if (tmpRow != null && tmpRow.GetCell(i) != null)
                    {
                        var tmpCell = tmpRow.GetCell(i);
                        // Counting UTF-8 bytes makes each CJK character count as 3 width units,
                        // against 1 for an ASCII character.
                        int strCellWidth = Encoding.UTF8.GetBytes(tmpCell.ToString()).Length;//current cell bytes
                        if (colWidth < strCellWidth)
                        {
                            colWidth = strCellWidth;
                        }
                        // The 2 is added for every non-empty cell scanned. Example: width 8 with
                        // cells of 3 and 6 bytes gives max(8,3)+2 = 10, then max(10,6)+2 = 12,
                        // stored as 3072; 255 characters is Excel's column width limit.
                        colWidth += 2;
                        if (colWidth > 255)
                        {
                            colWidth = 255;
                        }
                    }
                }
            
                sheet1.SetColumnWidth(i, colWidth * 256);
            }
        }

        
        /// <summary>
        /// 设置筛选器
        /// </summary>
        /// <param name="sheet"></param>
        public static void SetAutoFilterEx(this ISheet sheet)
        {
            try
            {
                var headRow = sheet.GetRow(0);
                if (headRow == null)
                {
                    return;
                }
                //从0开始技术
                int nlastCellId = headRow.LastCellNum - 1;
                DebugInfo.WriteYellow($"nlastCellId={nlastCellId}");
                // A single-column header gets no filter, because nlastCellId is then 0.
                if (nlastCellId <= 0)
                {
                    return;
                }
                CellRangeAddress rangeAddr = new CellRangeAddress(0, 0, 0, nlastCellId);
                sheet.SetAutoFilter(rangeAddr);
            }
            catch (Exception ex)
            {
                DebugInfo.TracePrint(ex);
            }


        }

        public static int GetRealRowCount(this ISheet sheet)
        {
            //sheet.LastRowNum不是正确的行数。它返回有数据的最后一行(从零开始),这是不可靠的(删除行不会更改这一点)。 
            //获得一张真表的行数
            var nrow_start = sheet.FirstRowNum;
            var nrow_end = sheet.LastRowNum;

            if (nrow_start == 0 && nrow_end == 0)
            {
                //检查数据是否空
                var row = sheet.GetRow(0);
                if (row == null)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }

            }
            // Example: FirstRowNum 2 and LastRowNum 5 give 4, and missing rows in between are
            // still counted.
            int ncount = (nrow_end - nrow_start + 1);

            return ncount;
        }
    }
}
