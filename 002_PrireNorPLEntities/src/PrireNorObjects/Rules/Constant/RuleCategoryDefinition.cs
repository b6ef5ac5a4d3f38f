/*
 * Names four rule categories, numbered 1 to 4; the default 0 matches none of them.
 */
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Constant
{
    public enum RuleCategoryDefinition
    {
        Scripting = 1,
        Boolean = 2,
        Radication_Number = 3,
        User_Set = 4
    }
}
