/*
 * Maps each CatalogPersisterType to the script generator class used for it. Catalog maps to
 * ScriptGenerator and Override to OverrideScriptGenerator, whose only overrides return the
 * override table names. The explicit interface members forward to FactoryBase, which is given the
 * injector.
 */
using System;
using System.Collections.Generic;

using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using Prirenor.MD.Catalog.QueryLanguage;
using Prirenor.MD.Persistence;

namespace Prirenor.MD.PersistenceServices.Catalog.QueryLanguage
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class ScriptGeneratorFactoryTypeMapping : FactoryBase<CatalogPersisterType, IScriptGenerator>, IScriptGeneratorFactory 
    {
        public ScriptGeneratorFactoryTypeMapping(IDependencyInjector injector) : base(injector)
        {

        }

        /// <summary>
        /// Each read builds a new dictionary; a persister type with no entry here has no binding.
        /// </summary>
        protected override System.Collections.Generic.Dictionary<CatalogPersisterType, Bind.TypeBinding<IScriptGenerator>> Types
        {
            get
            {
                return new Dictionary<CatalogPersisterType, Bind.TypeBinding<IScriptGenerator>>
                {
                    {CatalogPersisterType.Catalog, Bind.To<ScriptGenerator>()},
                    {CatalogPersisterType.Override, Bind.To<OverrideScriptGenerator>()}
                };
            }
        }

        /// <summary>
        /// The explicit IFactory members only forward to the base methods of the same name and
        /// arguments.
        /// </summary>
        IScriptGenerator IFactory<CatalogPersisterType, IScriptGenerator>.GetInstance(CatalogPersisterType key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<CatalogPersisterType, IScriptGenerator>.TryGetInstance(CatalogPersisterType key, out IScriptGenerator instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<CatalogPersisterType, IScriptGenerator> IFactory<CatalogPersisterType, IScriptGenerator>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        IScriptGenerator IFactory<CatalogPersisterType, IScriptGenerator>.GetInstance(CatalogPersisterType key, params Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
