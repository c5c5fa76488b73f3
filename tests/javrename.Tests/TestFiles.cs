using System;
using System.IO;
using System.Reflection;
using Xunit;

// The hooks and files sit next to the entry exe, shared by every test: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace javrename.Tests
{
    /// <summary>
    /// A file next to the test exe (the program's folder) for the length of a test.
    /// </summary>
    sealed class TestFile : IDisposable
    {
        public static readonly string ExeDir = System.IO.Path.GetDirectoryName(new Uri(Assembly.GetEntryAssembly().CodeBase).LocalPath);

        public readonly string Path;

        public TestFile(string name, string text)
        {
            Path = System.IO.Path.Combine(ExeDir, name);
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(Path));
            File.WriteAllText(Path, text);
        }

        public void Dispose()
        {
            File.Delete(Path);
        }

        /// <summary>
        /// A new empty folder under the temp folder.
        /// </summary>
        public static string TempDir()
        {
            string dir = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "javrename-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
