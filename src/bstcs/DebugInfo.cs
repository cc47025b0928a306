/*
 * Wraps System.Diagnostics output: DebugInfo writes through Debug, whose calls the compiler drops
 * unless DEBUG is defined, and ReleaseInfo writes through Trace.
 */
using System;
using System.Diagnostics;

namespace bstcs.Util
{
    /// <summary>
    /// 调试输出, 只在 Debug 编译时写到调试器
    /// </summary>
    public static class DebugInfo
    {
        public static void Print(object objValue)
        {
            Debug.WriteLine(objValue);
        }

        public static void Write(string strText, string strColor)
        {
            // The colour string is passed as Debug.WriteLine's category, so it shows as a "yellow:
            // " or "red: " prefix on the line and does not colour it.
            Debug.WriteLine(strText, strColor);
        }

        public static void WriteYellow(string strText)
        {
            Write(strText, "yellow");
        }

        public static void WriteRed(string strText)
        {
            Write(strText, "red");
        }

        public static void TracePrint(Exception ex)
        {
            WriteRed(ex.ToString());
        }
    }

    /// <summary>
    /// 发布版也输出到 Trace
    /// </summary>
    public static class ReleaseInfo
    {
        public static void TracePrint(Exception ex)
        {
            Trace.WriteLine(ex.ToString(), "red");
        }
    }
}
