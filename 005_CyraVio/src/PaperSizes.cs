/// <summary>
/// Maps each PaperSize value to a page width and height and then turns the page for landscape. The
/// sizes match PDF points of 1/72 inch, with A4 at 595 by 842. The switch only picks the base size
/// as listed, and orientation is applied once at the end, so adding a size means adding one case in
/// portrait or listed form.
/// </summary>
public static class PaperSizes
{
	/// <summary>
	/// Any Binary value other than Landscape returns the size exactly as listed.
	/// </summary>
	public static System.Drawing.Size GetPaperSize(PaperSize paperSize, Binary orientation)
	{
		System.Drawing.Size size;
		switch (paperSize)
		{
			case PaperSize.A4: size = new System.Drawing.Size(595, 842); break;
			case PaperSize.B5: size = new System.Drawing.Size(498, 709); break;
			case PaperSize.Letter: size = new System.Drawing.Size(612, 793); break;
			case PaperSize.Legal: size = new System.Drawing.Size(612, 1010); break;
			case PaperSize.Executive: size = new System.Drawing.Size(521, 757); break;
			case PaperSize.A0: size = new System.Drawing.Size(2383, 3371); break;
			case PaperSize.A1: size = new System.Drawing.Size(1683, 2384); break;
			case PaperSize.A2: size = new System.Drawing.Size(1190, 1684); break;
			case PaperSize.A3: size = new System.Drawing.Size(841, 1191); break;
			case PaperSize.A5: size = new System.Drawing.Size(419, 596); break;
			case PaperSize.A6: size = new System.Drawing.Size(297, 420); break;
			case PaperSize.A7: size = new System.Drawing.Size(209, 298); break;
			case PaperSize.A8: size = new System.Drawing.Size(147, 210); break;
			case PaperSize.A9: size = new System.Drawing.Size(104, 148); break;
			case PaperSize.A10: size = new System.Drawing.Size(73, 105); break;
			case PaperSize.B0: size = new System.Drawing.Size(2834, 4009); break;
			case PaperSize.B1: size = new System.Drawing.Size(2004, 2835); break;
			case PaperSize.B10: size = new System.Drawing.Size(87, 125); break;
			case PaperSize.B2: size = new System.Drawing.Size(1417, 2005); break;
			case PaperSize.B3: size = new System.Drawing.Size(1000, 1418); break;
			case PaperSize.B4: size = new System.Drawing.Size(708, 1001); break;
			case PaperSize.B6: size = new System.Drawing.Size(354, 499); break;
			case PaperSize.B7: size = new System.Drawing.Size(249, 355); break;
			case PaperSize.B8: size = new System.Drawing.Size(175, 250); break;
			case PaperSize.B9: size = new System.Drawing.Size(124, 176); break;
			case PaperSize.C5E: size = new System.Drawing.Size(462, 650); break;
			case PaperSize.Comm10E: size = new System.Drawing.Size(297, 684); break;
			case PaperSize.DLE: size = new System.Drawing.Size(311, 624); break;
			case PaperSize.Folio: size = new System.Drawing.Size(595, 936); break;
			case PaperSize.Tabloid: size = new System.Drawing.Size(792, 1225); break;
			// Ledger, Size840x633, Size3888x2881 and Size4320x3456 are listed wider than tall, so
			// choosing Landscape gives them a taller-than-wide result; Ledger, for example,
			// becomes 791 by 1224.
			case PaperSize.Ledger: size = new System.Drawing.Size(1224, 791); break;
			case PaperSize.Size840x633: size = new System.Drawing.Size(840, 633); break;
			case PaperSize.Size1584x2158: size = new System.Drawing.Size(1584, 2158); break;
			case PaperSize.Size3888x2881: size = new System.Drawing.Size(3888, 2881); break;
			case PaperSize.Size4320x3456: size = new System.Drawing.Size(4320, 3456); break;
			case PaperSize.Size212x213: size = new System.Drawing.Size(212, 213); break;
			case PaperSize.Size1008x1351: size = new System.Drawing.Size(1008, 1351); break;
			case PaperSize.Size932x1370: size = new System.Drawing.Size(932, 1370); break;
			case PaperSize.C0: size = new System.Drawing.Size(2599, 3677); break;
			case PaperSize.C1: size = new System.Drawing.Size(1836, 2600); break;
			case PaperSize.C2: size = new System.Drawing.Size(1298, 1837); break;
			case PaperSize.C3: size = new System.Drawing.Size(918, 1299); break;
			case PaperSize.C4: size = new System.Drawing.Size(649, 919); break;
			case PaperSize.C5: size = new System.Drawing.Size(459, 650); break;
			case PaperSize.C6: size = new System.Drawing.Size(323, 460); break;
			case PaperSize.C7: size = new System.Drawing.Size(229, 324); break;
			case PaperSize.C8: size = new System.Drawing.Size(161, 230); break;
			case PaperSize.C9: size = new System.Drawing.Size(113, 162); break;
			case PaperSize.C10: size = new System.Drawing.Size(79, 114); break;
			case PaperSize.JisB3: size = new System.Drawing.Size(1031, 1460); break;
			case PaperSize.JisB4: size = new System.Drawing.Size(728, 1032); break;
			// A value with no case here, such as an integer cast to PaperSize, throws
			// ArgumentOutOfRangeException without a parameter name.
			default: throw new System.ArgumentOutOfRangeException();
		}
		// The swap ignores aspect ratio: Landscape always exchanges width and height, so A4
		// becomes 842 by 595 and Size212x213 becomes 213 by 212.
		return orientation == Binary.Landscape ? new System.Drawing.Size(size.Height, size.Width) : size;
	}
}
