// The parts name the point structs by their short aliases as well as by their full names.
global using CyraVio;
global using MXYZ = CyraVio.Point3D;
global using MXY = CyraVio.Point2D;
