/*
 * Maps TimeRange values to solver classes for FactoryBase, registered as a singleton; each read of
 * Types builds a new dictionary.
 */
using Prirenor.Injection.Attributes;
using Prirenor.Injection.Factories;
using static Prirenor.Injection.Factories.Bind;
using System.Collections.Generic;

namespace Prirenor.DataStore.DataMartServices
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Singleton)]
    internal class TimeRangeFactory : FactoryBase<TimeRange, ITimeRangeSolver>, ITimeRangeFactory
    {
        public TimeRangeFactory(Prirenor.Injection.IDependencyInjector injector) : base(injector)
        {
        }

        protected override Dictionary<TimeRange, TypeBinding<ITimeRangeSolver>> Types
        {
            get
            {
                // Only Day, Month and Year have bindings; Hour, Week, Bimester, Trimester, Quarter
                // and Semester have no entry here.
                return new Dictionary<TimeRange, TypeBinding<ITimeRangeSolver>>
                {
                    { TimeRange.Day, Bind.To<DaySolver>() },
                    { TimeRange.Month, Bind.To<MonthSolver>() },
                    { TimeRange.Year, Bind.To<YearSolver>() }
                };
            }
        }
    }
}
