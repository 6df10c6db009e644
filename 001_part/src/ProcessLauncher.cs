/*
 * Command registered as "RoutePath" that starts an external executable with a hidden window and
 * waits for it to exit. It passes two quoted arguments and a fixed third argument "04".
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using System.Text.RegularExpressions;

/// <summary>
/// 外部プログラム起動クラス
/// </summary>
[MethodChecker]
internal partial class ProcessLauncher : CommandBase
{
	[MethodChecker]
	public static void RegisterLauncher(CommandRegistry registry)
	{
		registry.Register("RoutePath", typeof(ProcessLauncher), Array.Empty<object>());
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
		// Backslashes before each quote are doubled and the quote is escaped, so x\"y becomes
		// x\\\"y.
		var escaped = Regex.Replace(value, "(\\\\*)\"", "$1$1\\\"");
		// Trailing backslashes are doubled so the closing quote stays a real delimiter: a\ becomes
		// a\\.
		return Regex.Replace(escaped, "(\\\\+)$", "$1$1");
	}
}
