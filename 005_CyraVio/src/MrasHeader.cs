/*
 * Holds file header values in a sequentially laid out class, so the declared field order and types
 * fix its memory layout for interop. Each property exposes one field with a public getter and an
 * internal setter, which keeps the values read-only outside this assembly. The class does no
 * computation or validation of its own.
 */
using System;
using System.Runtime.InteropServices;
using CyraVio;

// Do not change the order of member variables in the following structs because they are naturally aligned
// by the marshaller to special memory address boundaries.

/// <summary>
/// This class provides MrasFile header information.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class MrasHeader
{
    /// <summary>
    /// The three 64-bit unsigned values lead the layout, so they take the first 24 bytes with no
    /// padding between them.
    /// </summary>
    private UInt64 fileId;
    private UInt64 blockId;
    private UInt64 offset;

    private int width;
    private int height;
    private Kind2 projection;
    private int columns;
    private int rows;

    private Point3D origin;
    private Point3D extent;
    private double scale;

    /// <summary>
    /// Depth and flags are single bytes set between wider fields. Sequential layout pads after each
    /// one to align the next field, so widening or moving them changes the offsets of everything
    /// that follows.
    /// </summary>
    private byte depth;
    private int bands;
    private byte flags;
    private Int64 dataSize;
    private Int64 tileCount;

    public UInt64 FileId
    {
        get { return this.fileId; }
        internal set { this.fileId = value; }
    }

    public UInt64 BlockId
    {
        get { return this.blockId; }
        internal set { this.blockId = value; }
    }

    public UInt64 Offset
    {
        get { return this.offset; }
        internal set { this.offset = value; }
    }

    public int Width
    {
        get { return this.width; }
        internal set { this.width = value; }
    }

    public int Height
    {
        get { return this.height; }
        internal set { this.height = value; }
    }

    public Kind2 Projection
    {
        get { return this.projection; }
        internal set { this.projection = value; }
    }

    public int Columns
    {
        get { return this.columns; }
        internal set { this.columns = value; }
    }

    public int Rows
    {
        get { return this.rows; }
        internal set { this.rows = value; }
    }

    public Point3D Origin
    {
        get { return this.origin; }
        internal set { this.origin = value; }
    }

    public Point3D Extent
    {
        get { return this.extent; }
        internal set { this.extent = value; }
    }

    public double Scale
    {
        get { return this.scale; }
        internal set { this.scale = value; }
    }

    public byte Depth
    {
        get { return this.depth; }
        internal set { this.depth = value; }
    }

    public int Bands
    {
        get { return this.bands; }
        internal set { this.bands = value; }
    }

    public byte Flags
    {
        get { return this.flags; }
        internal set { this.flags = value; }
    }

    public Int64 DataSize
    {
        get { return this.dataSize; }
        internal set { this.dataSize = value; }
    }

    public Int64 TileCount
    {
        get { return this.tileCount; }
        internal set { this.tileCount = value; }
    }
}
