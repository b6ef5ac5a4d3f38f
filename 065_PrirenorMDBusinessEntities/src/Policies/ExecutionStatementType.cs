/*
 * Set or Action statement kind; the default 0 matches neither member.
 */
using System;

namespace Prirenor.MD.BusinessEntities.Policies
{
    public enum ExecutionStatementType
    {
        Set = 1,
        Action = 2
    }
}
