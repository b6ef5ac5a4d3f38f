using System;
using Prirenor.Catalog;
using Prirenor.Catalog.Interfaces;
using Prirenor.MD.Services.QueryForm.Services;
using Xunit;

namespace Prirenor.MD.Services.Tests
{
    /// <summary>
    /// The query-form service over the catalog (QueryForm/Services/QueryFormService).
    /// </summary>
    public class QueryFormServiceTests
    {
        // A query form is saved under the catalog kind the service loads and lists it by (Query).
        [Fact]
        public void AQueryFormIsSavedAsTheKindItIsLoadedBy()
        {
            CatalogObject saved = null;
            var catalog = new Fake<ICatalogQLClientServices>()
                .On("Save", a => { saved = (CatalogObject)a[0]; return null; })
                .Object;
            var id = Guid.NewGuid();

            new QueryFormService(catalog).Save(new Prirenor.MD.Services.QueryForm.Entities.QueryForm(id, "OpenOrders") { Json = "{}" });

            Assert.Equal(id, saved.Id);
            Assert.Equal(Objects.Query, saved.Type);
        }
    }
}
