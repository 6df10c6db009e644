/*
 * Keeps a list of 2D points together with an anchor, a heading and two distances, from which two
 * derived points are placed beside the anchor. The point list is exposed read-only. TryAddUnique
 * and TryRemove recompute AverageY as the mean Y of the list, while Add appends without updating
 * it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.InteropServices;
using CyraVio;

internal class PointTrail
{
    private double _offset, _averageY;
    private MAngle _heading;
    private double _firstDistance, _secondDistance;
    private MXY _anchor;
    private MXY _firstPoint, _secondPoint;
    private readonly List<MXY> _points = new List<MXY>();

    internal PointTrail()
    {
    }

    /// <summary>
    /// The list is copied into this instance's own list, so the two trails never share one. The
    /// distances and derived points are copied as stored values, not recomputed.
    /// </summary>
    internal PointTrail(PointTrail other)
    {
        Offset = other.Offset;
        AverageY = other.AverageY;
        Anchor = other.Anchor;
        Heading = other.Heading;
        FirstDistance = other.FirstDistance;
        SecondDistance = other.SecondDistance;
        FirstPoint = other.FirstPoint;
        SecondPoint = other.SecondPoint;
        _points.AddRange(other._points);
    }

    internal double Offset
    {
        get { return _offset; }
        set { _offset = value; }
    }

    internal double AverageY
    {
        get { return _averageY; }
        set { _averageY = value; }
    }

    internal MXY Anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    internal MAngle Heading
    {
        get { return _heading; }
        set { _heading = value; }
    }

    internal double FirstDistance
    {
        get { return _firstDistance; }
        private set { _firstDistance = value; }
    }

    internal double SecondDistance
    {
        get { return _secondDistance; }
        private set { _secondDistance = value; }
    }

    internal MXY FirstPoint
    {
        get { return _firstPoint; }
        set { _firstPoint = value; }
    }

    internal MXY SecondPoint
    {
        get { return _secondPoint; }
        set { _secondPoint = value; }
    }

    internal ReadOnlyCollection<MXY> Points
    {
        get { return _points.AsReadOnly(); }
    }

    internal bool Contains(MXY t)
    {
        MXY xy = t;

        if (_points.Count == 0)
            return false;

        // Matches with MXY's == operator. TryRemove relies on List.Remove, which uses the default
        // equality comparer instead.
        return _points.Exists(t1 => t1 == xy);
    }

    internal void Add(in MXY t)
    {
        _points.Add(t);
    }

    internal bool TryAddUnique(in MXY t)
    {
        if (!Contains(t))
        {
            _points.Add(t);
            RecalculateAverageY();

            return true;
        }

        return false;
    }

    internal bool TryRemove(in MXY t)
    {
        if (_points.Remove(t))
        {
            RecalculateAverageY();

            return true;
        }

        return false;
    }

    internal void SetFirstDistance(double distance)
    {
        FirstDistance = distance;
        // Places the point FirstDistance away from Anchor along Heading turned by 90. It is
        // computed only here, so Anchor and Heading must be set before this call, and later
        // changes to them do not move it.
        FirstPoint = Anchor + (Heading - 90.0).ToScaledVector(FirstDistance);
    }

    internal void SetSecondDistance(double distance)
    {
        SecondDistance = distance;
        // Same placement as SetFirstDistance, using SecondDistance.
        SecondPoint = Anchor + (Heading - 90.0).ToScaledVector(SecondDistance);
    }

    private void RecalculateAverageY()
    {
        // With an empty list AverageY keeps its last value, so removing the final point leaves the
        // old average.
        if (_points.Count > 0)
            AverageY = _points.Average(xy => xy.Y);
    }
}
