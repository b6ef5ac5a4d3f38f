/*
 * Exposes a read-only IPublicBusinessKey through a single property.
 */
namespace PrireNor.EntityManager
{
    public interface IBusinessKeyServiceLocatorWrapper
    {
        IPublicBusinessKey PublicBusinessKey
        {
            get;
        }
    }
}
