/*
 * Unit tests pin down the geometry helpers with small hand-checkable cases: rectangle union,
 * intersection and corner setters, decimal rounding modes, the circular-curve elements of a
 * quarter circle, angle normalization, point-in-polygon and area, segment shrinking, division by
 * zero, and ray–triangle hits.
 */
using System;
using System.Collections.Generic;
using CyraVio;
using Xunit;

namespace MsfBlend.Tests
{
    public class GeometryTests
    {
        [Fact]
        public void UnionWithCoversBothRectangles()
        {
            var first = new RectangleD(0, 0, 2, 2);
            var second = new RectangleD(1, 1, 3, 3);
            first.UnionWith(second);
            // The expected Right of 4 is 1 plus 3, so the last two constructor arguments are
            // extents, not a far corner.
            Assert.Equal(RectangleD.Union(new RectangleD(0, 0, 2, 2), second), first);
            Assert.Equal(4.0, first.Right);
            Assert.Equal(0.0, first.Left);
        }

        [Fact]
        public void CornerSettersKeepTheOppositeCorner()
        {
            var rectangle = new RectangleD(0, 0, 4, 2);
            // Rectangle (0,0,4,2) has its bottom-right corner at (4,0), so moving the top-left
            // corner must leave that corner in place.
            rectangle.TopLeft = new Point2D(1, 3);
            Assert.Equal(new Point2D(4, 0), rectangle.BottomRight);
            rectangle.BottomRight = new Point2D(6, -1);
            Assert.Equal(new Point2D(1, 3), rectangle.TopLeft);
            Assert.Equal(new Point2D(6, -1), rectangle.BottomRight);
        }

        [Fact]
        public void DisjointIntersectionHasNegativeSize()
        {
            RectangleD overlap = RectangleD.Intersection(new RectangleD(0, 0, 1, 1), new RectangleD(3, 3, 1, 1));
            // Disjoint inputs give a negative width and height rather than an empty rectangle, so
            // callers must test the sign.
            Assert.True(overlap.Size.X < 0 && overlap.Size.Y < 0);
        }

        [Theory]
        [InlineData(CoordinateFormat.Truncate, 1.239, 1.23)]
        [InlineData(CoordinateFormat.Truncate, -1.239, -1.23)]
        [InlineData(CoordinateFormat.RoundUp, 1.231, 1.24)]
        [InlineData(CoordinateFormat.RoundUp, -1.231, -1.24)]
        [InlineData(CoordinateFormat.Round, 1.225, 1.23)]
        public void RoundToDecimalsFollowsItsMode(CoordinateFormat mode, double value, double expected)
        {
            // 1.225 has no exact binary form and lies just below the midpoint, so the expected
            // 1.23 shows Round absorbs that error; RoundUp goes away from zero.
            Assert.Equal(expected, GeometryMath.RoundToDecimals(value, 2, mode), 9);
        }

        [Fact]
        public void CurveTangentsOfQuarterCircle()
        {
            // For a 90° curve of radius 100: tangent 100·tan45° = 100, external 100·(sec45° − 1) ≈
            // 41.42, arc 100·π/2 ≈ 157.08, middle ordinate 100·(1 − cos45°) ≈ 29.29, long chord
            // 2·100·sin45° ≈ 141.42.
            var data = new CurveTangentData { ArcAngle = new MAngle(90), Radius = 100 };
            Assert.True(CurveGeometry.ComputeCurveTangents(ref data));
            Assert.Equal(100.0, data.TangentLength, 6);
            Assert.Equal(41.421356, data.ExternalDistance, 5);
            Assert.Equal(157.079633, data.ArcLength, 5);
            Assert.Equal(29.289322, data.MiddleOrdinate, 5);
            Assert.Equal(141.421356, data.LongChord, 5);

            var straight = new CurveTangentData { ArcAngle = new MAngle(0), Radius = 100 };
            // A zero arc angle has no curve, and the method reports that by returning false.
            Assert.False(CurveGeometry.ComputeCurveTangents(ref straight));
        }

        [Fact]
        public void AngleFromComponentsIsNormalized()
        {
            // Components (1,−1) point at −45°, which is reported as 315° in the 0–360 range.
            Assert.Equal(315.0, MAngle.FromComponents(1, -1).Degree, 9);
            Assert.Equal(270.0, MAngle.FromComponents(0, -5).Degree);
            // The two headings are exactly 180° apart, and that tie is resolved as clockwise.
            Assert.Equal(TurnDirection.Clockwise, MAngle.GetTurnDirection(new MAngle(10), new MAngle(190)));
        }

        [Fact]
        public void PointInPolygonAndSignedArea()
        {
            var square = new List<Point2D> { new Point2D(0, 0), new Point2D(4, 0), new Point2D(4, 4), new Point2D(0, 4) };
            Assert.True(PlanarGeometry.IsPointInPolygon(square, 2, 2));
            Assert.False(PlanarGeometry.IsPointInPolygon(square, 5, 2));
            // The vertices run counter-clockwise here; Math.Abs lets the check hold whatever sign
            // the order gives.
            Assert.Equal(16.0, Math.Abs(PlanarGeometry.PolygonArea(square)), 9);
        }

        [Fact]
        public void ShrinkFlatTriangleAndDivideByZeroKeepTheirDirection()
        {
            Point3D first = new Point3D(0, 0, 0), second = new Point3D(10, 0, 10);
            // Shrinking by 4 moves each end 2 units inward, so Z goes from 0 and 10 to 2 and 8.
            PlanarGeometry.ShrinkSegmentPairPoints(ref first, ref second, 4);
            Assert.Equal(2.0, first.Z, 9);
            Assert.Equal(8.0, second.Z, 9);
            // One side is far shorter than the others: the third vertex lies on the line of the longest side.
            Assert.True(PlanarGeometry.IsPointNearTriangleEdge(0, 0, 10, 0, 10, 1e-10));
            // Division by zero returns a value with the numerator's sign instead of throwing.
            Assert.True(GeometryMath.SafeDivide(1, 0) > 0);
            Assert.True(GeometryMath.SafeDivide(-1, 0) < 0);
        }

        [Fact]
        public void RayHitsTriangleOnlyInside()
        {
            Point3D a = new Point3D(0, 0, 0), b = new Point3D(4, 0, 0), c = new Point3D(0, 4, 0);
            // Both rays are vertical; (1,1) lies inside the triangle with legs of 4, while (3,3)
            // has x + y = 6, beyond the hypotenuse.
            Assert.True(GeometryQueries.IsRayIntersectingTriangle(new Point3D(1, 1, 5), new Point3D(1, 1, -5), a, b, c));
            Assert.False(GeometryQueries.IsRayIntersectingTriangle(new Point3D(3, 3, 5), new Point3D(3, 3, -5), a, b, c));
        }
    }
}
