using System;
using Prirenor.Cloud.Catalog.RepositoryDefinition;
using Xunit;

namespace Prirenor.Cloud.Catalog.Common.Tests
{
    /// <summary>
    /// 012: the repository definition carries the build date of its resources (Properties/Resources,
    /// BuildDate, month first with a 24-hour clock). The definition file itself (the manifest
    /// resource after the strings) is not in the tree, so its text is the part's own error.
    /// </summary>
    public class RepositoryDefinitionTests
    {
        [Fact]
        public void TheDefinitionCarriesTheBuildDate()
        {
            var definition = new CatalogDefinition().GetDefinition();

            Assert.Equal(new DateTime(2026, 8, 1), definition.Date);
            Assert.Equal("Error. Repository Definition file not found", definition.Json);
        }
    }
}
