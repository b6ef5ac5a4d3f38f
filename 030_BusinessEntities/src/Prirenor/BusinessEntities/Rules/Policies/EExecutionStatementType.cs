/*
 * Kinds of execution statement, read through IExecutionStatementVO.StatementType; numbering starts
 * at one.
 */
using System;

namespace Prirenor.BusinessEntities.Rules.Policies
{
    public enum EExecutionStatementType
    {
        Set = 1,
        Action = 2
    }
}
