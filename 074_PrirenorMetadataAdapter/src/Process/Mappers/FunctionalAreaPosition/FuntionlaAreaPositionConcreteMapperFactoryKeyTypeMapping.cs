/*
 * Chooses the concrete functional area position mapper by catalog object kind. Lane objects go to
 * the lane-to-position mapper, and element graphics info goes to the graphics-info mapper.
 * Resolution goes through the injector-backed factory base.
 */
using System.Collections.Generic;
using Prirenor.Catalog;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace Prirenor.Metadata.Adapter.Process.Mappers.FunctionalAreaPosition
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class FuntionlaAreaPositionConcreteMapperFactoryKeyTypeMapping : FactoryBase<Objects, IFuntionlaAreaPositionConcreteMapper>, IFunctionalAreaPositionConcreteMapperFactory
    {
        public FuntionlaAreaPositionConcreteMapperFactoryKeyTypeMapping(IDependencyInjector injector)
            : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built each time the property is read. Kinds other than these two
        /// keys have no binding here.
        /// </summary>
        protected override Dictionary<Objects, Bind.TypeBinding<IFuntionlaAreaPositionConcreteMapper>> Types => new Dictionary<Objects, Bind.TypeBinding<IFuntionlaAreaPositionConcreteMapper>>
        {
            { Objects.Lane, Bind.To<LaneToFuntionalAreaPositionMapper>() },
            { Objects.ElementGraphicsInfo, Bind.To<ElementGraphicsInfoToFuntionalAreaPositionMapper>() }
        };
    }
}
