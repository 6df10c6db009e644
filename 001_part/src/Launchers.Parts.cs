using System;
using System.IO;

/// <summary>
/// "LineOutput": hands the CAD layer's drawing (written to a .cab in the temporary folder) and the
/// layer's name to the outside CAD tool beside the program, and waits for it.
/// </summary>
internal partial class ExplorerLauncher
{
    protected override void OnStart()
    {
        base.OnStart();
        CadDocumentView view = CadDocumentView.Find(HostForm);
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cab");
        view.Document.SaveToFile(path);
        LaunchProcess(path, view.Name);
        Exit(true);
    }

    private static string GetTargetExe()
    {
        return ProcessLauncher.TargetExe;
    }
}

/// <summary>"RoutePath": the same hand-over of the CAD layer's drawing to the outside CAD tool.</summary>
internal partial class ProcessLauncher
{
    /// <summary>The outside CAD tool, beside the program.</summary>
    internal static string TargetExe => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MbpCadTool.exe");

    protected override void OnStart()
    {
        base.OnStart();
        CadDocumentView view = CadDocumentView.Find(HostForm);
        string path = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".cab");
        view.Document.SaveToFile(path);
        LaunchProcess(path, view.Name);
        Exit(true);
    }

    private static string GetTargetExe()
    {
        return TargetExe;
    }
}
