/*
 * Small extension helpers over bool, string and Json.NET's JObject. GetOnlyExt is the function
 * FileExtType compares extensions with.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;

namespace bstcs.Util
{
    public static class BoolExtensions_Util
    {
        public static bool IsTrue(this bool bValue)
        {
            return bValue == true;
        }

        public static bool IsFalse(this bool bValue)
        {
            return bValue == false;
        }
    }

    public static class StringExtensions_Util
    {
        /// <summary>
        /// 空字符串为false
        /// </summary>
        public static bool IsFalse(this string strValue)
        {
            return string.IsNullOrEmpty(strValue);
        }

        public static string[] CutBy(this string strValue, string strSEP)
        {
            // Splits on the whole separator string and keeps empty pieces, so "a,,b" cut by ","
            // gives three parts, the middle one empty.
            return strValue.Split(new[] { strSEP }, StringSplitOptions.None);
        }

        /// <summary>
        /// 只取扩展名, 如 ".xlsx"
        /// </summary>
        public static string GetOnlyExt(this string strFileName)
        {
            // Lower-casing makes extension checks ignore case: "Book.XLSX" gives ".xlsx", and a
            // name with no extension gives an empty string.
            return Path.GetExtension(strFileName).ToLower();
        }

        public static bool ExistSubStr(this string strValue, string strSub)
        {
            return strValue.Contains(strSub);
        }
    }

    public static class JObjectExtensions_Util
    {
        public static string GetStringValue(this JObject jsnObj, string strKey, string strDefault)
        {
            var token1 = jsnObj[strKey];
            // A missing key and an explicit JSON null both return strDefault. Any other token is
            // returned through ToString, so a nested object comes back as its JSON text.
            if (token1 == null || token1.Type == JTokenType.Null)
            {
                return strDefault;
            }
            return token1.ToString();
        }

        public static bool ExistAttr(this JObject jsnObj, string strKey)
        {
            return jsnObj.ContainsKey(strKey);
        }
    }
}
