using System.Collections.Generic;
using PrireNor.Defs.QueryEngine;
using PrireNor.Web.Interfaces.Entities.Model;
using PrireNor.Web.Interfaces.Facts.Model;

namespace PrireNor.Web.Interfaces.Entities
{
    /// <summary>
    /// Reads entity data through collection templates.
    /// </summary>
    public interface IEntityDataNavigation
    {
        /// <summary>
        /// Gets the data for the specific entity template. (new collections templates system configuration)
        /// </summary>
        /// <param name="parameters">
        ///   <c>ParameterDataCollectionsVO</c> with the relevant parameters of the collection.
        /// </param>        
        CollectionsDataFiltered GetEntityPolimorphicDataByTemplate(ParameterDataCollectionsVO parameters);

        /// <summary>
        /// Returns the filters that apply to the collection request.
        /// </summary>
        List<FilterVO> GetFilters(ParameterDataCollectionsVO parameters);
    }
}
