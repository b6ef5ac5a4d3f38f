using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.EntityManager.MD
{
    /// <summary>
    /// Marks the BasicAttributeTypeMD kind of attribute type (BasicAttributeTypeMD implements it).
    /// Written from its callers: the type was not in the tree.
    /// </summary>
    public interface IBasicAttributeTypeMD : IAttributeTypeMD
    {
    }
}
