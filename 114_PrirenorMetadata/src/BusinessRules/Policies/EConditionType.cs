using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Kind of condition: two arguments, or one.
    /// </summary>
    public enum EConditionType
    {
        CONDITION_NORMAL = 1,
        CONDITION_ONE_PARAMETER = 2
    }
}
