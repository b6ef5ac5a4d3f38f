/*
 * Resolves the internal replication management facade for a scheduler type: OldVersion maps to
 * ReplicationManagementFacadeOld and Hangfire to ReplicationManagementFacadeHangfire. FactoryBase
 * does the lookup and creation through the injected dependency injector. Each explicit IFactory
 * member forwards to the matching base method.
 */
using System;
using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using Prirenor.Interfaces.Jobs;

namespace PrireNor.Scheduler.Replication
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.SingleInstance)]
    internal class InternalReplicationManagementFacadeFactory :
        FactoryBase<ESchedulerType, IInternalReplicationManagementFacade>,
        IInternalReplicationManagementFacadeFactory
    {
        public InternalReplicationManagementFacadeFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// A new dictionary is built on each read, and only these two keys are bound.
        /// </summary>
        protected override Dictionary<ESchedulerType, TypeBinding<IInternalReplicationManagementFacade>> Types
        {
            get
            {
                return new Dictionary<ESchedulerType, TypeBinding<IInternalReplicationManagementFacade>>
                {
                    {ESchedulerType.OldVersion, Bind.To<ReplicationManagementFacadeOld>()},
                    {ESchedulerType.Hangfire, Bind.To<ReplicationManagementFacadeHangfire>()},
                };
            }
        }

        /// <summary>
        /// These explicit implementations expose the base methods through the factory interface
        /// without changing their behaviour.
        /// </summary>
        IInternalReplicationManagementFacade IFactory<ESchedulerType, IInternalReplicationManagementFacade>.
            GetInstance(ESchedulerType key)
        {
            return base.GetInstance(key);
        }

        bool IFactory<ESchedulerType, IInternalReplicationManagementFacade>.TryGetInstance(ESchedulerType key,
            out IInternalReplicationManagementFacade instance)
        {
            return base.TryGetInstance(key, out instance);
        }

        Dictionary<ESchedulerType, IInternalReplicationManagementFacade> IFactory<ESchedulerType,
            IInternalReplicationManagementFacade>.GetAllInstances()
        {
            return base.GetAllInstances();
        }

        /// <summary>
        /// This overload passes the assisted construction values through to the base unchanged.
        /// </summary>
        IInternalReplicationManagementFacade IFactory<ESchedulerType, IInternalReplicationManagementFacade>.GetInstance(
            ESchedulerType key, params Func<object, object>[] assistedFields)
        {
            return base.GetInstance(key, assistedFields);
        }
    }
}
