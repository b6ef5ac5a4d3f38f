/*
 * Defines an entity instance with a settable Id, read-only Name and Source, and an Add call that
 * returns object.
 */
namespace PrireNor.EntityManager
{
    public interface IEntityInstance
    {
        int Id
        {
            get;
            set;
        }

        string Name
        {
            get;
        }

        string Source
        {
            get;
        }

        object Add();
    }
}
