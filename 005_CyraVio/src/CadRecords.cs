/// <summary>
/// Records of the CAD file tables and entities that CadExporter hands to CadWriter and MapImporter
/// reads back from it. Where the importer reads a field under another name, that name is a
/// property over the same field.
/// </summary>
public struct LayerDefinition
{
    public string Name;
    public int Visible;
}

/// <summary>A named (predefined) colour.</summary>
public struct StyleRecord
{
    public string Name;
}

/// <summary>A named (predefined) line type.</summary>
public struct LineTypeRecord
{
    public string Name;
}

public struct AppIdRecord
{
    public string Name;
}

/// <summary>Sheet: Type 0..4 is A0..A4, 9 a free size of Width by Height; Orientation 1 is landscape.</summary>
public struct HeaderRecord
{
    public string Name;
    public int Type;
    public int Index;
    public int Width;
    public int Height;

    public int Orientation => Index;
}

/// <summary>Start of a block definition; the entities that follow belong to the block Name.</summary>
public struct LayerRecord
{
    public string Name;
}

/// <summary>A placed block.</summary>
public struct InsertRecord
{
    public int LayerIndex;
    public string BlockName;
    public double X;
    public double Y;
    public double ScaleX;
    public double ScaleY;
    public double Angle;
}

public struct MTextRecord
{
    public int Index;
    public int Color;
    public int TextStyle;
    public string Text;
    public double X;
    public double Y;
    public double Height;
    public double Width;
    public double LineSpacing;
    public double Rotation;
    public double Oblique;
    /// <summary>1..9: top, middle, bottom rows of left, centre, right.</summary>
    public int Attachment;
    /// <summary>1 is horizontal text.</summary>
    public int Direction;

    public int Mode => Direction;
    public double Slant => Oblique;
    public int Alignment => Attachment;
    public double Angle => Rotation;
}
