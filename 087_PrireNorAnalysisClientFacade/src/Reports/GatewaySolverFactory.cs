/*
 * Maps gateway TaskTypes to the IGatewayElement class that represents each one. The class is
 * registered as a singleton default implementation of IGatewaySolverFactory.
 */
using System.Collections.Generic;
using Prirenor.BusinessEntities.Processes;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Singleton)]
    internal class GatewaySolverFactory : FactoryBase<TaskType, IGatewayElement>, IGatewaySolverFactory
    {
        public GatewaySolverFactory(IDependencyInjector injector) : base(injector)
        {
        }

        /// <summary>
        /// Rebuilt on each read, and a repeated key would throw from the initializer's Add. Each of
        /// the five classes covers two keys. For example, ExclusiveGateway serves both
        /// ExclusiveGateway and ExclusiveDecisionGateway, and InclusiveGateway serves both
        /// InclusiveGateway and EndScopeGateway.
        /// </summary>
        protected override Dictionary<TaskType, TypeBinding<IGatewayElement>> Types =>
            new Dictionary<TaskType, TypeBinding<IGatewayElement>>()
            {
                {TaskType.ExclusiveGateway, To<ExclusiveGateway>()},
                {TaskType.ExclusiveDecisionGateway, To<ExclusiveGateway>()},

                {TaskType.EventBasedStartGateway, To<EventBasedGateway>()},
                {TaskType.EventBasedGateway, To<EventBasedGateway>()},

                {TaskType.InclusiveGateway, To<InclusiveGateway>()},

                {TaskType.ComplexGateway, To<ComplexGateway>()},
                {TaskType.ComplexDecisionGateway, To<ComplexGateway>()},

                {TaskType.ParallelGateway, To<ParallelGateway>()},
                {TaskType.ParallelStartGateway, To<ParallelGateway>()},

                {TaskType.EndScopeGateway, To<InclusiveGateway>()}
            };
    }
}
