using System;

namespace Prirenor.Interfaces.Logs.Performance
{
	/// <summary>
	/// Timing of one monitored operation; the start time and the duration are both stored in ticks.
	/// </summary>
	public class PerformanceRecord
	{
        /// <summary>
        /// Used to identify the feature being monitored. This helps filtering the kind of requests or feature being monitored
        /// </summary>
        public string FeatureIdentifier { get; set; }
        
        /// <summary>
        /// Used to identify subfeature inside featureIdentifier being monitored.
        /// </summary>
        public string SubFeatureIdentifier { get; set; }
        
        /// <summary>
        /// New variable to override the abstractionType (In prirenor trunk) because a parameter value can change behavior on runtime
        /// </summary>
        public string BranchByAbstraction { get; set; }
        
        /// <summary>
        /// A unique identifier that represents the context that encloses all actions made inside it by one or more users, it serves to relate certain actions through an identifier (GUID)
        /// </summary>
        public Guid RequestId { get; set; }
        
        /// <summary>
        /// Ticks value of the moment the process started (In UTC)
        /// </summary>
        public long DateStarted { get; set; }
        
        /// <summary>
        /// Time in ticks (1 tick = 1/10000 of millisecond) to complete the request. 
        /// </summary>
        public long TimeToComplete { get; set; }
	}
}
