[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Norlevex.Launcher.Tests
{
    using System;
    using System.IO;

    internal static class TestFiles
    {
        /// <summary>A path in a new temporary folder, with no file there yet.</summary>
        public static string NewPath()
        {
            return Path.Combine(Path.GetTempPath(), "Norlevex.Tests", Guid.NewGuid().ToString("N"), "file");
        }
    }
}
