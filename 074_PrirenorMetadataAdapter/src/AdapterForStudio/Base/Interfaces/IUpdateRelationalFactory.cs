using Prirenor.Metadata.Adapter.AdapterForStudio.Base;
using Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces;
using Prirenor.Metadata.Adapter.AdapterForStudio.Entity;
using Prirenor.Metadata.Adapter.Interfaces.Model.Base;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using System;
using System.Collections.Generic;

namespace Prirenor.Metadata.Adapter.AdapterForStudio.Base.Interfaces
{
    /// <summary>
    /// Factory of the IUpdateRelational instances, keyed as its key-type mapping registers them.
    /// </summary>
    internal interface IUpdateRelationalFactory : IFactory<Type, IUpdateRelational>
    {
    }
}
