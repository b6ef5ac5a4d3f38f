/*
 * Names nine rule comparison operators, 1 to 9; IS (8) and Is_Null (9) are separate members.
 */
namespace PrireNor.PL.Entities.PrireNorObjects.Processes.Performers.Constant
{
    public enum RuleOperatorDefinition
    {
        EQ = 1,
        LT = 2,
        GT = 3,
        LTEQ = 4,
        GTEQ = 5,
        DIFF = 6,
        LIKE = 7,
        IS = 8,
        Is_Null = 9
    }
}
