/*
 * Appends timestamped lines to log.txt in a folder named after the running executable under the
 * user's application-data folder. It also detects whether that file changed between two points by
 * comparing SHA-1 hashes. CaptureBaseline records the hash, and HasChanged recomputes it and
 * compares. A missing file hashes to an empty string.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
// ReSharper disable FileNotFoundStrictCheck

/// <summary>
/// 日志工具类
/// </summary>
public static class FileLogger
{
    /// <summary>
    /// 文件目录名
    /// </summary>
    private static string? 文件目录名;

    /// <summary>
    /// 日志文件路径
    /// </summary>
    private static string? 日志文件路径;

    /// <summary>
    /// 日志内容的哈希值
    /// </summary>
    private static string? 哈希值;

    /// <summary>
    /// 获取日志文件路径
    /// </summary>
    public static string LogPath
    {
        get
        {
            // The path is built once and cached. The directory field is set only here, so any code
            // that uses 文件目录名 must read LogPath first.
            if (日志文件路径 != null) return 日志文件路径;

            var appDataPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            var appName = Path.GetFileNameWithoutExtension(System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName);
            文件目录名 = appDataPath + "\\" + appName;
            日志文件路径 = 文件目录名 + "\\log.txt";
            return 日志文件路径;
        }
    }

    /// <summary>
    /// 开始
    /// </summary>
    public static void CaptureBaseline()
    {
        哈希值 = ComputeHash();
    }

    /// <summary>
    /// 结束
    /// </summary>
    /// <returns></returns>
    public static bool HasChanged()
    {
        // If this is called before CaptureBaseline, the stored hash is null while ComputeHash
        // returns a non-null string, so the result is true.
        return ComputeHash() != 哈希值;
    }

    /// <summary>
    /// 写入行
    /// </summary>
    /// <param name="value">行内容</param>
    public static void AppendLine(string value)
    {
        // Reading LogPath first ensures 文件目录名 is filled before the existence check.
        var path = LogPath;
        if (!Directory.Exists(文件目录名))
            Directory.CreateDirectory(文件目录名);
        File.AppendAllText(path, value, Encoding.GetEncoding("gb2312"));
    }

    /// <summary>
    /// 写入内容
    /// </summary>
    /// <param name="value">内容</param>
    public static void Log(string value)
    {
        var now = DateTime.Now;
        // Each entry is the short date, a space, the long time, a comma, the text and CRLF;
        // AppendLine adds no line break of its own.
        AppendLine(now.ToShortDateString() + @" " + now.ToLongTimeString() + @"," + value + "\r\n");
    }

    /// <summary>
    /// 生成日志内容的SHA1哈希。
    /// </summary>
    /// <returns>返回日志内容的哈希值。</returns>
    private static string ComputeHash()
    {
        if (!File.Exists(LogPath)) return string.Empty;
        using var fs = new FileStream(LogPath, FileMode.Open, FileAccess.Read);
        using var sha1 = new SHA1CryptoServiceProvider();
        return BitConverter.ToString(sha1.ComputeHash(fs));
    }
}
