/*
 * Maps the keys "case" and "task" to CaseDetailList and TaskDetailList for the injection factory
 * base, which resolves the bound type for a key. The binding table is a new dictionary built each
 * time Types is read.
 */
#region

using System.Collections.Generic;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DetailListTypeFactory : FactoryBase<string, IDetailListType>, IDetailListTypeFactory
    {
        public DetailListTypeFactory(IDependencyInjector injector)
            : base(injector)
        {
            // Do nothing
        }

        /// <summary>
        /// Uses the default comparer, so keys match exactly: "Case" or "TASK" does not find these
        /// entries.
        /// </summary>
        protected override Dictionary<string, TypeBinding<IDetailListType>> Types
        {
            get
            {
                return new Dictionary<string, TypeBinding<IDetailListType>>
                {
                    { "case", Bind.To<CaseDetailList>() },
                    { "task", Bind.To<TaskDetailList>() }
                };
            }
        }
    }
}
