/*
 * Names sub-process types; None is 3, so the default 0 is undefined.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum SubProcTypeDefinition
    {
        Integrated = 1,
        StandAlone = 2,
        None = 3
    }
}
