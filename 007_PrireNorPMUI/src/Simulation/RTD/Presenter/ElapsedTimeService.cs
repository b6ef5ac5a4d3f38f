/*
 * Converts a simulation elapsed time given in a TimeUnit into a TimeSpan and formats it as
 * days.hours:minutes:seconds.milliseconds text.
 */
using System;
using Prirenor.PM.BusinessEntities.Simulation.BPSim;
using PrireNor.Commons.DependencyInjection;
using Prirenor.Injection.Attributes;

namespace PrireNor.PM.UI.Simulation.RTD.Presenter
{
    /// <summary>
    /// Elapsed Time Service
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
    internal class ElapsedTimeService : IElapsedTimeService
    {
        public string GetElapsedTimeString(double elapsedTime, TimeUnit timeUnit)
        {
            // A unit not handled below leaves the zero span, giving "00.00:00:00.000".
            var ts = new TimeSpan(0);

            switch (timeUnit)
            {
                case TimeUnit.ms:
                    ts = TimeSpan.FromMilliseconds(elapsedTime);
                    break;
                case TimeUnit.s:
                    ts = TimeSpan.FromSeconds(elapsedTime);
                    break;
                case TimeUnit.min:
                    ts = TimeSpan.FromMinutes(elapsedTime);
                    break;
                case TimeUnit.hour:
                    ts = TimeSpan.FromHours(elapsedTime);
                    break;
                case TimeUnit.day:
                    ts = TimeSpan.FromDays(elapsedTime);
                    break;
                case TimeUnit.year:
                    // A year counts as 365 days, so 2 years become 730 days.
                    ts = TimeSpan.FromDays(elapsedTime * 365);
                    break;

            }

            // Days show at least two digits and hours wrap at 24, e.g. 90 minutes gives
            // "00.01:30:00.000"; the TimeSpan factory methods throw for NaN or out-of-range
            // values.
            var s = ts.ToString(@"dd\.hh\:mm\:ss\.fff");
            return s;
        }
    }
}
