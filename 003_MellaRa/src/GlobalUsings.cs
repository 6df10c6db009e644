// The MellaRa forms and commands name the viewer's render event arguments DrawEventArgs (GAPS.md "Joins").
global using DrawEventArgs = RenderEventArgs;
// The startup check names the engine's point style PointStyle (RenderFlags) and its view flags LinePattern.
global using PointStyle = RenderFlags;
global using LinePattern = ViewFlags2;
