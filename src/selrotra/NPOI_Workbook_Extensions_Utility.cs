/*
 * Opens a workbook file and returns one of its sheets, choosing XSSF or HSSF by file extension,
 * and wraps sheet creation as an extension method.
 */
using System.IO;
using bstcs.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace selrotra
{
    public static class Workbook_Extensions_Utility
        
    {

        public static ISheet GetSheetEx(string strSrcFname, int nSheetIndex = 0)
        {
            IWorkbook wk1 = null;
            using (FileStream fs1 = File.OpenRead(strSrcFname))
            {

                // The workbook is fully loaded before the stream closes; an unrecognized extension
                // leaves wk1 null, and the method returns null instead of a sheet.
                if (FileExtType.IsXLSX(strSrcFname))
                {
                    wk1 = new XSSFWorkbook(fs1);
                }
                else if (FileExtType.IsXLS(strSrcFname))
                {
                    wk1 = new HSSFWorkbook(fs1);
                }
                else
                {
                    DebugInfo.WriteRed("不能识别的excel后缀名： " + strSrcFname);
                }

            }
            if (wk1 == null)
            {
                return null;
            }
            return wk1.GetSheetAt(nSheetIndex);


        }


        
        public static ISheet CreateSheetEx(this IWorkbook workbook, string strSheetName)
        {
            return workbook.CreateSheet(strSheetName);
        }
    }
}
