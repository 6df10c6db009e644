/*
 * Holds four values laid out in declaration order for marshalling. All fields are readonly, so the
 * constructor is the only place they are set.
 */
using System.Runtime.InteropServices;

/// <summary>
/// 受け渡し用のレコード
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public class NativeRecord
{
    private readonly ulong eye;

    private readonly ulong eyesight;

    /// <summary>
    /// I1 marshals the bool as one byte rather than the default four-byte Win32 BOOL.
    /// </summary>
    [MarshalAs(UnmanagedType.I1)]
    private readonly bool cameraZSpin;

    private readonly double matrixResult;

    /// <summary>
    /// インスタンスのコンストラクタ
    /// </summary>
    public NativeRecord(ulong pos3Eye, ulong pos3Eyesight, bool bolCameraZSpin, double dblMatResult)
    {
        this.eye = pos3Eye;
        this.eyesight = pos3Eyesight;
        this.cameraZSpin = bolCameraZSpin;
        this.matrixResult = dblMatResult;
    }
}
