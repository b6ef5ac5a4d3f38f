/*
 * Registers the recurrence mapper for each recurrence type so that an IRecurrenceMapper can be
 * resolved from a RecurrenceType key. The attribute makes this map the default for
 * ICalendarsRecurrenceMapperFactory, with IRecurrenceMapper as the base type.
 */
using PrireNor.Commons.DependencyInjection.DependencyInjector.Attributes;
using PrireNor.Commons.DependencyInjection.DependencyInjector.MapProviders;
using PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.PresentationModel;
using Prirenor.Injection.Attributes;
using Prirenor.Injection.MapFactory;
using Prirenor.Injection.MapKeys;

namespace PrireNor.PM.UI.Controls.Simulation.CalendarsEditor.Presenter.Mappers
{
    [DefaultMapProviderKeyTypeMappingDefinition(BaseType = typeof(IRecurrenceMapper), KeyType = typeof(RecurrenceType), MapProviderType = typeof(ICalendarsRecurrenceMapperFactory))]
    internal class RecurrenceMapperFactoryMapping : IKeyTypeMapping<RecurrenceType, IRecurrenceMapper>
    {
        /// <summary>
        /// Builds a new map on each call, pairing Daily, Weekly, Monthly and Yearly with the mapper
        /// class of the same name. A RecurrenceType value not added here has no entry.
        /// </summary>
        public KeyTypeMap<RecurrenceType, IRecurrenceMapper> GetKeyTypeMapping()
        {
            var keyTypeMap = new KeyTypeMap<RecurrenceType, IRecurrenceMapper>();

            keyTypeMap.Add<DailyRecurrenceMapper>(RecurrenceType.Daily, Bind.To<DailyRecurrenceMapper>());
            keyTypeMap.Add<WeeklyRecurrenceMapper>(RecurrenceType.Weekly, Bind.To<WeeklyRecurrenceMapper>());
            keyTypeMap.Add<MonthlyRecurrenceMapper>(RecurrenceType.Monthly, Bind.To<MonthlyRecurrenceMapper>());
            keyTypeMap.Add<YearlyRecurrenceMapper>(RecurrenceType.Yearly, Bind.To<YearlyRecurrenceMapper>());

            return keyTypeMap;
        }
    }
}
