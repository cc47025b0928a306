/*
 * Writes three sample people to an .xlsx file and a .csv file through the selrotra exporters and
 * prints whether each export succeeded. It then reads each file back into a DataTable and prints
 * the column names and rows to the console. The output directory comes from the first argument and
 * is created if it is missing. Both exports use the same field list and the same caption object.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using selrotra;

namespace example
{
    public class Person
    {
        [Description("姓名")]
        public string Name { get; set; }
        public int Age { get; set; }
        public string City { get; set; }
    }

    static class Program
    {
        /// <summary>
        /// 导出三条记录到 .xlsx 和 .csv, 再读回并打印. 参数: 输出目录
        /// </summary>
        static void Main(string[] args)
        {
            // Console output is UTF-8 with no byte order mark, so the Chinese names and captions
            // are written as UTF-8 text.
            Console.OutputEncoding = new UTF8Encoding(false);
            var strOutDir = args.Length > 0 ? args[0] : ".";
            Directory.CreateDirectory(strOutDir);
            var ls_people = new List<Person>
            {
                new Person { Name = "张三", Age = 30, City = "北京" },
                new Person { Name = "李四", Age = 25, City = "上海" },
                new Person { Name = "王五", Age = 41, City = "广州" },
            };
            var ls_fields = new List<string> { "Name", "Age", "City" };
            // Only City gets a JSON caption. In the order the tests check (JSON, then Description,
            // then property name), the headers come out as 姓名, Age, 城市.
            var jsnCaptions = new JObject { ["City"] = "城市" };
            var strXlsx = Path.Combine(strOutDir, "people.xlsx");
            var strCsv = Path.Combine(strOutDir, "people.csv");
            // A Form that is never shown serves only as the owner argument the exporters take. The
            // using block disposes it once both exports return.
            using (var formHost = new Form())
            {
                var bOK = NPOIExportHelpEx.ExportData(formHost, strXlsx, ls_people, ls_fields, "数据", jsnCaptions, false);
                Console.WriteLine($"NPOIExportHelpEx.ExportData -> {strXlsx}: {bOK}");
                bOK = ExportHelperEx.ExportData(formHost, strCsv, ls_people, ls_fields, jsnCaptions, false);
                Console.WriteLine($"ExportHelperEx.ExportData -> {strCsv}: {bOK}");
            }
            foreach (var strFileName in new[] { strXlsx, strCsv })
            {
                var dt1 = UtilRead.ReadFromFile(strFileName);
                Console.WriteLine($"UtilRead.ReadFromFile({strFileName}):");
                Console.WriteLine("  " + string.Join(" | ", dt1.Columns.Cast<DataColumn>().Select(c => c.ColumnName)));
                foreach (DataRow row1 in dt1.Rows)
                {
                    Console.WriteLine("  " + string.Join(" | ", row1.ItemArray));
                }
            }
        }
    }
}
