using PrireNor.PAL;
using PrireNor.EntityManager.Entities;
using System;

namespace PrireNor.WFES.Util.MapInfoService
{
    /// <summary>
    /// Defines the available methods do deal with the Live Data
    /// </summary>
    internal interface IScopeFacade
    {
        /// <summary>
        /// Returns the value in the live data at the xpath path
        /// </summary>
        /// <param name="scope">The source live data</param>
        /// <param name="xpath">The attribute/xpath location. ex: Entity.RelatedEntity.Attribute </param>
        /// <returns>The value in the xpath attribute of the scope</returns>
        Object GetXPathFromScope(IScopeable scope, string xpath);

        /// <summary>
        /// Returns the value in the live data at the xpath path
        /// </summary>
        /// <param name="fileUploadRecord">The file upload record</param>
        /// <param name="xpath">The attribute/xpath location. ex: Entity.RelatedEntity.Attribute </param>
        /// <returns>The value in the xpath attribute of the scope</returns>
        Object GetXPathFromFileRecord(FileUploadRecord fileUploadRecord, string xpath);

        /// <summary>
        /// Returns the value in the live data at the xpath path
        /// </summary>
        /// <param name="baseEntity">The base entity record</param>
        /// <param name="xpath">The attribute/xpath location. ex: Entity.RelatedEntity.Attribute </param>
        /// <returns>The value in the xpath attribute of the scope</returns>
        Object GetXPathFromBaseEntity(BaseEntity baseEntity, string xpath);

        /// <summary>
        /// Returns the id from the Case object
        /// </summary>
        /// <param name="scope">The source live data</param>
        /// <returns>The case id</returns>
        Object GetXIdCaseFromScope(IScopeable scope);
    }
}
