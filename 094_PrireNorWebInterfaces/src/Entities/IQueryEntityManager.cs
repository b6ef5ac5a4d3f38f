using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Facts.Model;
using PrireNor.Web.Interfaces.Forms.Model;
using System;
using System.Collections.Generic;
using PrireNor.Defs;
using PrireNor.WFES.Query;

namespace PrireNor.Web.Interfaces.Entities
{
    /// <summary>
    /// Interface for the "Entities Querying" data service logic
    /// </summary>
    public interface IQueryEntityManager
    {
        /// <summary>
        /// Initializes the entity list from the specified entity.
        /// </summary>
        /// <param name="entiyGuid">The entity identifier.</param>
        /// <param name="filters">Filters to get the information.</param>
        /// <param name="parameterList">The parameter list.</param>
        /// <param name="pag">The page number.</param>
        /// <param name="pagSize">Size of the page.</param>
        /// <returns></returns>
        CollectionsDataFiltered GetInstacesEntity(Guid entiyGuid, ParameterDataCollectionsVO filters, List<ParameterVo> parameterList, int pag, int pagSize);

        /// <summary>
        /// Unlike GetInstacesEntity, this takes the surrogate key as a string and an explicit
        /// credential. queryClass falls back to InstanceExplorer when omitted, and calculateFilters
        /// must be passed on every call.
        /// </summary>
        CollectionsDataFiltered GetEntityData(
            Guid myEntity,
            string surrogateKey,
            ICredential credential,
            List<ParameterVo> parameters,
            List<HeaderAttribute> lstHeader,
            int actualPage,
            int pageSize,
            bool calculateFilters,
            EQueryClass queryClass = EQueryClass.InstanceExplorer);
    }
}
