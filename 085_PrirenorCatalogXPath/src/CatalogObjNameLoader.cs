using System;
using Prirenor.Injection.Attributes;
using Prirenor.MD.Deployment;
using Prirenor.RulesAnalysis.Loaders;

namespace Prirenor.Catalog.XPath
{
    /// <summary>
    /// The name, catalog type and id of an object a rule refers to, read from the catalog, for the
    /// rule analysis (089) to write the rule back with readable names.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    public class CatalogObjNameLoader : IObjNameLoader
    {
        private readonly ILoader _loader;

        public CatalogObjNameLoader(ILoader loader)
        {
            _loader = loader;
        }

        public ObjNameResponse GetObjName(Guid reference)
        {
            if (!_loader.ExistsById(reference))
            {
                throw new ArgumentException(string.Format("The catalog holds no object {0} referenced by the rule", reference), "reference");
            }

            var catalogObject = _loader.GetById(reference);
            return new ObjNameResponse(catalogObject.Name, (int)catalogObject.Type, catalogObject.Id);
        }
    }
}
