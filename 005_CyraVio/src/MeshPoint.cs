/*
 * Holds one grid node of the mesh: its row and column indices, position, packed color,
 * classification state and links to two neighbours. GridBuilder sets the links, MeshFile saves
 * them as indices through Index, and other code walks them to find cells. The color is one uint
 * with red, green and blue in bits 16–23, 8–15 and 0–7, exposed as separate bytes and as a
 * System.Drawing.Color.
 */
using System;
using System.Text;
using Encoding = System.Text.Encoding;

using CyraVio;

public class MeshPoint {
    private int gridX;

    private int gridY;

    private Point3D position;

    private uint color;

    private SectionKind state;

    private MeshPoint rightNeighbor;

    private MeshPoint downNeighbor;

    private int index;

    public int GridX {
        get {
            return gridX;
        }
        set {
            gridX = value;
        }
    }

    public int GridY {
        get {
            return gridY;
        }
        set {
            gridY = value;
        }
    }

    public Point3D Position {
        get {
            return position;
        }
        set {
            position = value;
        }
    }

    public uint Color {
        get {
            return color;
        }
        set {
            color = value;
        }
    }

    public SectionKind State {
        get {
            return state;
        }
        set {
            state = value;
        }
    }

    public MeshPoint RightNeighbor {
        get {
            return rightNeighbor;
        }
        set {
            rightNeighbor = value;
        }
    }

    public MeshPoint DownNeighbor {
        get {
            return downNeighbor;
        }
        set {
            downNeighbor = value;
        }
    }

    public int Index {
        get {
            return index;
        }
        set {
            index = value;
        }
    }

    public bool IsActive {
        get {
            return State == SectionKind.Active;
        }
    }

    public bool IsBoundary {
        get {
            return State == SectionKind.Boundary;
        }
    }

    public bool IsExcluded {
        get {
            return State == SectionKind.Excluded;
        }
    }

    /// <summary>
    /// Prefers RightNeighbor.DownNeighbor; only when RightNeighbor is null does it try
    /// DownNeighbor.RightNeighbor. If RightNeighbor exists but has no DownNeighbor, the result is
    /// null without trying the other path.
    /// </summary>
    public MeshPoint DiagonalNeighbor {
        get {
            MeshPoint left = RightNeighbor;

            if (left != null) {
                return RightNeighbor.DownNeighbor;
            }

            MeshPoint right = DownNeighbor;

            if (right != null) {
                return right.RightNeighbor;
            }

            return null;
        }
    }

    /// <summary>
    /// Alpha is not stored; reading always gives an opaque color, and setting drops value.A.
    /// </summary>
    public System.Drawing.Color DrawColor {
        get {
            return System.Drawing.Color.FromArgb(Red, Green, Blue);
        }
        set {
            byte red = value.R;

            Red = red;

            Green = value.G;

            Blue = value.B;
        }
    }

    /// <summary>
    /// Each channel setter clears its own byte and also bits 24–31, then ORs in the new value.
    /// Example: Color 0x00123456 with Green = 0xAB becomes 0x0012AB56.
    /// </summary>
    public byte Red {
        get {
            return (byte)(Color >> 16);
        }
        set {
            uint red = (uint)(value << 16);

            Color &= 0x0000FFFFu;
            Color |= red;
        }
    }

    public byte Green {
        get {
            return (byte)(Color >> 8);
        }
        set {
            uint green = (uint)(value << 8);

            Color &= 0x00FF00FFu;
            Color |= green;
        }
    }

    public byte Blue {
        get {
            return (byte)Color;
        }
        set {
            Color &= 0x00FFFF00u;
            Color |= value;
        }
    }
}
