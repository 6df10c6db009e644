namespace MsfCommon
{
    /// <summary>
    /// Callbacks a plug-in gives the host; the host makes one of each implementing class at start
    /// and tells it when a project folder was opened.
    /// </summary>
    public interface CommandPluginProvider
    {
        void DocumentOpened(string dataFolder);

        void ModifiedViewHeightRange();

        bool OnMessage(string message, object param);
    }
}
