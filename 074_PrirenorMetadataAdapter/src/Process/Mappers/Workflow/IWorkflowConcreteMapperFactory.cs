using Prirenor.Catalog;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.Process.Mappers.Workflow
{
    /// <summary>
    /// Factory of the IWorkflowConcreteMapper instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IWorkflowConcreteMapperFactory : IFactory<Objects, IWorkflowConcreteMapper>
    {
    }
}
