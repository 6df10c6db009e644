using System.Drawing;

public partial class SurfaceStyle
{
	private unsafe partial struct PaletteBuffer
	{
		/// <summary>
		/// The first sixteen colours, three bytes (red, green, blue) each; missing ones stay black.
		/// </summary>
		internal PaletteBuffer(Color[] colors)
		{
			fixed (byte* p = block)
			{
				for (int i = 0; i < 16 && i < colors.Length; i++)
				{
					p[i * 3] = colors[i].R;
					p[i * 3 + 1] = colors[i].G;
					p[i * 3 + 2] = colors[i].B;
				}
			}
		}

		internal Color[] Colors
		{
			get
			{
				Color[] colors = new Color[16];
				fixed (byte* p = block)
				{
					for (int i = 0; i < 16; i++)
					{
						colors[i] = Color.FromArgb(p[i * 3], p[i * 3 + 1], p[i * 3 + 2]);
					}
				}
				return colors;
			}
		}
	}
}
