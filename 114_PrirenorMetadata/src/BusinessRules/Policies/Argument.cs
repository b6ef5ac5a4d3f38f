using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// An argument of a condition, function or statement: a definition, a function or a literal
    /// element.
    /// </summary>
    public class Argument
    {
        public EDataType DataType { get; set; }

        public Guid? Definition { get; set; }

        public string DisplayName { get; set; }

        public Function Function { get; set; }

        public Element Element { get; set; }

        public bool? IsBusinessKey { get; set; }
    }
}
