using System;

/// <summary>
/// 領域区間ファイルを扱うクラスです。
/// </summary>
internal static class AreaSectionsFile
{
    /// <summary>ファイルの識別文字列です。</summary>
    private const string Signature = "MSF Rcr AreaSections File\0";

    /// <summary>ファイルのバージョン番号です。</summary>
    private const int Version = 1;
}
