/*
 * Defines one lookup of a CEntity by entity id and surrogate key value.
 */
namespace PrireNor.EntityManager
{
    internal interface IEntityManagerToBusinessKeyResolver
    {
        CEntity GetEntityInstance(int idEntity, object surrogateKeyValue);
    }
}
