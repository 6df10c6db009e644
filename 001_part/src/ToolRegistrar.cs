/*
 * Registers this command class as "Output3DSfileForStructuralVisualization"; the class does
 * nothing else.
 */
using System;

[MethodChecker]
internal class ToolRegistrar : CommandBase
{
	[MethodChecker]
	public static void RegisterTool(CommandRegistry registry)
	{
		registry.Register("Output3DSfileForStructuralVisualization", typeof(ToolRegistrar), Array.Empty<object>());
	}
}
