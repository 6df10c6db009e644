/*
 * Converts angles between decimal degrees and a packed D.MMSS number. In that number the two
 * digits after the point are minutes and the next two are seconds. FromDmsNumber unpacks a packed
 * value into degrees, and ToDmsNumber packs degrees back. FormatDms builds on ToDmsNumber to
 * produce a colon-separated string. ParseDms reassembles text fields into a packed number and
 * passes it to FromDmsNumber with model 1. No state is kept between calls.
 */
using System;
// ReSharper disable RedundantAssignment
// ReSharper disable RedundantCast
// ReSharper disable InconsistentNaming

public static class AngleConverter
{
        /// <summary>
        /// 经纬度格式转换
        /// </summary>
        /// <param name="value">值</param>
        /// <param name="model">模式</param>
        /// <returns></returns>
        public static double FromDmsNumber(double value, int model)
        {
            // The sign is removed first so that digit extraction works on the magnitude; it is
            // applied again according to model.
            var sig = Math.Sign(value);
            value = Math.Abs(value);
            var iDegree = Math.Floor(value);
            // Example: 30.1530 gives degree 30, then 15.30, minute 15 and seconds 30, so the
            // result is 30 + 15/60 + 30/3600 ≈ 30.2583.
            value = (value - iDegree) * 100;
            var iMinute = Math.Floor(value);
            var iSeconds = (value - iMinute) * 100;
            // A seconds field that reaches 99.999999 is carried into the minutes by subtracting
            // that amount.
            if (iSeconds >= 99.999999)
            {
                iMinute += 1;
                iSeconds -= 99.999999;
            }
            value = iDegree + iMinute / 60 + iSeconds / 3600;
            value = GeometryMath.NormalizeAngle360(value);
            // With model 1, a negative input is returned as 360 minus the normalized magnitude.
            // Model 0 keeps the sign, and any other model drops it.
            if (model == 1 && sig == -1)
                return 360 - value; //东西经
            if (model == 0)//东西经
                return value * sig;//正负
            return value; //南北纬
        }

        /// <summary>
        /// 将值从度转为度分秒的表达
        /// </summary>
        /// <param name="value">要转换的度</param>
        /// <returns></returns>
        public static double ToDmsNumber(double value)
        {
            value = GeometryMath.NormalizeAngle360(value);
            var iDegree = Math.Floor(value);
            // iMinute holds fractional minutes and iSeconds is their whole part. For example,
            // 30.2625 gives 15.75 minutes, so iSeconds is 15 and iTinySeconds about 45, packed as
            // about 30.1545.
            var iMinute = (value - iDegree) * 60;
            var iSeconds = Math.Floor(iMinute);
            var iTinySeconds = (iMinute - iSeconds) * 60;
            // Seconds that come out just under 60 are carried into the whole-minute count.
            if (iTinySeconds > 59.99999999)
            {
                iTinySeconds -= 59.99999999;
                iSeconds += 1;
            }
            return iDegree + iSeconds / 100 + iTinySeconds / 10000;
        }

        /// <summary>
        /// 从度 转为 度分
        /// </summary>
        /// <param name="value">度</param>
        /// <returns>度分</returns>
        public static double ToPackedMinutes(double value)
        {
            // The first two fractional digits are taken as whole minutes, and the rest as a
            // decimal part of a minute turned into seconds. For example, 30.155 gives minute 15
            // and 0.5·60/100 = 0.3, returning 30.153.
            var iDegree = Math.Floor(value);
            value = (value - iDegree) * 100;
            var iMinute = Math.Floor(value);
            var value2 = ((value - iMinute) * 60) / 100;
            return iDegree + (iMinute + value2) / 100;
        }

        /// <summary>
        /// 从度 转为 度分
        /// </summary>
        /// <param name="value">度</param>
        /// <returns>度分</returns>
        public static double ToPackedSeconds(double value)
        {
            // The split is the same as in ToPackedMinutes, but the leftover is divided by 60 and
            // added without scaling. For example, 30.155 gives 30 + 0.15 + 0.5/60 ≈ 30.158333.
            var iDegree = Math.Floor(value);
            value = (value - iDegree) * 100;
            var iMinute = Math.Floor(value);
            var value2 = ((value - iMinute) / 60);
            return iDegree + iMinute / 100 + value2;
        }

    /// <summary>
    /// 转换度
    /// </summary>
    /// <param name="value">值</param>
    /// <param name="fold">折</param>
    /// <param name="rd">取值类型</param>
    /// <returns></returns>
    public static string FormatDms(double value, int fold, CoordinateFormat rd)
        {
            value = ToDmsNumber(value);
            var value3 = Math.Floor(value);
            value = (value - value3) * 100;
            var y = Math.Floor(value);
            value = value - y;
            // Seconds are the last two packed digits times 100, rounded to fold decimals by
            // RoundToDecimals in mode rd. Rounding can reach 60, which the two checks below carry
            // into minutes and then into degrees.
            var value1 = GeometryMath.RoundToDecimals((value) * 100, fold, rd);
            if (value1 >= 59.999999999)
            {
                value1 = value1 - 60;
                y += 1;
            }
            if (y >= 59.999999999)
            {
                y = y - 60;
                value3 += 1;
            }
            double value2 = Math.Floor(value1);
            // Only the fractional seconds are formatted with fold digits and kept from the decimal
            // point on. So fold 2 on an angle that packs to 30.1530 yields "30:15:30:.00". If the
            // formatted text has no '.', the last field is empty.
            string value4 = ((value1 - value2)).ToString("f" + fold + "");
            int index = value4.IndexOf(".", StringComparison.Ordinal);
            value4 = index != -1 ? value4.Substring(index) : string.Empty;

            return string.Format("{0}:{1}:{2}:{3}", (int)value3, (int)y, (int)value2, value4);
        }

        /// <summary>
        /// 转换度
        /// </summary>
        /// <param name="nu">值</param>
        /// <returns></returns>
        public static double ParseDms(string nu)
        {
            // A plain number is read as an already packed D.MMSS value.
            if (double.TryParse(nu, out var den)) return FromDmsNumber(den, 1);
            // Adjacent separators such as "30° 15′" produce empty fields, which are dropped.
            var dms = nu.Split(new[] { ' ', ',', '/', 'ﾟ', '\'', '"', '°', '′', '″', '度', '分', '秒' }, StringSplitOptions.RemoveEmptyEntries);
            // Three or more fields are read as degrees, minutes and seconds; one or two fields are
            // read as degrees and minutes. An unparsable field counts as 0, so "30°15′30″" packs
            // to 30.1530 and converts to about 30.2583.
            if (dms.Length >= 3)
            {
                if (!double.TryParse(dms[0], out var d)) d = 0;
                if (!double.TryParse(dms[1], out var m)) m = 0;
                if (!double.TryParse(dms[2], out var s)) s = 0;

                den = d + (m / 100) + (s / 10000);
            }
            else if (dms.Length >= 1)
            {
                if (!double.TryParse(dms[0], out var d)) d = 0;
                if (dms.Length < 2 || !double.TryParse(dms[1], out var m)) m = 0;

                den = d + (m / 100);
            }
            else
            {
                // Input with no fields yields 0.
                return 0;
            }
            return FromDmsNumber(den, 1);
        }

}
