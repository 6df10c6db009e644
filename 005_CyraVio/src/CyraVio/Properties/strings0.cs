namespace CyraVio.Properties
{
    /// <summary>
    /// Theme's standard texts (font and label texts), kept in the Resources .resx beside this file.
    /// </summary>
    internal static class strings0
    {
        internal static string GetStandardTextForBrightness => Resources.ResourceManager.GetString("StandardTextForBrightness", Resources.Culture);

        internal static string GetStandardTextForDarkness => Resources.ResourceManager.GetString("StandardTextForDarkness", Resources.Culture);

        internal static string GetStandardtextForRetrieving => Resources.ResourceManager.GetString("StandardTextForRetrieving", Resources.Culture);
    }
}
