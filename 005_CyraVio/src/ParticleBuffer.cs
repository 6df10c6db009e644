/*
 * Takes a private unmanaged copy of count SurfacePoint structs, along with a stamp, a Point, a
 * Bounds3D and a Cursor2. The indexer hands out raw pointers into that copy, and they stay valid
 * only until Release frees it.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

public class ParticleBuffer
{
    readonly IntPtr psp;

    readonly int objDataCount;

    readonly ulong psp_count;

    readonly Point hiuchi_center;

    readonly Bounds3D camera;

    readonly Cursor2 sb;

    public unsafe ParticleBuffer(SurfacePoint* base_data, int count, ulong psp_count, Point c, Bounds3D camera, Cursor2 keyboard)
    {
        // The total is sizeof(SurfacePoint) times count, and the copy moves exactly that many
        // bytes, so base_data must hold at least count elements.
        int size = sizeof(SurfacePoint) * count;
        psp = Marshal.AllocHGlobal(size);
        SafeNativeMethods.CopyMemory(this.psp, new IntPtr(base_data), (uint)size);
        this.objDataCount = count;
        this.psp_count = psp_count;
        this.hiuchi_center = c;
        // Builds a new Bounds3D from the argument instead of keeping the caller's reference.
        this.camera =new Bounds3D(camera);
        this.sb = keyboard;
    }

    public IntPtr Buffer
    {
        get
        {
            return psp;
        }
    }

    public int Count
    {
        get
        {
            return objDataCount;
        }
    }

    public ulong Stamp
    {
        get
        {
            return psp_count;
        }
    }

    public Point Origin
    {
        get
        {
            return hiuchi_center;
        }
    }

    public Bounds3D View
    {
        get
        {
            return camera;
        }
    }

    public Cursor2 Owner
    {
        get
        {
            return sb;
        }
    }

    public unsafe SurfacePoint* this[int i]
    {
        get
        {
            // There is no bounds check: i must lie between 0 and Count minus 1, and the result
            // points i element sizes past the start of the block.
            return (SurfacePoint*)(psp + i * sizeof(SurfacePoint));
        }
    }


    /// <summary>
    /// Frees the block; call it once, and use no pointer from the indexer afterward.
    /// </summary>
    public void Release()
    {
        Marshal.FreeHGlobal(psp);
    }

    [System.Security.SuppressUnmanagedCodeSecurity()]
    static class SafeNativeMethods
    {
        [DllImport("kernel32.dll", EntryPoint = "RtlMoveMemory")]
        internal static extern void CopyMemory(IntPtr dest, IntPtr src, uint count);
    }
}
