/*
 * A single shared factory that maps an entity type key to the solver that reads that entity's
 * dimension items. Key "1" gives MasterEntityFixedDimensionSolver and key "2" gives
 * ParametricEntityFixedDimensionSolver, with the injector handed to the base class.
 */
#region Using Statements

using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class DimensionEntityFactory : FactoryBase<string, IEntityType>, IDimensionEntityFactory
    {
        #region Constructors

        public DimensionEntityFactory(IDependencyInjector injector) : base(injector)
        {
        }

        #endregion

        #region Overriden members

        /// <summary>
        /// The property is expression-bodied, so a new key map is built on every read of Types.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IEntityType>> Types => new Dictionary<string, TypeBinding<IEntityType>>
        {
            { "1", Bind.To<MasterEntityFixedDimensionSolver>() },
            { "2", Bind.To<ParametricEntityFixedDimensionSolver>() }
        };

        /// <summary>
        /// These explicit interface members only forward to the base implementations, exposing them
        /// through the IFactory interface.
        /// </summary>
        IEntityType IFactory<string, IEntityType>.GetInstance(string key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<string, IEntityType>.TryGetInstance(string key, out IEntityType instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<string, IEntityType> IFactory<string, IEntityType>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        IEntityType IFactory<string, IEntityType>.GetInstance(string key, System.Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }

        #endregion
    }
}
