using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.EntityManager.MD
{
    /// <summary>
    /// Marks the BasicAttributeTypeMD kind of attribute type (BasicAttributeTypeMD implements it).
    /// </summary>
    public interface IBasicAttributeTypeMD : IAttributeTypeMD
    {
    }
}
