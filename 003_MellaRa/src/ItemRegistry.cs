/// <summary>The work point list the launch guard runs on; the launcher command sets it.</summary>
internal static class ItemRegistry
{
    internal static WorkPointList Items { get; set; }
}

/// <summary>The work point list of the scan launch; nothing in the plug-in sets it yet.</summary>
internal static class ScanItemRegistry
{
    internal static WorkPointList Items { get; set; }
}

/// <summary>The work point list of the preview launch; the path recorder's command sets it.</summary>
internal static class PreviewItemRegistry
{
    internal static WorkPointList Items { get; set; }
}
