/*
 * Builds an empty DataTable whose columns take the given names in order, and uses DataTable's
 * default names wherever the list runs out.
 */
using System.Collections.Generic;
using System.Data;

namespace bstcs.Util
{
    public static class DataTableCreateHelper
    {
        public static DataTable CreateDataTable(List<string> ls_names)
        {
            return CreateDataTable(ls_names.Count, ls_names);
        }

        /// <summary>
        /// 没有列名时用 Column1, Column2...
        /// </summary>
        public static DataTable CreateDataTable(int nColumns, List<string> ls_names)
        {
            var dt1 = new DataTable();
            for (int k = 0; k < nColumns; k++)
            {
                // A null or short name list is allowed. With nColumns 3 and names [Id], the
                // columns become Id, Column1 and Column2, because DataTable numbers its unnamed
                // columns.
                if (ls_names != null && k < ls_names.Count)
                {
                    dt1.Columns.Add(ls_names[k]);
                }
                else
                {
                    dt1.Columns.Add();
                }
            }
            return dt1;
        }
    }
}
