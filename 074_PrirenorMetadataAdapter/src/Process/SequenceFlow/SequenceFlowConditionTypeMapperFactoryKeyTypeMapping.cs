/*
 * Chooses the condition mapper for a sequence flow by its TransitionConditionType. It does this
 * through the dependency-injection factory base. The Types map binds each of three keys to a
 * concrete mapper type, and the injector passed to the base builds the instances. The explicit
 * IFactory members only forward to the matching base methods, so both interfaces resolve through
 * the same bindings.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;

namespace Prirenor.Metadata.Adapter.Process.SequenceFlow
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.InstancePerDependency)]
    internal class SequenceFlowConditionTypeMapperFactoryKeyTypeMapping : FactoryBase<TransitionConditionType, ISequenceFlowConditionTypeMapper>,
        ISequenceFlowConditionTypeMapperFactory, IFactory<TransitionConditionType, ISequenceFlowConditionTypeMapper>
    {
        public SequenceFlowConditionTypeMapperFactoryKeyTypeMapping(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on every read of this property. Key values outside Default,
        /// None and Expression have no binding here. To support another condition type, add a key
        /// and its mapper here.
        /// </summary>
        protected override Dictionary<TransitionConditionType, Bind.TypeBinding<ISequenceFlowConditionTypeMapper>> Types
        {
            get
            {
                return new Dictionary<TransitionConditionType, Bind.TypeBinding<ISequenceFlowConditionTypeMapper>>
                {
                    { TransitionConditionType.Default, Bind.To<SequenceFlowDefaultConditionTypeMapper>() },
                    { TransitionConditionType.None, Bind.To<SequenceFlowNoneConditionTypeMapper>() },
                    { TransitionConditionType.Expression, Bind.To<SequenceFlowExpressionConditionTypeMapper>() },
                };
            }
        }

        ISequenceFlowConditionTypeMapper IFactory<TransitionConditionType, ISequenceFlowConditionTypeMapper>.GetInstance(TransitionConditionType key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<TransitionConditionType, ISequenceFlowConditionTypeMapper>.TryGetInstance(TransitionConditionType key, out ISequenceFlowConditionTypeMapper instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<TransitionConditionType, ISequenceFlowConditionTypeMapper> IFactory<TransitionConditionType, ISequenceFlowConditionTypeMapper>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// This overload passes the assistedFields delegates on to the base, which uses them when
        /// it builds the instance.
        /// </summary>
        ISequenceFlowConditionTypeMapper IFactory<TransitionConditionType, ISequenceFlowConditionTypeMapper>.GetInstance(TransitionConditionType key, Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
