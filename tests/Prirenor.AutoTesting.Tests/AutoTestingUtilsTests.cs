using System.Collections.Generic;
using Prirenor.AutoTesting.Scenario;
using Prirenor.AutoTesting.Scenario.Runner.VarContainer;
using Xunit;
using Assert = Xunit.Assert;

namespace Prirenor.AutoTesting.Tests
{
    /// <summary>The engine's row id translation and its typed settings.</summary>
    public class AutoTestingUtilsTests
    {
        /// <summary>A mapped row id rewrites its own segment only, not a longer id that starts with it.</summary>
        [Fact]
        public void ReplaceRowId_IdThatPrefixesAnotherId_RewritesOnlyItsOwnSegment()
        {
            var container = new VarContainer();
            container.Add("Request.Items", new Dictionary<string, string> { { "1", "5" } }, VarType.Execution);

            var parameter = new VarContainerTranslator().ReplaceRowId("Request.Items[id=1].Lines[id=12]", container);

            Assert.Equal("Request.Items[id=5].Lines[id=12]", parameter);
        }

        /// <summary>A number setting missing from the configuration gives the caller's default.</summary>
        [Fact]
        public void ReadConfigurationSetting_MissingNumberSetting_GivesTheDefault()
        {
            Assert.Equal(300000, Utils.ReadConfigurationSetting("AutoTesting.MissingTimeout", 300000));
        }
    }
}
