using System;
using PrireNor.PAL;
using PrireNor.Web.Interfaces.MappingComponent.Model;

namespace PrireNor.Web.Interfaces.MappingComponent
{
    public interface IMappingController
    {
        /// <summary>
        /// The result is a MappingVersion, whose named values are 1 to 3. A 0 matches no named
        /// version.
        /// </summary>
        MappingVersion GetVersion(Guid mappingGuid);
        
        /// <summary>
        /// Performs either the Extract or the Store method depending in the first character of the xpath.
        /// [*] for Extract
        /// [@] for Store
        /// </summary>
        /// <param name="mappingGuid">The mapping identifier.</param>
        /// <param name="inputJson">The input data.</param>
        /// <param name="mappingTracer">The mapping tracer.</param>
        /// <returns></returns>
        string Transform(Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "", bool shallRemoveXmlSpecialCharacters = false, bool removeNameSpacesFromXml = false);

        /// <summary>
        /// Extracts Prirenor data given xpath
        /// </summary>
        /// <param name="contextXpath">Entity.Attribute</param>
        /// <param name="appEntityGuid"></param>
        /// <returns></returns>
        string ExtractFromPrirenor(IScopeable extractionContextScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, IMappingTracer mappingTracer, string radNumber = "", bool removeNameSpacesFromXml = false);

        string ExtractFromPrirenor(IScopeable extractionContextScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, IMappingTracer mappingTracer, bool handleBooleanAsByte, string radNumber = "", bool removeNameSpacesFromXml = false);

        /// <summary>
        /// Stores Json data in Prirenor database
        /// </summary>
        /// <param name="contextXpath">Entity.Attribute</param>
        /// <param name="appEntityGuid"></param>
        void StoreInPrirenor(IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, string inputJson, IMappingTracer mappingTracer, string radNumber = "", bool shallRemoveXmlSpecialCharacters = false);

        /// <summary>
        /// Gets data from Prirenor database and stores it in itself
        /// </summary>
        /// <param name="contextXpath">Entity.Attribute</param>
        /// <param name="appEntityGuid"></param>
        void ExtractAndStoreInPrirenor(IScopeable extractionScope, IScopeable targetScope, string contextXpath, Guid appEntityGuid, Guid mappingGuid, IMappingTracer mappingTracer);

        /// <summary>
        /// Returns the data source schema for the mapping as a single string.
        /// </summary>
        string GetDataSourceSchema(Guid mappingGuid);

        /// <summary>
        /// Writes to the path the caller supplies. Nothing is returned, so errors can surface only
        /// as exceptions.
        /// </summary>
        void SaveMappingToFile(Guid mappingGuid, string filePath);
    }
}
