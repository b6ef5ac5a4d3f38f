using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System;
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.Mappers;
using Prirenor.Metadata.Adapter.Interfaces;
using Prirenor.Metadata.ProcessEngine.Calendar;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    /// <summary>
    /// Factory of the IAdapterMapper<IRelationalObject> instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IAdapterMapperFactory : IFactory<Type, IAdapterMapper<IRelationalObject>>
    {
    }
}
