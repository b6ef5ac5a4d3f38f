/*
 * Classifies a function's result as a simple value, an entity, a collection or something else.
 */
using Prirenor.oData.Core.Metadata.Resources;
using Newtonsoft.Json.Linq;

namespace Prirenor.oData.Core.Metadata
{
    enum MetadataModelFunctionReturnType
    {
        Simple,
        Entity,
        Collection,
        Other
    }
}
