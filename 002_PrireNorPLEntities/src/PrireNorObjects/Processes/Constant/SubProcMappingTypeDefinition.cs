/*
 * Names sub-process mapping types; None is 1, not the default 0.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Constant
{
    public enum SubProcMappingTypeDefinition
    {
        None = 1,
        Map_All = 2,
        User_Defined_Mapping = 3
    }
}
