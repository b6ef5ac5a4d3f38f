/*
 * Checks how ArgsParser.Load turns a command-line word array into options. Each case builds a
 * fresh parser and reads IsValid and FailureReason after Load. A mode word may be given in any
 * case, with or without a leading slash, and "2" is accepted as Win. A line that fails returns
 * null. A console line also needs an action or a path. Its options then fill the fields of the
 * returned options object.
 */
using Xunit;

namespace Prirenor.AutoTesting.UI.Tests
{
    public class ArgsParserTests
    {
        [Theory]
        [InlineData("win", AutoTestingOptions.StartMode.Win)]
        [InlineData("/EXIT", AutoTestingOptions.StartMode.Exit)]
        [InlineData("2", AutoTestingOptions.StartMode.Win)]
        public void Load_ModeAlone_IsValidForEveryModeButConsole(string mode, AutoTestingOptions.StartMode expected)
        {
            var parser = new ArgsParser();
            // The array holds only the mode, so every other field keeps the value Load gives it by
            // default.
            var options = parser.Load(new[] { mode });

            Assert.True(parser.IsValid);
            Assert.Equal(expected, options.Mode);
            // With no /H option the host URL is "/" rather than null or empty.
            Assert.Equal("/", options.HostUrl);
        }

        [Theory]
        [InlineData("/CONSOLE", "Could not read action or path")]
        [InlineData("/REC", "Invalid mode")]
        [InlineData("console /RUNSELECTED", "Could not read action or path")]
        [InlineData("console /all /I many", "Invalid parameters")]
        [InlineData("console /all /X", "Invalid parameters")]
        public void Load_InvalidLine_ReturnsNullWithReason(string line, string reason)
        {
            var parser = new ArgsParser();

            Assert.Null(parser.Load(line.Split(' ')));
            Assert.False(parser.IsValid);
            // StartsWith is used because the reason may go on after this leading text.
            Assert.StartsWith(reason, parser.FailureReason);
        }

        [Fact]
        public void Load_OptionWithoutValue_FailsWithoutReason()
        {
            var parser = new ArgsParser();

            // "/H" is the last word, so it has no value. The parser is then invalid, yet it gives
            // no reason.
            Assert.Null(parser.Load(new[] { "console", "/all", "/H" }));
            Assert.False(parser.IsValid);
            Assert.Null(parser.FailureReason);
        }

        [Theory]
        [InlineData("/runall", AutoTestingOptions.StartAction.RunAll, null)]
        [InlineData("/BuildAll", AutoTestingOptions.StartAction.BuildAll, null)]
        [InlineData("Tests/Case1.test", AutoTestingOptions.StartAction.RunSelected, "Tests/Case1.test")]
        public void Load_ConsoleAction(string action, AutoTestingOptions.StartAction expected, string path)
        {
            // A word that is not one of the action options is taken as a path, and the action
            // becomes RunSelected. For the two option words the path stays null.
            var options = new ArgsParser().Load(new[] { "console", action });

            Assert.Equal(expected, options.Action);
            Assert.Equal(path, options.Path);
        }

        [Fact]
        public void Load_Options_LastIterationModeWinsAndHostGetsTrailingSlash()
        {
            var options = new ArgsParser().Load(new[]
            {
                "console", "/RUNSELECTED", "Case.test", "/I", "3", "/R", "5", "/T", "30", "/C", "/P", "4",
                "/H", "https://portal/app", "/PROVIDER", "Oracle", "/DSN", "Data Source=db", "/EXECLOGDIR", "exec", "/RECLOGDIR", "rec", "/D"
            });

            Assert.Equal("Case.test", options.Path);
            Assert.Equal(5, options.Iterations);
            Assert.True(options.IsTimeBased);
            Assert.False(options.IsSequential);
            Assert.Equal(30, options.Timeout);
            Assert.True(options.ContinueOnError);
            Assert.True(options.ThreadsEnabled);
            Assert.Equal(4, options.ThreadsLimit);
            Assert.Equal("https://portal/app/", options.HostUrl);
            Assert.Equal("Oracle", options.Provider);
            Assert.Equal("Data Source=db", options.ConnectionString);
            Assert.Equal("exec", options.FolderForExecutionLog);
            Assert.Equal("rec", options.FolderForRecordingLog);
        }
    }
}
