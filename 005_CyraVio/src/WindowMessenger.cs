/*
 * Sends diagnostic text to a child window of a top-level window titled "Debug View". The static
 * constructor locates the target once, and later calls pass strings to it through SendMessage. The
 * handle and a found flag are resolved a single time per process, and the lookup is not repeated.
 * Every public method returns without action when no target was found. SendLocation, SendSeparator
 * and SendNumber all route through Send or SendFormat.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
// ReSharper disable PrivateFieldCanBeConvertedToLocalVariable

/// <summary>
/// 诊断工具类
/// </summary>
public static class WindowMessenger
{

    /// <summary>
    /// 目标程序主窗口
    /// </summary>
    private static readonly IntPtr 目标程序主窗口;

    /// <summary>
    /// 目标窗口是否存在
    /// </summary>
    private static readonly bool 目标窗口是否存在;

    /// <summary>
    /// 类构造
    /// </summary>
    static WindowMessenger()
    {
        // FindWindow is given no class name, so only the window title decides the match.
        var wndHandle = SafeNativeMethods.FindWindow(null, "Debug View");
        if (wndHandle != IntPtr.Zero)
        {
            var className = new StringBuilder(256);
            // Walks child windows starting from the one GetTopWindow returns, and takes the first
            // whose class name begins with "Afx:". The loop ends when GetWindow returns zero.
            var childHwnd = SafeNativeMethods.GetTopWindow(wndHandle);
            while (childHwnd != IntPtr.Zero)
            {
                var result = SafeNativeMethods.GetClassName(childHwnd, className, className.Capacity);
                if (className.ToString().StartsWith("Afx:", StringComparison.InvariantCulture))
                {
                    目标程序主窗口 = childHwnd;
                    break;
                }
                childHwnd = SafeNativeMethods.GetWindow(childHwnd, 2);
            }
        }

        // Computed once from the handle; each send method checks this flag before calling into
        // user32.
        目标窗口是否存在 = 目标程序主窗口 != IntPtr.Zero;
    }

    /// <summary>
    /// 发送消息
    /// </summary>
    /// <param name="msg">消息</param>
    public static void Send(string msg)
    {
        if (!目标窗口是否存在) return;
        var createStruct = new StringBuilder(msg);
        // The text goes as the lParam buffer of message 0x000C with a zero wParam. SendMessage
        // blocks until the target window has processed it.
        SafeNativeMethods.SendMessage(目标程序主窗口, 0x000C, IntPtr.Zero, createStruct);
    }

    /// <summary>
    /// 发送格式化消息
    /// </summary>
    /// <param name="format">消息格式化字符串，如：SendFormat("Msg: {0}, {1}", 1, 2)。</param>
    /// <param name="o">格式化对象列表</param>
    public static void SendFormat(string format, params object[] o)
    {
        if (!目标窗口是否存在) return;
        // string.Format runs only after the flag check. So the formatting cost, and any
        // FormatException from a bad format string, arise only when a target exists.
        var createStruct = new StringBuilder(string.Format(format, o));
        SafeNativeMethods.SendMessage(目标程序主窗口, 0x000C, IntPtr.Zero, createStruct);
    }

    /// <summary>
    /// 发送调用者名称和行号
    /// </summary>
    /// <param name="line">调用者行号</param>
    /// <param name="name">调用者名称</param>
    public static void SendLocation([CallerLineNumber] int line = 0, [CallerMemberName] string name = "")
    {
        // CallerLineNumber and CallerMemberName supply the calling member's name and source line
        // when the arguments are omitted. Passing them explicitly overrides that.
        SendFormat("名称:{0} 行号:{1}", name, line);
    }

    /// <summary>
    /// 发送分隔行
    /// </summary>
    public static void SendSeparator()
    {
        if (!目标窗口是否存在) return;
        // Sends a fixed separator string; Send repeats the same flag check.
        Send("=========d.Clr()===========");
    }

    /// <summary>
    /// 发送带编号的分割线
    /// </summary>
    /// <param name="num"></param>
    public static void SendNumber(int num)
    {
        if (!目标窗口是否存在) return;
        // The number is formatted by InvariantStringExtensions.IntToString and appended after a
        // run of '=' characters.
        Send("=========" + InvariantStringExtensions.IntToString(num));
    }





    /// <summary>
    /// SafeNativeMethods
    /// </summary>
    [System.Security.SuppressUnmanagedCodeSecurity]
    private static class SafeNativeMethods
    {
        /// <summary>
        /// 找窗口
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr FindWindow(string? lpClassName, string lpWindowName);

        /// <summary>
        /// 获取顶层视图
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr GetTopWindow(IntPtr hWnd);

        /// <summary>
        /// 获取窗口
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr GetWindow(IntPtr hWnd, uint uCmd);

        /// <summary>
        /// 获取视图类名
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern int GetClassName(
            IntPtr hWnd, // handle to window
            StringBuilder lpClassName, // class name buffer
            int nMaxCount // size of class name buffer
        );

        /// <summary>
        /// 发送消息
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        internal static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, StringBuilder lParam);
    }
}
