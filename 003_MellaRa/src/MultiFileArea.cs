using System;
using System.ComponentModel;

#region Enum定義 ===============================================================================

/// <summary>
/// 色付け方法を表す列挙定数です。
/// </summary>
internal enum ColorMode2
{
    /// <summary>
    /// 受光強度
    /// </summary>
    [Description(":Intensity|ja:受光強度")]
    Intensity,

    /// <summary>
    /// 単色表示
    /// </summary>
    [Description(":Single Color|ja:単色表示")]
    SingleColor,

    /// <summary>
    /// 標高
    /// </summary>
    [Description(":Elevation|ja:標高")]
    Elevation,

    /// <summary>
    /// 色
    /// </summary>
    [Description(":Color|ja:色")]
    Color,
}

#endregion

#region Enum定義 ===============================================================================


#endregion
