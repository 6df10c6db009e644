// The MellaRa forms and commands name the viewer's render event arguments DrawEventArgs (GAPS.md "Joins").
global using DrawEventArgs = RenderEventArgs;
