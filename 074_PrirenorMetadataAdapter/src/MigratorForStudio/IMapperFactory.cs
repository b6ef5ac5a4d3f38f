using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities.Relational;
using Prirenor.Metadata.Adapter.Interfaces.RelationalObjects;
using Prirenor.Metadata.Adapter.MigratorForStudio.ApplicationsAndCategories.Mappers;
using Prirenor.Metadata.Adapter.MigratorForStudio.Entities.Mappers;
using System;
using System.Collections.Generic;
using Prirenor.Metadata.Adapter.MigratorForStudio.EntityValues.Mappers;

namespace Prirenor.Metadata.Adapter.MigratorForStudio
{
    /// <summary>
    /// Factory of the IMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IMapperFactory : IFactory<Type, IMapper>
    {
    }
}
