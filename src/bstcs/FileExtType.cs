/*
 * Classifies a file by its lower-cased extension, taken from GetOnlyExt, so every check ignores
 * case but otherwise needs an exact match.
 */
namespace bstcs.Util
{
    public class FileExtType
    {
        public static bool IsXLSX(string strFileName)
        {
            // The comparison is exact, so IsXLS("a.xlsx") is false and IsXLSX("a.xls") is false.
            return strFileName.GetOnlyExt() == ".xlsx";
        }

        public static bool IsXLS(string strFileName)
        {
            return strFileName.GetOnlyExt() == ".xls";
        }

        public static bool IsCSV(string strFileName)
        {
            return strFileName.GetOnlyExt() == ".csv";
        }

        public static bool IsTXT(string strFileName)
        {
            return strFileName.GetOnlyExt() == ".txt";
        }
    }

    /// <summary>
    /// 与 FileExtType 同一个类
    /// </summary>
    public class SaveFileType : FileExtType
    {
    }
}
