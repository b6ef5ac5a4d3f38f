using System.Collections.Generic;
using PrireNor.Defs;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    /// <summary>
    /// Picks the dimensions and dimension items visible to a credential.
    /// </summary>
    internal interface IDimensionSelector
    {
        /// <summary>
        /// The dimensions method
        /// </summary>
        /// <param name="credential"></param>
        /// <param name="processId">this is the analysis processId</param>
        /// <returns>a list of dimensions</returns>
        List<Dimension> GetDimensions(ICredential credential, int processId);

        List<DimensionItemValue> GetDimensionItemsByDimensionId(ICredential credential, int id);

        /// <summary>
        /// Looks items up by guid string, where the previous method takes a numeric id.
        /// </summary>
        List<DimensionItemValue> GetDimensionItemsByDimensionGuid(ICredential credential, string guid);
    }
}
