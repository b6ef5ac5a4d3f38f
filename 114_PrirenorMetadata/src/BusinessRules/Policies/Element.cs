using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// The literal value of an argument, with the entity instance it points to when it has one.
    /// </summary>
    public class Element
    {
        public Guid? Entity { get; set; }

        public string EntityValue { get; set; }

        public string DisplayAttributeValue { get; set; }

        public EDataType DataType { get; set; }

        public object Value { get; set; }

        public string VisibleValue { get; set; }

        public Prirenor.Interfaces.BusinessKey.Model.BusinessKeyValues BusinessKeyValues { get; set; }
    }
}
