using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Entities;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ApplicationsAndCategories;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.ScopeDefinition;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Process;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment
{
    /// <summary>
    /// Factory of the IAdapter instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IAdapterFactory : IFactory<Type, IAdapter>
    {
    }
}
