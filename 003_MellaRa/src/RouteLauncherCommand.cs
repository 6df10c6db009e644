/*
 * On start, initializes the route and creates a threshold recorder whose start depends on the
 * route layer. An empty route starts the recorder from MXYZ.NaN with mode 2. Otherwise it starts
 * from the position of the last route point with mode 1. A recorder reset ends the command with
 * Exit(false), and a change runs Applied_Estimate.
 */
using MellaRa.Properties;
using MsfCommon;
using CyraVio;
using System;
using System.Linq;

[CommandEntry]
internal partial class RouteLauncherCommand : CommandBase
{
    private RouteLayer routeLayer;
    private ThresholdRecorder connect06;

    [CommandEntry]
    public static void Register(RegistrationContext user)
    {
        user.SelectElements(LookupKeys.GetString(29775), typeof(RouteLauncherCommand));
    }

    protected override void OnStart()
    {
        base.OnStart();
        // InitializeRoute runs first because the branch below reads routeLayer.RoutePoints, which
        // goes through RouteData.Labels.
        InitializeRoute();
        ThresholdRecorder inline;
        if (routeLayer.RoutePoints.Count <= 0)
        {
            inline = new ThresholdRecorder(this, Resources.LocalizedText01, ref MXYZ.NaN, 2);
        }
        else
        {
            // The position is copied into a local because the recorder takes its start point by
            // ref.
            MXYZ last = routeLayer.RoutePoints.Last().Position;
            inline = new ThresholdRecorder(this, Resources.LocalizedText01, ref last, 1);
        }
        this.connect06 = inline;
        this.connect06.Reset += new EventHandler(this.Old_Process);
        this.connect06.Changed += new EventHandler(this.Applied_Estimate);
    }
    private void Old_Process(object sender, EventArgs e)
    {
        // A reset ends the command with false, just as in LauncherCommand.
        Exit(false);
    }
}
