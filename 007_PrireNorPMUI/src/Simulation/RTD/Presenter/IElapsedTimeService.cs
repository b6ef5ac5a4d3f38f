/*
 * Declares the service that formats an elapsed time in a TimeUnit as text.
 */
using Prirenor.PM.BusinessEntities.Simulation.BPSim;

namespace PrireNor.PM.UI.Simulation.RTD.Presenter
{
  internal interface IElapsedTimeService
  {
    string GetElapsedTimeString(double elapsedTime , TimeUnit timeUnit);
  }
}
