/*
 * Command registered as "LineOutput" that runs an external executable with a hidden window. It
 * passes two quoted, escaped arguments and a fixed third argument "04", then blocks until the
 * process exits.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Text.RegularExpressions;

[MethodChecker]
internal partial class ExplorerLauncher : CommandBase
{
	[MethodChecker]
	public static void RegisterExplorer(CommandRegistry registry)
	{
		registry.Register("LineOutput", typeof(ExplorerLauncher), Array.Empty<object>());
	}

	[PermissionSet(SecurityAction.Demand, Name = "FullTrust")]
	private static void LaunchProcess(string FilePath, string ArguName)
	{
		ProcessStartInfo info = new ProcessStartInfo(GetTargetExe());
		info.Arguments = $"\"{EscapeArgument(FilePath)}\" \"{EscapeArgument(ArguName)}\" 04";
		info.WindowStyle = ProcessWindowStyle.Hidden;
		Process proc = Process.Start(info);
		proc.WaitForExit();
	}

	private static string EscapeArgument(string value)
	{
		if (value == null)
			return string.Empty;
		// Backslashes directly before a quote are doubled and the quote itself is escaped, so ab"c
		// becomes ab\"c and a\"b becomes a\\\"b.
		var escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
		// Trailing backslashes are doubled so they cannot escape the closing quote added by the
		// caller: C:\dir\ becomes C:\dir\\.
		return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
	}
}
