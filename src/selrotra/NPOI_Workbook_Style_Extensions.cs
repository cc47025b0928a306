/*
 * Creates a cell style whose format is "@", Excel's text format, registered through the workbook's
 * own data format table instead of a built-in index.
 */
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace selrotra
{
    public static class Workbook_Style_Extensions
    {

        /// <summary>
        /// 获取文本样式2022-09-25 20:29:51
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        public static ICellStyle GetTextStyle(this IWorkbook workbook)
        {
            var bodyCellStyle = workbook.CreateCellStyle();
            IDataFormat format1 = workbook.CreateDataFormat();
            bodyCellStyle.DataFormat = format1.GetFormat("@");
            return bodyCellStyle;
        }

    }
}
