/*
 * Collects availability tests and runs them in the order they were added, one after another on the
 * calling thread, returning one result item per test with its name, details, outcome and elapsed
 * time.
 */
using System;
using System.Collections.Generic;

namespace Prirenor.Diagnostics.Collector.Health
{
	/// <summary>
	/// Coordinates availability checking.
	/// </summary>
	public class HealthAnalyzer
	{
		#region Instance members
		private List<IAvailabilityTest> availablitytests = new List<IAvailabilityTest>();
		#endregion
		
		#region Public members
		public HealthAnalyzer()
		{
			
		}
		
		public void AddTest(IAvailabilityTest test)
		{
			availablitytests.Add(test);
		}
		
		public List<HealthAnalyerItem> Analyze()
		{
			List<HealthAnalyerItem> results = new List<HealthAnalyerItem>();
			
			foreach (IAvailabilityTest test in availablitytests)
			{
				// The timing covers only IsAvailable; an exception from any test propagates and
				// ends the whole analysis with no results returned.
				DateTime starttime = DateTime.Now;
				bool isavailable = test.IsAvailable();
				
				results.Add(new HealthAnalyerItem { TestType = test.Name, Time = DateTime.Now.Subtract(starttime).TotalMilliseconds, TestDetail = test.Details, Available = isavailable} );
			}
			return results;
		}
		#endregion		
	}
}
