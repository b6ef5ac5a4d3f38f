using System;
using Prirenor.MD.BusinessEntities.Processes;
using Prirenor.MD.Catalog;
using Prirenor.MD.Persistence;
using Prirenor.MD.Services.Persistence.Relational;
using Prirenor.MD.Services.Rendering;
using Xunit;

namespace PrireNor.Web.Modules.Tests
{
    public partial class WebApplicationTests
    {
        /// <summary>
        /// The application's metadata stores come from 028's store factory, which the container
        /// makes from 001's key-type mapping; the relational store takes each kind's source from the
        /// container's map of relational sources, and the category source reads the CATEGORY table
        /// through 086 and the database of the settings (none runs here).
        /// </summary>
        [Fact]
        public void The_relational_metadata_store_reads_its_source_from_the_database()
        {
            var store = Service<IMetadataStoreFactory>().GetInstance(MetadataStoreType.Relational);

            Assert.IsType<RelationalDataStore>(store);
            var error = Assert.ThrowsAny<Exception>(() => store.Load<Category>(EMetadataItem.All));
            Assert.Contains("FROM CATEGORY", error.Message);
        }

        /// <summary>
        /// The forms' control definitions come from the application's rendering facade: the
        /// built-in render catalogue (001's internal store) and the user-field widgets, which the
        /// catalog store reads from the database of the settings (none runs here).
        /// </summary>
        [Fact]
        public void The_render_definitions_are_the_catalogue_and_the_widgets_of_the_database()
        {
            var renderings = Service<IRenderingFacade>();

            Assert.Contains("{\"name\":\"layout50_50\"}", renderings.GetLayouts());
            Assert.Contains("{\"name\":\"xpath\"}", renderings.GetPropertiesDefinition());
            var error = Assert.ThrowsAny<Exception>(() => renderings.GetAllRenderDefinition());
            Assert.Equal("ProviderException", error.GetType().Name);
        }
    }
}
