/*
 * Names three rule class types, Provider, Entity and Replication, numbered 1 to 3.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Constant
{
    public enum ClassTypeDefinition
    {
        Provider_Class = 1,
        Entity_Class = 2,
        Replication_Class = 3
    }
}
