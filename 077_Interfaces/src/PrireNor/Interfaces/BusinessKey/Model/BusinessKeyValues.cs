/*
 * Plain settable holders for a business key: context entity, display text, an optional entity
 * value Guid, and a list of column name and value string pairs.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Interfaces.BusinessKey.Model
{
    public class BusinessKeyValues
    {
        public string ContextEntity { get; set; }

        public string DataText { get; set; }

        public List<ColumnValue> ColumnValues { get; set; }

        public Guid? EntityvalueGuid { get; set; }
    }

    public class ColumnValue
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}
