using System;
using System.Drawing;
using System.Drawing.Drawing2D;


/// <summary>
/// 颜色工具类
/// </summary>
public static class ColorExtensions
{
    /// <summary>
    /// 获得图像亮度
    /// </summary>
    /// <param name="cr">颜色</param>
    /// <returns>明度值</returns>
    public static float GetLuminance(this Color cr)
    {
        // Weighted sum with Rec. 709 coefficients. The weights add up to 1, so the result runs
        // from 0 for black to 1 for white.
        return (0.2126f * cr.R + 0.7152f * cr.G + 0.0722f * cr.B) / 255f;
    }

    /// <summary>
    /// 获得图像色相
    /// </summary>
    /// <param name="cr">颜色</param>
    /// <returns>色相</returns>
    public static float GetHueFraction(this Color cr)
    {
        return cr.GetHue() / 360f;
    }

    /// <summary>
    /// 获得图像明度
    /// </summary>
    /// <param name="cr">颜色</param>
    /// <returns>明度</returns>
    public static float GetBrightness(this Color cr)
    {
        // HSV value is the largest channel, e.g. (200, 50, 0) gives 200 / 255 ≈ 0.78.
        return Math.Max(Math.Max(cr.R, cr.G), cr.B) / 255f;
    }

    /// <summary>
    /// HSV颜色的饱和度
    /// </summary>
    /// <param name="cr">颜色</param>
    /// <returns>饱和度</returns>
    public static float GetSaturation(this Color cr)
    {
        var max = Math.Max(cr.R, Math.Max(cr.G, cr.B));
        // Black has no defined saturation, and this check avoids dividing by zero.
        if (max == 0) return 0;
        var min = Math.Min(cr.R, Math.Min(cr.G, cr.B));
        return 1 - 1f * min / max;
    }



    /// <summary>
    /// 将0-255的值转换为0-100的百分比
    /// </summary>
    /// <param name="y">Y值</param>
    /// <returns>返回值</returns>
    public static int ToPercent(byte y)
    {
        // Rounds up, so any nonzero byte gives at least 1 percent, e.g. 1 becomes 1 and 128
        // becomes 51.
        return (int)Math.Ceiling(y / 255d * 100d);
    }

    /// <summary>
    /// 将一个0到100的整数值转换为0-255
    /// </summary>
    /// <param name="y">Y值</param>
    public static int PercentIntToByte(int y)
    {
        // Truncates toward zero and clamps input outside 0 to 100, e.g. 50 becomes 127 and 150
        // becomes 255.
        return GeometryMath.ClampInt((int)((y / 100d) * 255), 0, 255);
    }

    /// <summary>
    /// 将一个0到100的值转换为0-255
    /// </summary>
    /// <param name="y">0-100的百分比数值。</param>
    /// <returns>百分比数值所表示的255基底下的等价值。</returns>
    public static int PercentToByte(double y)
    {
        return GeometryMath.ClampInt((int)((y / 100d) * 255), 0, 255);
    }

    /// <summary>
    /// 将HSV转换为RGB
    /// </summary>
    /// <param name="h">色相</param>
    /// <param name="s">饱和度</param>
    /// <param name="v">明度</param>
    /// <returns>RGB颜色</returns>
    public static Color FromHsv(float h, float s, float v)
    {
        // h, s and v are expected as 0 to 1 fractions. h = 0.5 becomes 180 degrees, which is
        // sector 3.
        h *= 360;
        // hi is the 60-degree sector of the hue wheel and d is the position inside it. The % 6
        // folds h = 1 back onto sector 0.
        var hi = (int)Math.Floor(h / 60d) % 6;
        var d = (h / 60d) - Math.Floor(h / 60d);
        v *= 255;

        var ci = (int)v;
        var hs = (int)(v * (1d - s));
        var vs = (int)(v * (1 - (d * s)));
        var vs1 = (int)(v * (1 - ((1 - d) * s)));

        if (hi == 0)
            return Color.FromArgb(255, ci, vs1, hs);
        if (hi == 1)
            return Color.FromArgb(255, vs, ci, hs);
        if (hi == 2)
            return Color.FromArgb(255, hs, ci, vs1);
        if (hi == 3)
            return Color.FromArgb(255, hs, vs, ci);
        if (hi == 4)
            return Color.FromArgb(255, vs1, hs, ci);
        return Color.FromArgb(255, ci, hs, vs);
    }
}
