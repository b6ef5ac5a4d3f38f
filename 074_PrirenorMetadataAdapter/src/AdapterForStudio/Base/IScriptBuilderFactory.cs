using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.Calendar.ScriptBuilders;
using Prirenor.Metadata.Adapter.AdapterForStudio.Process.ScriptBuilders;
using Prirenor.Metadata.Adapter.AdapterPostDeployment.Calendar.Entities;
using Prirenor.Metadata.Adapter.Common.ScopeDefinition.Entities;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Metadata.Adapter.Process.Entities.Relational;
using Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.Entities;
using Prirenor.Metadata.Adapter.AdapterForStudio.ApplicationsAndCategories.ScriptBuilders;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base
{
    /// <summary>
    /// Factory of the IScriptBuilderStudio instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IScriptBuilderFactory : IFactory<AdapterAction, IScriptBuilderStudio>
    {
    }
}
