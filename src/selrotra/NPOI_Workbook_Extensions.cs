/*
 * Builds cell styles for header and data cells and fills cell backgrounds with an RGB color in
 * either workbook format. GetHeadCellStyle picks the color path by the workbook's runtime type.
 * HSSFWorkbook (.xls) goes through the custom palette, and any other workbook through an XSSF
 * color set directly on the style. Each style method creates a new style on the workbook every
 * time it is called and takes its format index from DataFormatFactory.
 */
using bstcs.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System;
using System.Drawing;

namespace selrotra
{
    public static class CellStyle_Color_Extensions
    {
        /// <summary>
        /// Excel2007颜色设置  HSSFColor
        /// </summary>
        /// <param name="cellStyle"></param>
        /// <param name="colorObj"></param>
        public static void SetColorEx_Excel2007(this ICellStyle cellStyle, Color colorObj)
        {
            // The cast below needs the style's foreground color to be an XSSFColor, so the style
            // must come from an XSSF-based workbook; only the R, G and B bytes are set.
            cellStyle.FillForegroundColor = 0;
            cellStyle.FillPattern = FillPattern.SolidForeground;
            var Xc = (NPOI.XSSF.UserModel.XSSFColor)cellStyle.FillForegroundColorColor;
            Xc.SetRgb(new byte[] { colorObj.R, colorObj.G, colorObj.B });
        }

        /// <summary>
        /// 2022-12-25 20:21:05
        /// </summary>
        /// <param name="cellStyle"></param>
        /// <param name="workbook"></param>
        /// <param name="colorObj"></param>
        public static void SetColorEx_Excel2003(this ICellStyle cellStyle, IWorkbook workbook, Color colorObj)
        {
            var palette = ((HSSFWorkbook)workbook).GetCustomPalette();
            // Every call overwrites palette slot 48, so within one workbook that slot holds the
            // last color set. FindColor then returns a slot with exactly this RGB: 48, or an
            // earlier slot that already matches.
            palette.SetColorAtIndex(48, colorObj.R, colorObj.G, colorObj.B);
            cellStyle.FillPattern = FillPattern.SolidForeground;
            cellStyle.FillForegroundColor = palette.FindColor(colorObj.R, colorObj.G, colorObj.B).Indexed;

        }
    }

    public static class Workbook_Extensions
    {
        /// <summary>
        /// 2022-12-24 18:08:13
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="bIsBold"></param>
        /// <returns></returns>
        public static ICellStyle GetHeadCellStyle(this IWorkbook workbook, bool bIsBold = false)
        {
            var headStyle1 = workbook.CreateCellStyle();
            headStyle1.BorderBottom = NPOI.SS.UserModel.BorderStyle.Thin;
            headStyle1.BorderLeft = NPOI.SS.UserModel.BorderStyle.Thin;
            headStyle1.BorderRight = NPOI.SS.UserModel.BorderStyle.Thin;
            headStyle1.BorderTop = NPOI.SS.UserModel.BorderStyle.Thin;
            headStyle1.Alignment = HorizontalAlignment.Center;
            headStyle1.VerticalAlignment = VerticalAlignment.Center;
            IFont head_font1 = workbook.CreateFont();
            head_font1.Color = IndexedColors.Black.Index;

            head_font1.IsBold = bIsBold;
            headStyle1.SetFont(head_font1);

            Color colorObj = ColorEx.GetColorFromName("#92D050");
            
            //字符颜色设置 HSSFColor
            if (workbook.GetType() == typeof(HSSFWorkbook))
            {
                // Only an exact HSSFWorkbook uses the palette path; every other workbook type goes
                // through the XSSF color path.
                headStyle1.SetColorEx_Excel2003(workbook, colorObj);
            }
            else
            {
                headStyle1.SetColorEx_Excel2007(colorObj);
            }
            


            // Header cells use the text format, so typed-in headers stay text.
            headStyle1.DataFormat = DataFormatFactory.GetTextDataFormat();
            return headStyle1;
        }



        /// <summary>
        /// 2022-12-27 10:44:02
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        public static ICellStyle GetDataCellStyle(this IWorkbook workbook)
        {
            // Data cells get thin borders, the text format, wrapping and shrink-to-fit; unlike the
            // header style, they get no fill, font or alignment.
            var cellStyle1 = workbook.CreateCellStyle();
            cellStyle1.BorderBottom = BorderStyle.Thin;
            cellStyle1.BorderLeft = BorderStyle.Thin;
            cellStyle1.BorderRight = BorderStyle.Thin;
            cellStyle1.BorderTop = BorderStyle.Thin;
            cellStyle1.DataFormat = DataFormatFactory.GetTextDataFormat();
            cellStyle1.WrapText = true;//自动换行
            cellStyle1.ShrinkToFit = true;//自动适应列宽
            return cellStyle1;

        }


        /// <summary>
        /// 2023-01-05 10:33:15
        /// </summary>
        /// <param name="workbook"></param>
        /// <returns></returns>
        public static ICellStyle GetDataCellStyle(this IWorkbook workbook,Type tpObj)
        {
            var cellStyle1 = workbook.CreateCellStyle();
            cellStyle1.BorderBottom = BorderStyle.Thin;
            cellStyle1.BorderLeft = BorderStyle.Thin;
            cellStyle1.BorderRight = BorderStyle.Thin;
            cellStyle1.BorderTop = BorderStyle.Thin;

            // Only string columns get the text format; every other type, such as int or DateTime,
            // gets General, so Excel keeps numbers numeric.
            if (tpObj == typeof(string))
            {
                cellStyle1.DataFormat = DataFormatFactory.GetTextDataFormat();
            }
            else
            {
                cellStyle1.DataFormat = DataFormatFactory.GetGeneralDataFormat();
            }
            return cellStyle1;

        }
        
    }
}
