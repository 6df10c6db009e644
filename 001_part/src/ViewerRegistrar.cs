/*
 * Registers this command class as "OutputReflectionPath" with an empty argument array; it does
 * nothing else.
 */
using System;

[MethodChecker]
internal class ViewerRegistrar : CommandBase
{
	[MethodChecker]
	public static void RegisterViewer(CommandRegistry registry)
	{
		registry.Register("OutputReflectionPath", typeof(ViewerRegistrar), Array.Empty<object>());
	}
}
