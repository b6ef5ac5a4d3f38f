/*
 * Tests mapping a catalog category into its relational row and the delete script generated for
 * that row. GuidIds is a fixed lookup from a guid and table pair to an integer id. Util seeds it
 * with the category as 7 and its application as 3, and the row resolves both ids through it.
 * Category builds the catalog object with the application as its parent and the given JSON content
 * and deleted flag.
 */
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.AdapterPostDeployment;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces;
using Xunit;

namespace Prirenor.Metadata.Adapter.Tests
{
    public class CategoryDeleteScriptTests
    {
        private class GuidIds : IRelationGuidId
        {
            public readonly Dictionary<Tuple<Guid, TableType>, int> Ids = new Dictionary<Tuple<Guid, TableType>, int>();
            public int GetId(Guid id, TableType tableType) { return Ids[Tuple.Create(id, tableType)]; }
            /// <summary>
            /// Unlike GetId, an unseeded pair gives null here instead of throwing.
            /// </summary>
            public int? GetIdIfExists(Guid guid, TableType tableType) { int id; return Ids.TryGetValue(Tuple.Create(guid, tableType), out id) ? id : (int?)null; }
            public void Reset() { Ids.Clear(); }
        }

        private static readonly Guid CategoryId = Guid.NewGuid();
        private static readonly Guid ApplicationId = Guid.NewGuid();

        private static RelationalObjectUtil Util()
        {
            var ids = new GuidIds();
            ids.Ids[Tuple.Create(CategoryId, TableType.Category)] = 7;
            ids.Ids[Tuple.Create(ApplicationId, TableType.Application)] = 3;
            return new RelationalObjectUtil(ids, null, null, null, null, null, null);
        }

        private static CatalogObject Category(string content, int deleted = 0)
        {
            return new CatalogObject(CategoryId, ApplicationId, "My_Category", Objects.Category, false, 1) { Content = content, Deleted = deleted };
        }

        [Fact]
        public void CatalogCategory_MapsToRow_AndDeleteScriptFlagsIt()
        {
            var row = new CategoryRelational();
            // The content is JSON with unquoted keys, read as the category's display name and
            // order.
            row.MapFromCatalog(Category("{ displayName: 'My category', displayOrder: '4' }"), Util());

            Assert.Equal(7, row.IdCategory);
            Assert.Equal(3, row.IdApplication);
            // The row's name is "My_Category" without the underscore.
            Assert.Equal("MyCategory", row.CatName);
            Assert.Equal("My category", row.CatDisplayName);
            // The string '4' in the content becomes the integer 4.
            Assert.Equal(4, row.CatDisplayOrder);
            Assert.Null(row.IdParentCategory);

            var script = new DeleteScriptsGenerator(null).GetGenericScript(row);
            // The delete is an update that sets DELETED to 1 for the row's id, 7.
            Assert.Equal("UPDATE CATEGORY SET DELETED = 1 WHERE IDCATEGORY = 7", script);
        }

        [Fact]
        public void DeletedCategory_ContentNotRead_ButLiveCategoryWithoutDisplayOrderThrows()
        {
            var deleted = new CategoryRelational();
            // With Deleted = 1 and null content, mapping still succeeds and still resolves the
            // ids, so the content is not read.
            deleted.MapFromCatalog(Category(null, 1), Util());
            Assert.True(deleted.Deleted);
            Assert.Equal(7, deleted.IdCategory);

            // A live category whose content lacks displayOrder ends in a NullReferenceException.
            Assert.Throws<NullReferenceException>(() => new CategoryRelational().MapFromCatalog(Category("{ displayName: 'x' }"), Util()));
        }
    }
}
