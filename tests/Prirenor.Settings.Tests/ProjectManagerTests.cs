/*
 * Checks PrirenorProjectManager.LoadFromFile against a projects file written into a temporary
 * folder that each test instance creates and Dispose removes. A well-formed file with the default
 * namespace gives projects that can be found by name regardless of case. A missing file loads as
 * an empty collection. Malformed XML makes LoadFromFile return false with a message.
 */
using System;
using System.IO;
using Prirenor.Settings.Project;
using Xunit;

namespace Prirenor.Settings.Tests
{
    /// <summary>
    /// The Prirenor project file read by PrirenorProjectManager.LoadFromFile.
    /// </summary>
    public class ProjectManagerTests : IDisposable
    {
        /// <summary>
        /// A unique folder per test instance, so no two tests ever share the projects file.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "PrirenorProjectsTests_" + Guid.NewGuid().ToString("N"));

        // The manager joins folder and file name with a backslash; writing to the same string
        // reaches the same file on Windows and under Mono.
        private string ProjectsFile { get { return _dir + "\\" + "PrireNorProjects.xml"; } }

        public ProjectManagerTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            if (File.Exists(ProjectsFile)) File.Delete(ProjectsFile);
            Directory.Delete(_dir, true);
        }

        [Fact]
        public void LoadFromFile_ReadsProjects_FindIgnoresCase()
        {
            // The second project has no Version element, so that element is optional.
            File.WriteAllText(ProjectsFile,
                "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
                "<ProjectCollection xmlns=\"http://tempuri.org/ProjectInformationManager.xsd\">" +
                "<Project><Name>Demo</Name><Path>/data/demo</Path><Version>11.2</Version></Project>" +
                "<Project><Name>Other</Name><Path>/data/other</Path></Project>" +
                "</ProjectCollection>");
            var manager = new PrirenorProjectManager(_dir);

            Assert.True(manager.LoadFromFile(out string message));
            Assert.Equal(string.Empty, message);
            var project = manager.Find("DEMO");
            Assert.Equal("/data/demo", project.Path);
            Assert.Equal("11.2", project.Version);
            // An unknown name gives null rather than an exception.
            Assert.Null(manager.Find("missing"));
        }

        [Fact]
        public void LoadFromFile_MissingFileIsEmpty_BadFileFailsWithMessage()
        {
            var manager = new PrirenorProjectManager(_dir);
            // The file is not written yet; LoadFromFile still succeeds and finds nothing.
            Assert.True(manager.LoadFromFile(out string message));
            Assert.Null(manager.Find("Demo"));

            // Truncated XML with unclosed elements.
            File.WriteAllText(ProjectsFile, "<ProjectCollection><Project>");
            Assert.False(manager.LoadFromFile(out message));
            Assert.False(string.IsNullOrEmpty(message));
        }
    }
}
