/*
 * Tests the dimension manager resolved from the shared FakeDatabase's injector. The constructor
 * resets that single shared fake, and xUnit builds a new class instance for each test, so every
 * test starts from an empty catalog.
 */
using System;
using System.Linq;
using PrireNor.Analysis.ClientFacade.Reports;
using Xunit;
using CatalogDimension = Prirenor.Metadata.Analytics.Dimension;

namespace PrireNor.Analysis.ClientFacade.Tests
{
    /// <summary>The dimensions the reports offer (072's GetSystemDimensions / GetItemsByDimension).</summary>
    public class DimensionTests
    {
        private readonly FakeDatabase _db = FakeDatabase.Instance;

        public DimensionTests() { _db.Reset(); }

        private IDimensionManager Manager => (IDimensionManager)_db.Injector.Resolve(typeof(IDimensionManager));

        [Fact]
        public void SystemDimensionsAreTheEnabledSystemOnesAsResourceLabels()
        {
            var location = Guid.NewGuid();
            // Of these three, only Location is both system and enabled, so Single also proves that
            // the disabled one and the non-system one are filtered out.
            _db.Catalog.Add(new CatalogDimension { Id = location, CatalogName = "Location", DisplayName = "My Location", IsSystem = true, Enabled = true });
            _db.Catalog.Add(new CatalogDimension { Id = Guid.NewGuid(), CatalogName = "Skill", DisplayName = "Skill", IsSystem = true, Enabled = false });
            _db.Catalog.Add(new CatalogDimension { Id = Guid.NewGuid(), CatalogName = "Region", DisplayName = "Region", IsSystem = false, Enabled = true });

            var dimension = Manager.GetSystemDimensions(ReportsTests.User()).Single();

            Assert.Equal(location.ToString(), dimension.Guid);
            Assert.Equal("system", dimension.Type);
            // The label key comes from the display name, lowercased and without its space ("My
            // Location" gives mylocation). The description key comes from the catalog name
            // ("Location").
            Assert.Equal("bz-rp-components-dimension-mylocation-label", dimension.Name);
            Assert.Equal("bz-rp-components-dimension-location-description", dimension.Description);
        }

        [Fact]
        public void SystemDimensionItemsAreLookedUpByGuidOnly()
        {
            // A null filter yields an empty items list rather than an error. A system filter that
            // carries only a numeric Id, and no Guid, throws NotSupportedException.
            Assert.Equal("{\"items\":[]}", Newtonsoft.Json.JsonConvert.SerializeObject(Manager.GetItemsByDimensionId(null, ReportsTests.User())));
            Assert.Throws<NotSupportedException>(() => Manager.GetItemsByDimensionId(new DimensionFilter { Type = "system", Id = 4 }, ReportsTests.User()));
        }
    }
}
