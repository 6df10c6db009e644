/*
 * Mutable record of ids, counters, two Point3D values, doubles and flag bytes, laid out field by
 * field for marshalling. Each property reads and writes exactly one field, but property names
 * differ from field names. The field declaration order fixes the layout, not the property order.
 * Setters are internal, so only this assembly changes a record after it is created.
 */
using System;
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public class MeasurementRecord
{
    /// <summary>
    /// Backs the Id property; reordering or retyping any field here shifts the offsets of every
    /// later field in the sequential layout.
    /// </summary>
    ulong flags;

    int id;

    int type_id;

    int reallocflg;

    int reallocTime;

    Point3D scalexyz;

    Point3D patternxyz;

    double posX;

    double posY;

    int auto_flag;

    /// <summary>
    /// Every field starts at its default value, so these explicit zero initializers change nothing.
    /// </summary>
    byte rotateBaseFlag = 0;

    byte rotationAroundSelf = 0;

    uint moveOffset = 0;

    double speedx;

    double speedz;

    double aOmega;

    /// <summary>
    /// Ticks and Duration expose these two 64-bit counters.
    /// </summary>
    long countBeforeMove;

    long countStartMove;

    /// <summary>
    /// Id returns the ulong field flags; Frame, Rank, Group and Index below map to id, type_id,
    /// reallocflg and reallocTime, in that order.
    /// </summary>
    public ulong Id
    {
        get
        {
            return flags;
        }
        internal set
        {
            flags = value;
        }
    }

    public int Frame
    {
        get
        {
            return id;
        }
        internal set
        {
            id = value;
        }
    }

    public int Rank
    {
        get
        {
            return type_id;
        }
        internal set
        {
            type_id = value;
        }
    }

    public int Group
    {
        get
        {
            return reallocflg;
        }
        internal set
        {
            reallocflg = value;
        }
    }

    public int Index
    {
        get
        {
            return reallocTime;
        }
        internal set
        {
            reallocTime = value;
        }
    }

    public Point3D Origin
    {

        get
        {
            return scalexyz;
        }
        internal set
        {
            scalexyz = value;
        }
    }

    public Point3D Target
    {

        get
        {
            return patternxyz;
        }
        internal set
        {
            patternxyz = value;
        }
    }

    /// <summary>
    /// Radius and Weight map to posX and posY; Scale, Offset and Tolerance further down map to
    /// speedx, speedz and aOmega.
    /// </summary>
    public double Radius
    {
        get
        {
            return posX;
        }
        internal set
        {
            posX = value;
        }
    }

    public double Weight
    {
        get
        {
            return posY;
        }
        internal set
        {
            posY = value;
        }
    }

    public int Level
    {
        get
        {
            return auto_flag;
        }
        internal set
        {
            auto_flag = value;
        }
    }

    /// <summary>
    /// Kind maps to rotateBaseFlag and Mode to rotationAroundSelf; Checksum maps to the uint
    /// moveOffset.
    /// </summary>
    public byte Kind
    {
        get
        {
            return rotateBaseFlag;
        }
        internal set
        {
            rotateBaseFlag = value;
        }
    }

    public byte Mode
    {
        get
        {
            return rotationAroundSelf;
        }
        internal set
        {
            rotationAroundSelf = value;
        }
    }

    public uint Checksum
    {
        get
        {
            return moveOffset;
        }
        internal set
        {
            moveOffset = value;
        }
    }

    public double Scale
    {
        get
        {
            return speedx;
        }
        internal set
        {
            speedx = value;
        }
    }

    public double Offset
    {
        get
        {
            return speedz;
        }
        internal set
        {
            speedz = value;
        }
    }

    public double Tolerance
    {
        get
        {
            return aOmega;
        }
        internal set
        {
            aOmega = value;
        }
    }

    public long Ticks
    {
        get
        {
            return countBeforeMove;
        }
        internal set
        {
            countBeforeMove = value;
        }
    }

    public long Duration
    {
        get
        {
            return countStartMove;
        }
        internal set
        {
            countStartMove = value;
        }
    }
}
