using System;

namespace PrireNor.PAL
{
    /// <summary>
    /// An entity instance navigated by xpath (the entity manager's BaseEntity implements it).
    /// </summary>
    public interface IBaseEntity : IXPathable, IPropertyNavigator
    {
        long getId();

        Guid GetGuid();

        string getEntityName();

        string getSurrogateKey();

        int? getEntityType();

        int getIdEnt();
    }
}
