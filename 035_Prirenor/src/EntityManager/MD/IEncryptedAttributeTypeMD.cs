using PrireNor.Defs.EntityManager.MD;

namespace PrireNor.EntityManager.MD
{
    /// <summary>
    /// Marks the EncryptedAttributeTypeMD kind of attribute type (EncryptedAttributeTypeMD implements it).
    /// </summary>
    public interface IEncryptedAttributeTypeMD : IAttributeTypeMD
    {
    }
}
