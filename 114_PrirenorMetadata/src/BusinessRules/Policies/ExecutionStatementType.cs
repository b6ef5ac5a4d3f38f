using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Kind of rule statement.
    /// </summary>
    public enum ExecutionStatementType
    {
        Set,
        Action
    }
}
