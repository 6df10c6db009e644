/*
 * Registers this command class under its own class name with an empty argument array; it does
 * nothing else.
 */
using System;

[MethodChecker]
internal class ToolbarRegistrar : CommandBase
{
	[MethodChecker]
	public static void RegisterToolbar(CommandRegistry registry)
	{
		registry.Register(nameof(ToolbarRegistrar), typeof(ToolbarRegistrar), Array.Empty<object>());
	}
}
