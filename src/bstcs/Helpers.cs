/*
 * Looks up a public property of T by name and reads its Description attribute for use as a
 * caption. It also converts HTML colour text to a Color and defines ThrowFieldObject, the
 * exception the tests expect for unsupported extensions and missing files.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;

namespace bstcs.Util
{
    public class ThrowFieldObject : Exception
    {
        public ThrowFieldObject(string strMessage) : base(strMessage)
        {
        }
    }

    public static class PropertyHelper
    {
        /// <summary>
        /// 没有该属性时返回 null
        /// </summary>
        public static PropertyInfo GetPropertyByFieldName<T>(string strFieldName)
        {
            // Type.GetProperty with only a name matches public properties case-sensitively, so
            // "name" does not find Name.
            return typeof(T).GetProperty(strFieldName);
        }
    }

    public static class AttributeHelper
    {
        /// <summary>
        /// 属性的 Description, 没有时为空
        /// </summary>
        public static string GetFieldRemark<T>(string strFieldName)
        {
            var prop1 = PropertyHelper.GetPropertyByFieldName<T>(strFieldName);
            var attr1 = prop1?.GetCustomAttribute<DescriptionAttribute>();
            // A missing property and a property without a Description both give "".
            return attr1?.Description ?? "";
        }
    }

    public static class ColorEx
    {
        /// <summary>
        /// "#92D050" 或颜色名
        /// </summary>
        public static Color GetColorFromName(string strColorName)
        {
            return ColorTranslator.FromHtml(strColorName);
        }
    }
}
