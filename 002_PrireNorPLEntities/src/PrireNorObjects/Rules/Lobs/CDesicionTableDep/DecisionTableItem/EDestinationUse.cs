/*
 * Names the Get (1) and Set (2) destination uses; the default 0 matches neither.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Lobs.CDesicionTableDep.DecisionTableItem
{
    public enum EDestinationUse
    {
        Get = 1,
        Set = 2
    }
}
