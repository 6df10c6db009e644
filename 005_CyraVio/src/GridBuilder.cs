/*
 * Lays a rectangular grid of mesh points over an outline polygon and marks which points form
 * usable cells. BuildGrid stores the grid origin, rotation and spacings in document.View, measures
 * the outline in grid coordinates to size the grid with a one-cell margin, then hands a
 * grid-to-world transform to CreateGridPoints. CreateGridPoints appends points to
 * document.Elements in column-major order and links each point to its RightNeighbor and
 * DownNeighbor by position. ClassifyPoints is a separate step that uses those links afterwards and
 * turns each point into Active or Excluded.
 */
using System;
using System.Collections.Generic;

using CyraVio;

internal static class GridBuilder {
    public static void BuildGrid(Document2 document, IList<Point3D> outline, Point2D origin, MAngle rotation, double rowSpacing, double columnSpacing) {
        document.View.Origin = origin;
        document.View.Rotation = rotation;
        document.View.Scale = rowSpacing;
        document.View.Tilt = columnSpacing;
        document.View.IsLocked = false;

        // The first matrix uses the negated origin and a rotation about the negative z axis, and
        // is used to carry outline points into grid coordinates, where the bounds are measured.
        Matrix4 transform = new Matrix4();

        transform.SetTranslation(-origin.X, -origin.Y, 0d);
        transform.SetRotation(ref rotation, 0d, 0d, -1d);

        Bounds3D bounds = new Bounds3D();

        foreach (Point3D point in outline) {
            Point3D local = transform.TransformPoint3D(point);

            bounds.IncludePoint(ref local);
        }

        // FrameCount and DepthCount hold the lowest column and row index, not a count. For
        // example, with Min.X 3.5, Max.X 9 and columnSpacing 2: floor(1.75) - 1 = 0, ceil(4.5) + 1
        // = 6, so ColumnCount = 6 - 0 + 1 = 7 columns, leaving at least one spare column on each
        // side.
        document.View.FrameCount = (int)Math.Floor(bounds.Min.X / columnSpacing) - 1;
        document.View.DepthCount = (int)Math.Floor(bounds.Min.Y / rowSpacing) - 1;

        int maxColumn = (int)Math.Ceiling(bounds.Max.X / columnSpacing) + 1;
        int maxRow = (int)Math.Ceiling(bounds.Max.Y / rowSpacing) + 1;

        document.View.RowCount = maxRow - document.View.DepthCount + 1;
        document.View.ColumnCount = maxColumn - document.View.FrameCount + 1;

        // The second matrix uses the positive rotation and origin and carries grid coordinates
        // back into outline coordinates.
        transform = new Matrix4();
        transform.SetRotation(ref rotation, 0d, 0d, 1d);
        transform.SetTranslation(origin.X, origin.Y, 0d);

        CreateGridPoints(document, transform, outline);
    }

    internal static void ClassifyPoints(Document2 document) {
        // A point and its right, down and diagonal neighbours make up one cell. Only when all four
        // are not Excluded does the cell count, and then all four become Active. A point on a grid
        // edge lacks a neighbour, so it never reaches 4 on its own cell but can still become
        // Active through a neighbouring cell.
        foreach (MeshPoint point in document.Elements) {
            int count = 0;
            MeshPoint right = point.RightNeighbor;
            MeshPoint down = point.DownNeighbor;
            MeshPoint diagonal = right?.DownNeighbor;

            if (!point.IsExcluded) {
                count++;
            }

            if (right != null && !right.IsExcluded) {
                count++;
            }

            if (down != null && !down.IsExcluded) {
                count++;
            }

            if (diagonal != null && !diagonal.IsExcluded) {
                count++;
            }

            if (count != 4) {
                continue;
            }

            point.State = SectionKind.Active;
            right.State = SectionKind.Active;
            down.State = SectionKind.Active;
            diagonal.State = SectionKind.Active;
        }

        // Whatever is still Unassigned belonged to no complete cell and becomes Excluded.
        foreach (MeshPoint point in document.Elements) {
            if (point.State == SectionKind.Unassigned) {
                point.State = SectionKind.Excluded;
            }
        }
    }

    /// <summary>
    /// The index arithmetic below assumes document.Elements is empty when this runs, so that the
    /// point for (column, row) sits at column * RowCount + row.
    /// </summary>
    internal static void CreateGridPoints(Document2 document, Matrix4 transform, IList<Point3D> outline) {
        for (int column = 0; column < document.View.ColumnCount; column++) {
            double x = (column + document.View.FrameCount) * document.View.Tilt;

            for (int row = 0; row < document.View.RowCount; row++) {
                double y = (row + document.View.DepthCount) * document.View.Scale;
                Point3D position = transform.TransformXYZ(x, y, 0d);
                MeshPoint point = new MeshPoint() {
                    GridX = row + document.View.DepthCount,
                    GridY = column + document.View.FrameCount,
                    Position = position
                };

                // Points inside the outline stay Unassigned so that ClassifyPoints can decide
                // them; points outside are Excluded at once.
                point.State = PlanarGeometry.IsPointInPolygonXYPoint3D(outline, ref position) ? SectionKind.Unassigned : SectionKind.Excluded;
                document.Elements.Add(point);
            }
        }

        for (int column = 0; column < document.View.ColumnCount; column++) {
            for (int row = 0; row < document.View.RowCount; row++) {
                int index = column * document.View.RowCount + row;

                // RightNeighbor is the next row within the same column (index + 1), and
                // DownNeighbor is the same row in the next column (index + RowCount). Points in
                // the last row or last column keep null links.
                if (row < document.View.RowCount - 1) {
                    document.Elements[index].RightNeighbor = document.Elements[index + 1];
                }

                if (column < document.View.ColumnCount - 1) {
                    document.Elements[index].DownNeighbor = document.Elements[index + document.View.RowCount];
                }
            }
        }
    }
}
