/*
 * Carries values that MrasApi.GetMrasConstants2 hands to the native GetMrasConstants call. Its
 * sequential layout makes the field order below the memory layout that the native side reads. Its
 * properties have public getters and internal setters, so code outside this assembly can only read
 * them.
 */
using System;
using System.Runtime.InteropServices;
using CyraVio;

/// <summary>
/// This class provides the Mras constants.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class MrasConstants
{
    /// <summary>
    /// Keep these fields in this order and with these types. Adding, removing or reordering any of
    /// them shifts every later offset the native code expects.
    /// </summary>
    private Int32 imageWidth;
    private Int32 imageHeight;
    private Int32 bandCount;

    private Point2D minCorner;
    private Point2D maxCorner;

    private double resolution;

    private byte compression;
    private Int32 tileSize;
    private Int64 bufferSize;
    private Int64 maxBytes;

    public Int32 ImageWidth
    {
        get { return this.imageWidth; }
        internal set { this.imageWidth = value; }
    }

    public Int32 ImageHeight
    {
        get { return this.imageHeight; }
        internal set { this.imageHeight = value; }
    }

    public Int32 BandCount
    {
        get { return this.bandCount; }
        internal set { this.bandCount = value; }
    }

    public Point2D MinCorner
    {
        get { return this.minCorner; }
        internal set { this.minCorner = value; }
    }

    public Point2D MaxCorner
    {
        get { return this.maxCorner; }
        internal set { this.maxCorner = value; }
    }

    public double Resolution
    {
        get { return this.resolution; }
        internal set { this.resolution = value; }
    }

    public byte Compression
    {
        get { return this.compression; }
        internal set { this.compression = value; }
    }

    public Int32 TileSize
    {
        get { return this.tileSize; }
        internal set { this.tileSize = value; }
    }

    public Int64 BufferSize
    {
        get { return this.bufferSize; }
        internal set { this.bufferSize = value; }
    }

    public Int64 MaxBytes
    {
        get { return this.maxBytes; }
        internal set { this.maxBytes = value; }
    }
}
