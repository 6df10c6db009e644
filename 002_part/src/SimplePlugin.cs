/// <summary>
/// Registers this plugin type under a single key at startup.
/// </summary>
[Plugin]
internal class SimplePlugin : PluginBase
{
    [Plugin]
    static public void RegisterSimple(PluginRegistry e)
    {
        e.Register(n.es(31483), typeof(SimplePlugin));
    }
}
