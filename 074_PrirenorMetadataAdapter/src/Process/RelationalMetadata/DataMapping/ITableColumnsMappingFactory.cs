using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.RelationalMetadata.DataMapping
{
    /// <summary>
    /// Factory of the ITableColumnsMapping instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface ITableColumnsMappingFactory : IFactory<Type, ITableColumnsMapping>
    {
    }
}
