/*
 * Owns one block of CoTaskMem memory that batches write vertices into and hand to OpenGL. Resize
 * swaps in a new block, so callers must read Handle again afterwards.
 */
using System;
using System.Drawing;
using OpenTK.Graphics.OpenGL;

using GL = OpenTK.Graphics.OpenGL.GL;
using MatrixMode = OpenTK.Graphics.OpenGL.MatrixMode;

internal class NativeBuffer : IDisposable {
    private int size;
    private IntPtr handle;

    internal NativeBuffer(int size) {
        Handle = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(size);
        this.size = size;
    }

    internal IntPtr Handle {
        get { return handle; }
        private set { handle = value; }
    }

    public void Dispose() {
        System.Runtime.InteropServices.Marshal.FreeCoTaskMem(Handle);
        Handle = IntPtr.Zero;
    }

    internal void Resize(int newSize) {
        // A zero size is raised to 1 byte before allocating.
        if (newSize == 0) {
            newSize = 1;
        }
        var newHandle = System.Runtime.InteropServices.Marshal.AllocCoTaskMem(newSize);
        // Passes the new block, the old block and the smaller of the two sizes to Formatter.afy,
        // before the old block is freed.
        Formatter.afy(newHandle, Handle, (uint)Math.Min(size, newSize));
        Dispose();
        Handle = newHandle;
        size = newSize;
    }
}
