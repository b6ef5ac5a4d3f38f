using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// Data type of a stored argument. The values are those of Prirenor.DA.Defs.EDataType, as the
    /// mappers convert between the two by number.
    /// </summary>
    public enum EDataType
    {
        T_INTEGER = 2,
        T_DECIMAL = 6,
        T_FLOAT = 10,
        T_DOUBLE = 11,
        T_DATETIME = 12,
        T_DATE = 13
    }
}
