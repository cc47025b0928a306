/*
 * Looks up NPOI built-in format indexes for text, General, whole numbers ("0") and two decimals
 * ("0.00"); the cell style helpers assign these short indexes to ICellStyle.DataFormat.
 */
namespace selrotra
{
    public class DataFormatFactory
    {
        public static short GetTextDataFormat()
        {
            return NPOI.HSSF.UserModel.HSSFDataFormat.GetBuiltinFormat("text");
        }
        public static short GetGeneralDataFormat()
        {
            return NPOI.HSSF.UserModel.HSSFDataFormat.GetBuiltinFormat("General");
        }

        public static short GetIntDataFormat()
        {
            return NPOI.HSSF.UserModel.HSSFDataFormat.GetBuiltinFormat("0");
        }

        public static short GetDecimalDataFormat()
        {
            return NPOI.HSSF.UserModel.HSSFDataFormat.GetBuiltinFormat("0.00");
        }
    }
}
