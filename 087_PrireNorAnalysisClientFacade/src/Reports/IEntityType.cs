/*
 * Builds dimension item values from an entity helper model for a given type string.
 */
using System.Collections.Generic;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    interface IEntityType
    {
        List<DimensionItemValue> GetItemsModel(EntityHelperModel columnModel, string type);
    }
}
