/*
 * Listener contract called with event arguments on entity insert and update.
 */
namespace Prirenor.EntityManager.EntityManager.Listener
{
    public interface IEntityListener
    {
        void Insert(EntityEventArgs arguments);
        void Update(EntityEventArgs arguments);
    }
}
