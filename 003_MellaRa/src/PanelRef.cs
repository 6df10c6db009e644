/// <summary>The main form's first panel, as its saved state names it.</summary>
internal class PrimaryPanelRef
{
}

/// <summary>The main form's second panel, as its saved state names it.</summary>
internal class SecondaryPanelRef
{
}
