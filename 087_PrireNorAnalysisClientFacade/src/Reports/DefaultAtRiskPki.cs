/*
 * Returns a number of minutes for a process. This is the workflow's configured risk time when it
 * is positive, and otherwise the minutes left until the next midnight. The workflow is read
 * through a data context built from the configured data provider on each call.
 */
#region

using System;
using Prirenor.DataServices;
using Prirenor.Injection.Attributes;

#endregion

namespace PrireNor.Analysis.ClientFacade.Reports
{
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.Transient)]
    internal class DefaultAtRiskPki : IDateColumnPkiServices
    {
        private const int DefaultTimeLapse = 1;
        private readonly IConfigurationService _configurationService;

        public DefaultAtRiskPki(IConfigurationService configurationService)
        {
            _configurationService = configurationService;
        }

        public int GetMinutesToAdd(int processId)
        {
            // Only the hours and minutes parts of the span are used, so seconds are dropped. For
            // example, at 21:15:30 the span is 2:44:30, giving 164.
            var defaultValue = (((DateTime.Today.AddDays(1) - DateTime.Now).Hours * 60) + (DateTime.Today.AddDays(1) - DateTime.Now).Minutes);

            // A negative process id returns the fallback without touching the database.
            if (processId < 0)
            {
                return defaultValue;
            }

            int? riskTime = DataContext.GetCustomDataContext(_configurationService.GetDataProvider().DatabaseConfiguration).Processes.GetWorkflow(processId).RiskTime;
            // A null, zero or negative risk time falls back to the minutes-to-midnight value.
            if (!riskTime.HasValue || riskTime <= 0)
            {
                return defaultValue;
            }

            return riskTime.Value;
        }
    }
}
