using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Interfaces.MetadataManager;

namespace Prirenor.Metadata.BusinessRules.Policies
{
    /// <summary>
    /// A call to a library function inside a policy item.
    /// </summary>
    public class Function : MetadataObjectAdapter
    {
        public override Objects Type => Objects.Function;

        public string Name { get; set; }

        public Prirenor.DA.Defs.EDataType DataType { get; set; }

        public int NumberOfArguments { get; set; }

        public List<Argument> Arguments { get; set; }
    }
}
