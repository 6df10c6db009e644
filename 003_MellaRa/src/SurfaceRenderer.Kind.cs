internal partial class SurfaceRenderer
{
    /// <summary>
    /// The colouring the settings ask for, handed to the engine as its colouring kind. A mode that
    /// colours by an additional field uses the file's field of that name when it has one; its
    /// colour ramp and value range then come from that field.
    /// </summary>
    private static Weight2 GetRenderKind(PointViewSettings settings, out ItemDefinition entry, out Edge2 buffer)
    {
        entry = FindEntry(settings.PointColorMode.ToString());
        buffer = entry?.Style ?? Edge2.NANAME_HISHOU;
        return (Weight2)settings.PointColorMode;
    }

    private static Range GetSourceMode(Weight2 kind, ItemDefinition entry) =>
        entry?.Size ?? Range.EmptyRange;
}
