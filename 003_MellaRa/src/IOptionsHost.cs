/// <summary>A page of the options dialog: it writes its controls back to the settings.</summary>
public interface IOptionsHost
{
    void SaveOptions();
}
