/*
 * Tests the migrator's mappers, each of which takes a relational record and builds the matching
 * catalog object. The tests cover the ids, parents and codes carried over, the display-name rule
 * for applications, the default and overflow of a category's display order, and the cast failure
 * when a mapper gets a record of another type. The second argument to BuildCatalogObject is null
 * throughout.
 */
using System;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.Migrator;
using Prirenor.Metadata.Adapter.Migrator.ApplicationsAndCategories.Mappers;
using Prirenor.Metadata.Adapter.Migrator.ApplicationsAndCategories.RelationalObjects;
using Prirenor.Metadata.Adapter.Migrator.Entities.Mappers;
using Prirenor.Metadata.Adapter.Migrator.Entities.Relational;
using Prirenor.Metadata.Entities.Enum;
using Prirenor.Metadata.ProcessEngine.Applications;
using Xunit;

namespace Prirenor.Metadata.Adapter.Migrator.Tests
{
    public class MigratorMapperTests
    {
        // The migrator turns the stored application, category and fact rows into catalog
        // objects that keep their ids, parents and codes.
        [Fact]
        public void Migrator_maps_application_category_and_fact_rows_to_catalog_objects()
        {
            // left is both the application's entity and the fact's left entity.
            Guid app = Guid.NewGuid(), cat = Guid.NewGuid(), left = Guid.NewGuid(), right = Guid.NewGuid(), fact = Guid.NewGuid();

            // DplyApplication = 2 comes out as MetadataState 2.
            var application = (Application)new ApplicationMapper().BuildCatalogObject(new ApplicationRelational
            {
                AppName = "Sales", AppDisplayName = "Sales", GuidApplication = app, DplyApplication = 2, GuidEntity = left
            }, null);
            var category = (Category)new CategoryMapper().BuildCatalogObject(new CategoryRelational
            {
                CatDisplayName = "Orders", CatDisplayOrder = 5, GuidCategory = cat, GuidApplication = app
            }, null);
            var relation = (Prirenor.Metadata.Entities.Fact)new FactMapper().BuildCatalogObject(new FactRelational
            {
                FactName = "Lines", GuidFact = fact, GuidLeftEntity = left, GuidRightEntity = right,
                IdFactRelationType = 2, FactSrc = "M_Lines", DplyFact = 1
            }, null);

            Assert.Equal(Objects.Application, application.Type);
            Assert.Equal(app, application.Id);
            Assert.Equal(left, application.Entity);
            Assert.Equal((short)2, application.MetadataState);
            // The mapped application does not deploy on its parent.
            Assert.False(application.DeployOnParent);

            // The catalog name is "Category_" followed by the category's guid, not its display
            // name.
            Assert.Equal("Category_" + cat, category.CatalogName);
            // The category's parent is its application.
            Assert.Equal(app, category.ParentId);
            Assert.Equal(5, category.DisplayOrder);

            Assert.Equal(Objects.Fact, relation.Type);
            // A fact's parent is its left entity.
            Assert.Equal(left, relation.ParentId);
            Assert.Equal(right, relation.RightEntity);
            // IdFactRelationType 2 maps to MultipleMultiple.
            Assert.Equal(FactRelationalType.MultipleMultiple, relation.RelationalType);
            Assert.Equal((short)1, relation.MetadataState);
        }

        [Fact]
        public void Application_without_display_name_is_rejected_but_an_empty_one_passes()
        {
            var mapper = new ApplicationMapper();
            // An unset, that is null, display name is refused, while the empty string below
            // passes, so the check is for null rather than empty.
            var error = Assert.Throws<ArgumentException>(() =>
                mapper.BuildCatalogObject(new ApplicationRelational { AppName = "Sales" }, null));
            Assert.Contains("Application Sales has missing Display Name.", error.Message);

            var application = (Application)mapper.BuildCatalogObject(new ApplicationRelational { AppName = "Sales", AppDisplayName = "" }, null);
            Assert.Equal("", application.DisplayName);
        }

        [Theory]
        [InlineData(null, 1)]
        [InlineData(7, 7)]
        public void Category_display_order_defaults_to_one(int? stored, int expected)
        {
            var category = (Category)new CategoryMapper().BuildCatalogObject(new CategoryRelational { CatDisplayOrder = stored }, null);
            Assert.Equal(expected, category.DisplayOrder);
        }

        [Fact]
        public void Category_display_order_beyond_a_short_overflows()
        {
            // The order is converted to a short with overflow checking, and 40000 is above
            // short.MaxValue (32767).
            Assert.Throws<OverflowException>(() =>
                new CategoryMapper().BuildCatalogObject(new CategoryRelational { CatDisplayOrder = 40000 }, null));
        }

        [Fact]
        public void A_mapper_given_another_record_type_throws()
        {
            IMigratorObject record = new CategoryRelational { CatDisplayName = "Orders" };
            // Each mapper casts the record to its own record type, so a CategoryRelational fails
            // for both.
            Assert.Throws<InvalidCastException>(() => new FactMapper().BuildCatalogObject(record, null));
            Assert.Throws<InvalidCastException>(() => new ApplicationMapper().BuildCatalogObject(record, null));
        }
    }
}
