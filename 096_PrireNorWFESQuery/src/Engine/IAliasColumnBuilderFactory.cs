/*
 * Picks the alias column builder implementation for an attribute type.
 */
using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.WFES.Query.Engine
{
    internal interface IAliasColumnBuilderFactory
    {
        IAliasColumnBuilderImpl GetBuilder(IAttributeTypeMD attributeType);
    }
}
