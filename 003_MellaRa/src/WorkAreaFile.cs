using System;

/// <summary>
/// 作業領域ファイルを扱うクラスです。
/// </summary>
internal static class WorkAreaFile
{
    /// <summary>ファイルの識別文字列です。</summary>
    private const string Signature = "MSF Rcr Work Area File\0";

    /// <summary>ファイルのバージョン番号です。</summary>
    private const int Version = 1;
}
