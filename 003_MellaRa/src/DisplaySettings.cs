/*
 * Holds display options: a point size in pixels, two colours and a vertical scale, each behind a
 * SettingName-tagged property. ZScale is a text view of ZScaleValue that parses and clamps on
 * write. PointPixelSize ignores values outside 1 to 10 instead of clamping them.
 */
using System;
using System.Drawing;

internal class DisplaySettings
{
    private int _pointPixelSize;
    private Color _waterColor = Color.DodgerBlue, _movedColor = Color.Red;
    private double _scale = 1.0;

    public DisplaySettings()
    {
        // Goes through the setter, so the default of 2 passes the 1 to 10 check.
        PointPixelSize = 2;
    }

    [SettingName("ZScale")]
    public String ZScale
    {
        // Always shows one decimal place, whatever precision ZScaleValue holds.
        get { return this.ZScaleValue.ToString("F1"); }
        set
        {
            double r;

            if (!double.TryParse(value, out r))
                return;

            // Out-of-range input is clamped, not rejected: "0.02" stores 0.1 and "12000" stores
            // 9999.9. Unparsable text leaves the scale as it was.
            if (r < 0.1)
                r = 0.1;
            else if (r > 9999.9)
                r = 9999.9;

            this.ZScaleValue = r;
        }
    }

    [SettingName("PointPixelSize")]
    public int PointPixelSize
    {
        get { return (_pointPixelSize); }
        set
        {
            int varout = value;
            int varIn = 1;

            if (varout < varIn)
                return;

            if (value > 10)
                return;

            _pointPixelSize = value;
        }
    }

    [SettingName("WaterColor")]
    public Color WaterColor
    {
        get { return _waterColor; }
        set { _waterColor = value; }
    }

    [SettingName("MovedColor")]
    public Color MovedColor
    {
        get { return _movedColor; }
        set { _movedColor = value; }
    }

    /// <summary>
    /// Unlike ZScale, this setter stores any value without clamping.
    /// </summary>
    public double ZScaleValue
    {
        get { return _scale; }
        set { _scale = value; }
    }
}
