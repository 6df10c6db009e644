using System;
using System.IO;

namespace MsfBlend.Tests
{
    /// <summary>Gives each test a new temporary folder, deleted after it.</summary>
    public abstract class TempFolderTests : IDisposable
    {
        protected readonly string dir = Path.Combine(Path.GetTempPath(), "msfblend-tests-" + Guid.NewGuid().ToString("N"));

        protected TempFolderTests() => Directory.CreateDirectory(dir);

        public void Dispose() => Directory.Delete(dir, true);
    }
}
