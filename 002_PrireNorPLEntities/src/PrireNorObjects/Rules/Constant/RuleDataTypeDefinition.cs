/*
 * Names six rule data types, 1 to 6; Object is 1, not the default 0.
 */
using System;

namespace PrireNor.PL.Entities.PrireNorObjects.Rules.Constant
{
    public enum RuleDataTypeDefinition
    {
        Object = 1,
        Int = 2,
        String = 3,
        Double = 4,
        DateTime = 5,
        Boolean = 6
    }
}
