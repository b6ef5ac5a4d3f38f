using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.EntityManager.MD
{
    /// <summary>
    /// Marks the EncryptedAttributeTypeMD kind of attribute type (EncryptedAttributeTypeMD implements it).
    /// Written from its callers: the type was not in the tree.
    /// </summary>
    public interface IEncryptedAttributeTypeMD : IAttributeTypeMD
    {
    }
}
