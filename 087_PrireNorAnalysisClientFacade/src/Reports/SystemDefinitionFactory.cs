/*
 * Resolves a fixed system dimension definition, such as the area definition, from a GUID string
 * key through the injection factory base. Seven GUID keys each bind a different definition class,
 * and the explicit interface members forward every lookup to the base.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    class SystemDefinitionFactory : FactoryBase<string, IFixedDimensionDefinition>, ISystemDefinitionFactory
    {
        public SystemDefinitionFactory(Prirenor.Injection.IDependencyInjector dependencyInjector) : base(dependencyInjector)
        {
        }

        IFixedDimensionDefinition IFactory<string, IFixedDimensionDefinition>.GetInstance(string key)
        {
            return base.GetInstance(key);
        }

        /// <summary>
        /// Unlike GetInstance, this lookup goes through the base's TryGetInstance, whose return
        /// value tells whether the key was found.
        /// </summary>
        bool IFactory<string, IFixedDimensionDefinition>.TryGetInstance(string key, out IFixedDimensionDefinition instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<string, IFixedDimensionDefinition> IFactory<string, IFixedDimensionDefinition>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// The assisted-field functions go to the base unchanged, along with the key.
        /// </summary>
        IFixedDimensionDefinition IFactory<string, IFixedDimensionDefinition>.GetInstance(string key, params Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }

        /// <summary>
        /// The dictionary is built with the default string comparer, which is ordinal and
        /// case-sensitive, and it is rebuilt each time Types is read.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IFixedDimensionDefinition>> Types => new Dictionary<string, TypeBinding<IFixedDimensionDefinition>>
            {
                { "2305a83f-ad12-4d4a-a965-0ac3206d8813" , To<AreaDefinitionBase>()},
                { "5ac207e8-3156-41b7-b444-b1a0bee8cf14" , To<LocationDefinitionBase>()},
                { "c95adbdd-dfb4-4d65-808d-c0d0c525a15b" , To<OrgPositionDefinitionBase>()},
                { "f38980f1-dc06-427b-b893-6644f8939ef2" , To<RoleDefinitionBase>()},
                { "b50e0856-714b-4857-be3e-8522a575ff68" , To<SkillPositionDefinitionBase>()},
                { "68984a71-0795-4c63-b42e-818595c07ee6" , To<UserDefinitionBase>()},
                { "27f380b3-2980-487b-b9f9-c7045fce6767" , To<MyTeamDefinitionBase>()},
            };
    }
}
