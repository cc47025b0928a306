/*
 * Creates empty workbooks and opens existing ones, using HSSF for .xls and the streaming SXSSF
 * wrapper for .xlsx. An unrecognized extension throws ThrowFieldObject when creating but yields
 * null when opening.
 */
using bstcs.Util;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.Streaming;
using NPOI.XSSF.UserModel;
using System;
using System.IO;

namespace selrotra
{
    public class WorkbookHelper
    {

        public static IWorkbook CreateWorkBook(string strExtName)
        {
            IWorkbook wook1 = null;
            // The extension must match exactly, including case and the leading dot. The SXSSF
            // arguments keep the default row window and turn on compressed temporary files and a
            // shared strings table.
            if (strExtName == ".xlsx")
            {
                wook1 = new SXSSFWorkbook(null, SXSSFWorkbook.DEFAULT_WINDOW_SIZE, true, true);
            }
            else if (strExtName == ".xls")
            {
                wook1 = new HSSFWorkbook();
            }
            else
            {

                throw new ThrowFieldObject("不能识别的文件扩展名" + strExtName);



            }
            return wook1;
        }

        public static IWorkbook OpenWorkBook(string strFileName)
        {
          
            IWorkbook wbook = null;
            if (FileExtType.IsXLSX(strFileName).IsTrue())
            {
                
                // The .xlsx file is loaded fully as an XSSFWorkbook by OpenXSSF and then wrapped
                // for streaming writes.
                wbook = new SXSSFWorkbook(OpenXSSF(strFileName ));
            }
            else if (FileExtType.IsXLS(strFileName).IsTrue())
            {
                using (var fs1 = File.OpenRead(strFileName))
                {
                    wbook = new HSSFWorkbook(fs1);
                }
            }
            return wbook;

        }
        public static XSSFWorkbook OpenXSSF(string strFileName)
        {
            //在以前的 POI 版本中，你必须使用 new XSSFWorkbook(new FileInputStream(file))
            System.IO.FileStream fsDataFile = null;
            XSSFWorkbook xssfwbDataFile = null;
            try
            {
                fsDataFile = File.Open(strFileName, System.IO.FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                xssfwbDataFile = new XSSFWorkbook(fsDataFile);
                
                fsDataFile.Close();


            }
            catch (Exception ex)
            {
                // Any open or parse failure is rethrown as ThrowFieldObject carrying only the
                // message.
                throw new ThrowFieldObject(ex.Message);
             
            }
            return xssfwbDataFile;
        }
    }
}
