// The parts use the host framework by its short names, most without a using, and under several
// names each (one thing under several names, see GAPS.md "Joins").
global using MsfBlendCommon;
global using MsfBlendCommon.Command;
global using MsfBlendCommon.Functions;
global using MsfBlendCommon.GridViewFunctions;
global using MsfBlendCommon.Interface;
global using MsfBlendCommon.Layer;
global using MsfCommon;
global using MethodCheckerAttribute = MsfBlendCommon.Command.CommandEntryAttribute;
global using PluginAttribute = MsfBlendCommon.Command.CommandEntryAttribute;
global using CommandRegistry = MsfBlendCommon.Command.RegistrationContext;
global using PluginRegistry = MsfBlendCommon.Command.RegistrationContext;
global using PluginBase = MsfBlendCommon.Command.CommandBase;
global using MsfIForm = MsfBlendCommon.Command.ICommandForm;
global using IStartupForm = MsfBlendCommon.Command.ICommandForm;
global using MessageHelper = MsfBlendCommon.Functions.ErrorDisplay;
global using ViewPluginBase = MsfBlendCommon.Layer.MbpData;
global using EditLayerBase = MsfBlendCommon.Layer.MbpData;
global using LocalizedNameAttribute = MsfBlendCommon.Layer.MbpDataAttribute;
global using LayerTypeAttribute = MsfBlendCommon.Layer.MbpDataAttribute;
global using IIconProvider = MsfBlendCommon.Layer.ILayerIcon;
