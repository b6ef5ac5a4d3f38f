using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.AdapterAction.Converter;
using Prirenor.Metadata.ProcessEngine.Applications;

namespace Prirenor.Metadata.Adapter.AdapterPostDeployment.AdapterAction
{
    /// <summary>
    /// Factory of the IDeployObjectConverter instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IDeployObjectConverterFactory : IFactory<Type, IDeployObjectConverter>
    {
    }
}
