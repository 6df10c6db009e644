/*
 * A plain mutable holder for a position, a rotation, two real values, four counts and a lock flag,
 * exposed through get/set properties with no validation or change notification.
 */
using CyraVio;

// Класс заголовка контура
public class ViewState
{
    #region Private data members

    private Point2D origin;

    private MAngle rotation;

    private double scale;

    private double tilt;

    private int rowCount;

    private int columnCount;

    private int depthCount;

    private int frameCount;

    private bool isLocked;

    #endregion


    #region Properties

    /// <summary>
    /// Setters store any value as given, so zero or negative counts are kept. Document2 replaces
    /// the whole instance on construction and Reset rather than clearing these fields. A fresh
    /// instance starts with its numbers at zero and IsLocked false.
    /// </summary>
    public Point2D Origin
    {
        get
        {
            return origin;
        }
        set
        {
            origin = value;
        }
    }

    public MAngle Rotation
    {
        get
        {
            return rotation;
        }
        set
        {
            rotation = value;
        }
    }

    public double Scale
    {
        get
        {
            return scale;
        }
        set
        {
            scale = value;
        }
    }

    public double Tilt
    {
        get
        {
            return tilt;
        }
        set
        {
            tilt = value;
        }
    }

    public int RowCount
    {
        get
        {
            return rowCount;
        }
        set
        {
            rowCount = value;
        }
    }

    public int ColumnCount
    {
        get
        {
            return columnCount;
        }
        set
        {
            columnCount = value;
        }
    }

    public int DepthCount
    {
        get
        {
            return depthCount;
        }
        set
        {
            depthCount = value;
        }
    }

    public int FrameCount
    {
        get
        {
            return frameCount;
        }
        set
        {
            frameCount = value;
        }
    }

    public bool IsLocked
    {
        get
        {
            return isLocked;
        }
        set
        {
            isLocked = value;
        }
    }
    #endregion
}
