/*
 * Turns a GUID into the name of the catalog object it identifies. It looks first in the in-memory
 * list of catalog objects and, failing that, in the deployed catalog in the database. Deserialize
 * drives the lookup, and GetCatalogName runs the single scalar query used as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prirenor.Catalog;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Persistence;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.References
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    class BaXPathReferenceParser : IBaXPathReferenceParser
    {
        private IDataProviderFactory _dataProviderFactory;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="dataProviderFactory">Data provider factory</param>
        public BaXPathReferenceParser(IDataProviderFactory dataProviderFactory)
        {
            _dataProviderFactory = dataProviderFactory;
        }

        /// <summary>
        /// Get the other end reference.
        /// </summary>
        /// <param name="targetGuid">Ids of the reference to be searched</param>
        /// <param name="catalogObjects">Object to find references in</param>
        /// <returns>The reference string</returns>
        /// <exception cref="ArgumentException">Exception is thrown if reference is not found</exception>
        public string Deserialize(Guid targetGuid, List<CatalogObject> catalogObjects)
        {
            // Takes the first object with a matching Id. When none matches, or the match has a
            // null Name, the result is null and the database is consulted.
            string referenceName = catalogObjects.Where(co => co.Id == targetGuid).Select(co => co.Name).FirstOrDefault();

            if (referenceName is null)
            {
                referenceName = GetCatalogName(targetGuid);

                if (referenceName is null)
                {
                    // Raised only when neither the given list nor the database yields a name, so
                    // callers such as the baxpath resolver get an exception instead of a null
                    // replacement.
                    throw new ArgumentException($"An object of type ATTRIB, FACT, BASCOPEITEMDEF or ENTITY with the given Id ({targetGuid}) does not exist");
                }
            }

            return referenceName;
        }
        private string GetCatalogName(Guid targetGuid)
        {
            var dataProvider = _dataProviderFactory.GetDataProvider();
            dataProvider.AddParameter("@guidObject", EDataType.Guid, 4, targetGuid);

            var catalogNameResult = dataProvider.RunQueryScalar(@"select objName from vwBA_Catalog_BABIZAGICATALOG where guidObject = @guidObject");

            // A missing row (null) and a database NULL (DBNull.Value) are both mapped to null, so
            // Deserialize treats them the same way, as not found.
            return catalogNameResult != null && catalogNameResult != DBNull.Value ? Convert.ToString(catalogNameResult) : null;
        }
    }
}
