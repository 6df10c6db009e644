using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

/// <summary>
/// 行列バッファ
/// </summary>
[StructLayout(LayoutKind.Sequential)]
internal struct MatrixBuffer
{
	/// <summary>
	/// 行列要素のバッファ
	/// </summary>
	[UnsafeValueType]
	[StructLayout(LayoutKind.Sequential, Size = 128)]
	public struct MatrixData
	{
		public double Value;
	}

	private const int ElementCount = 16;

	private MatrixBuffer.MatrixData data;

	/// <summary>
	/// Buffer holding the matrix's elements in the row-major order ToMatrix reads them back in.
	/// </summary>
	internal unsafe MatrixBuffer(Matrix4 matrix)
	{
		data = default(MatrixBuffer.MatrixData);
		fixed (double* ptr = &data.Value)
		{
			for (int k = 0; k < ElementCount; k++)
			{
				ptr[k] = matrix[k / 4, k % 4];
			}
		}
	}

	/// <summary>
	/// 行列オブジェクトを返す
	/// </summary>
	/// <returns>行列オブジェクト</returns>
	internal unsafe Matrix4 ToMatrix()
	{
		Matrix4 result = new Matrix4();
		// Reads the doubles in row-major order: element k goes to row k/4, column k%4.
		fixed (double* ptr = &data.Value)
		{
			result[0, 0] = *ptr;
			result[0, 1] = ptr[1];
			result[0, 2] = ptr[2];
			result[0, 3] = ptr[3];
			result[1, 0] = ptr[4];
			result[1, 1] = ptr[5];
			result[1, 2] = ptr[6];
			result[1, 3] = ptr[7];
			result[2, 0] = ptr[8];
			result[2, 1] = ptr[9];
			result[2, 2] = ptr[10];
			result[2, 3] = ptr[11];
			result[3, 0] = ptr[12];
			result[3, 1] = ptr[13];
			result[3, 2] = ptr[14];
			result[3, 3] = ptr[15];
		}
		return result;
	}
}
