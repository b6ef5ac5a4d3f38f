/*
 * Names five assignation methods, numbered 1 to 5; the default 0 matches none of them.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Constant
{
    public enum AssignationMethodDefinition
    {
        Everyone_TakenByUser = 1,
        Secuential = 2,
        Load = 3,
        Manual = 4,
        First_Taker = 5
    }
}
