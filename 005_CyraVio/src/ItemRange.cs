/*
 * Three values fixed at construction and kept in declaration order for marshalling; the class
 * exposes no accessors for them.
 */
using System.Runtime.InteropServices;

[StructLayout(LayoutKind.Sequential)]
public class ItemRange
{
	readonly int merchantNameLinesReMap;

	readonly Stage tileMeasure;

	readonly int unitPriceReMap;

	public ItemRange(int disp, Stage over, int unitPriceX)
	{
		this.merchantNameLinesReMap = disp;
		this.tileMeasure = over;
		this.unitPriceReMap = unitPriceX;
	}
}
