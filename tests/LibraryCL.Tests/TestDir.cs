using System.IO;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace LibraryCL.Tests
{
    /// <summary>A fresh, empty folder for one test under the system temp folder.</summary>
    internal static class TestDir
    {
        public static string Make(string name)
        {
            string dir = Path.Combine(Path.GetTempPath(), "LibraryCL.Tests", name);
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
