using System.Security;

namespace MellaRa.Command
{
    /// <summary>
    /// アンマネージ関数呼び出しを行うクラスです。
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    internal static class SafeNativeMethods
    {
        /// <summary>
        /// MSFポイントクラウド DLL名です。
        /// </summary>
        private const string MsfPointCloudDllName = "MsfPointCloud.dll";
    }
}
