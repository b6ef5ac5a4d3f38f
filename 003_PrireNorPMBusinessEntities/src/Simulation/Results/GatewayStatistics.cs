namespace PrireNor.PM.BusinessEntities.Simulation.Results
{
    /// <summary>
    /// Token counts and wait time collected for one gateway during a simulation run.
    /// </summary>
    public class GatewayStatistics : ElementStatistics
    {
        #region Properties

        /// <summary>
        /// Getter and setter for the NumberOfTokensCompleted property. It represents the number of tokens that arrived to 
        /// this Gateway and finished it.
        /// </summary>
        public long NumberOfTokensCompleted
        {
            // Tokens that reached this gateway and passed through it.
            get;
            set;
        }

        /// <summary>
        /// Getter and setter for the NumberOfTokenStarted property. It represents the number of tokens that arrived to this Gateway
        /// but were not completed, but discarted.
        /// </summary>
        public long NumberOfTokensStarted
        {
            // Tokens that reached this gateway; by its summary, these were discarded rather than
            // completed.
            get;
            set;
        }

        /// <summary>
        /// Getter and setter for the NumberOfTokensDiscarded property. It represents the number of tokens that were discarted in this 
        /// Gateway.
        /// </summary>
        public long NumberOfTokensDiscarded
        {
            // Tokens that were dropped at this gateway.
            get;
            set;
        }

        /// <summary>
        /// Getter and setter for the NumberOfTokensCurrent property. It represents the number of tokens that are still being executed at the end
        /// of the simulation.
        /// </summary>
        public long NumberOfTokensCurrent
        {
            // Tokens still active here when the simulation ended.
            get;
            set;
        }

        /// <summary>
        /// Getter and setter for the TotalTokenCurrent property. It represents the amount of time that the tokens are wating in this Gateway until
        /// they get activated or discarted.
        /// </summary>
        public double TotalTokenWaitTime
        {
            // Sum of the time tokens spent waiting here, so an average is this total divided by a
            // token count, for example 120.0 over 40 tokens gives 3.0.
            get;
            set;
        }

        /// <summary>
        /// Getter and setter for the NumberOfTokensTerminated property. It represents the number of tokens that arrived to this Gateway and ternimated
        /// in this Gateway.
        /// </summary>
        public long NumberOfTokensTerminated
        {
            // Tokens whose flow ended at this gateway.
            get;
            set;
        }

        public override ElementStatisticsType StatisticsType
        {
            // Fixed value used to tell gateway statistics apart from those of other element kinds.
            get { return ElementStatisticsType.Gateway; }
        }
        #endregion
        #region Methods
        #region Public
        #endregion
        #region Private
        #endregion
        #endregion
        #region Constructors
        #endregion
    }
}
