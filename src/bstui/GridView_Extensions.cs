/*
 * Gives DevExpress's GridView a BestShow extension that passes straight through to BestFitColumns.
 */
using DevExpress.XtraGrid.Views.Grid;

namespace bstui
{
    public static class GridView_Extensions
    {
        /// <summary>
        /// 按内容调整列宽
        /// </summary>
        public static void BestShow(this GridView gridView1)
        {
            gridView1.BestFitColumns();
        }
    }
}
