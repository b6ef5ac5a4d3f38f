/*
 * Holds per-task simulation results as settable properties: token and message counts as long, and
 * time, cost and average figures as double. Nothing in the class computes, checks or relates the
 * values. A total, its average and its extremes agree only if whoever fills them keeps them in
 * step.
 */
namespace PrireNor.PM.BusinessEntities.Simulation.Results
{
    public class TaskStatistics : ElementStatistics
    {  
        /// <summary>
        /// Counters start at 0 and none is bounded or checked against another, so completed plus
        /// failed need not add up to started.
        /// </summary>
        public long NumberOfTokensCurrentlyBusy
        {
            get;
            set;
        }
        public long NumberOfTokensArrived
        {
            get;
            set;
        }
        public long NumberOfTokensCurrent
        {
            get;
            set;
        }
        /// <summary>
        /// Time figures default to 0.0, which cannot be told apart from a measured zero;
        /// MinimumTime reads 0 before anything sets it, not a sentinel.
        /// </summary>
        public double TotalTime
        {
            get;
            set;
        }
        public double AverageTime
        {
            get;
            set;
        }
        public double MaximumTime
        {
            get;
            set;
        }
        public double MinimumTime
        {
            get;
            set;
        }
        public double StandardDeviationTime
        {
            get;
            set;
        }
        /// <summary>
        /// No average interruption time is derived here. Dividing TotalTimeInterrupted by a
        /// NumberOfInterruptions of 0 in double arithmetic gives NaN for 0.0, or Infinity for 5.0.
        /// </summary>
        public double TotalTimeInterrupted
        {
            get;
            set;
        }
        public long NumberOfInterruptions
        {
            get;
            set;
        }
        public long NumberOfTokensCompleted
        {
            get;
            set;
        }
        public long NumberOfTokensStarted
        {
            get;
            set;
        }
        public long NumberOfTokensWaitingToStart
        {
            get;
            set;
        } 
        /// <summary>
        /// The busy-time group mirrors the overall time group with its own maximum, minimum,
        /// average, deviation and total, and is set independently of it.
        /// </summary>
        public double MaximumTimeBusy
        {
            get;
            set;
        }
        public double MinimumTimeBusy
        {
            get;
            set;
        } 
        public double AverageTimeBusy
        {
            get;
            set;
        } 
        public double StandardDeviationTimeBusy
        {
            get;
            set;
        } 
        public double TotalTimeBusy
        {
            get;
            set;
        }
        /// <summary>
        /// Waiting figures come in two parallel sets, one for resources and one for messages,
        /// declared interleaved; neither set is derived from the other.
        /// </summary>
        public double MaximumTimeWaitingForResource
        {
            get;
            set;
        } 
        public double MaximumTimeWaitingForMessage
        {
            get;
            set;
        }
        public double MinimumTimeWaitingForResource
        {
            get;
            set;
        } 
        public double AverageTimeWaitingForResource
        {
            get;
            set;
        } 
        public double AverageTimeWaitingForMessage
        {
            get;
            set;
        }
        public double StandardDeviationTimeWaitingForResource
        {
            get;
            set;
        } 
        public double TotalTimeWaitingForResource
        {
            get;
            set;
        } 
        /// <summary>
        /// The extremes of these counts are long while their averages below are double, since an
        /// average of whole counts can be fractional: 3 and 4 give 3.5.
        /// </summary>
        public long MaximumNumberOfTokensWaitingForResource
        {
            get;
            set;
        }  
        public long MaximumNumberOfResourcesUsed
        {
            get;
            set;
        }
        public double MinimumTimeWaitingForMessage
        {
            get;
            set;
        }
        public long MinimumNumberOfTokensWaitingForResource
        {
            get;
            set;
        } 
        public long MinimumNumberOfResourcesUsed
        {
            get;
            set;
        } 
        /// <summary>
        /// Message counters are independent; nothing ties received to serviced plus waiting.
        /// </summary>
        public long NumberOfTokensWaitingMessage
        {
            get;
            set;
        }
        public long NumberOfTokensFailed
        {
            get;
            set;
        }
        public long NumberOfMessagesWaiting
        {
            get;
            set;
        } 
        public long NumberOfMessagesReceived
        {
            get;
            set;
        } 
        public long NumberOfMessagesServiced
        {
            get;
            set;
        }
        public long NumberOfTokensTerminated
        {
            get;
            set;
        }
        public long NumberOfTokensCompensated
        {
            get;
            set;
        }
        public double StandardDeviationTimeWaitingForMessage
        {
            get;
            set;
        }  
        public double TotalTimeWaitingForMessage
        {
            get;
            set;
        } 
        public double AverageNumberOfTokensWaitingForMessage
        {
            get;
            set;
        }
        public double AverageTokenWaitTime
        {
            get;
            set;
        }
        public double AverageNumberOfMessagesWaiting
        {
            get;
            set;
        }
        public double AverageMessageWaitTime
        {
            get;
            set;
        }
        public double AverageNumberOfTokensWaitingForResource
        {
            get;
            set;
        } 
        public double AverageNumberOfResourcesUsed
        {
            get;
            set;
        }
        public long NumberOfMessagesSent
        {
            get;
            set;
        }
        public double TotalFixedCost
        {
            get;
            set;
        } 
    
        /// <summary>
        /// Fixed to Task for every instance, whichever properties are filled, so code holding an
        /// ElementStatistics can tell this kind apart.
        /// </summary>
        public override ElementStatisticsType StatisticsType
        {
            get { return ElementStatisticsType.Task; }
        }
    }
}
