// Stand-in for the outside CAD tool that the CAD plug-in's "LineOutput" and "RoutePath" commands start
// (ExplorerLauncher, ProcessLauncher). It reads nothing: it writes the arguments it was given, one a
// line, to MbpCadTool.log beside itself, and ends with 0 when the drawing file it was handed exists.
using System;
using System.IO;

internal static class MbpCadTool
{
    private static int Main(string[] args)
    {
        File.WriteAllLines(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MbpCadTool.log"), args);
        return args.Length > 0 && File.Exists(args[0]) ? 0 : 1;
    }
}
