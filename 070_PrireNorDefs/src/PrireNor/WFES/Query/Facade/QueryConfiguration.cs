namespace PrireNor.WFES.Query.Facade
{
	/// <summary>
	/// Contains basic configuration for queries
	/// </summary>
	public class QueryConfiguration
	{
		/// <summary>
		/// Page to be retrieved
		/// </summary>
		public double Page;

		/// <summary>
		/// Size of the result page
		/// </summary>
		public int? PageSize;

		/// <summary>
		/// Max number of rows to return (0 = all)
		/// </summary>
		public int MaxRows;

	    /// <summary>
	    /// If set to <c>true</c> will retrieve the instances that were terminated in the current data partition.
	    /// </summary>
	    public bool ShowDisabledInstances;

	    /// <summary>
		/// If show events as tasks is set to true it forces the engine
		/// to add the events to the complete list of tasks
		/// </summary>
		public bool ShowEventsAsTasks;

		/// <summary>
		/// Indicates if the query should return only favorites
		/// </summary>
		public bool OnlyFavorites;

		/// <summary>
		/// Indicates if the query comes from a query form
		/// </summary>
		public bool IsQueryForm;

        /// <summary>
        /// Avoids to create temporal case table. This is used only for GetCurrentStatus process
        /// </summary>
        public bool AvoidCreateTemporalCaseTable;

        /// <summary>
        /// Indicates to AAM whether to avoid the query to plans or not.
        /// </summary>
        public bool AvoidPlans;
        
        /// <summary>
        /// Indicates to AAM whether to avoid the query to live instances or not.
        /// </summary>
        public bool AvoidLiveProcesses;

        /// <summary>
        /// Indicates if the query results are going to be filtered by local data only
        /// If this parameter is true, only local instances will be included in the results
        /// </summary>
        public bool OnlyLocalInstances = false;

        /// <summary>
        /// Flag indicating the use/apply of the <c>RECOMPILE</c> option.
        /// </summary>
        /// <remarks>This flag will only be used if the [settings PRF_QE_UseRecompile] is also turned ON.</remarks>
        public bool includeRecompileOption;

        /// <summary>
        /// Gets and sets a value indicating whether all results should be returned. This is used by entity pagination and implies <c>ShowDisabledInstances = true</c>.
        /// </summary>
        public bool AllResults;

        /// <summary>
        /// Indicates to AAM whether to limit the results to currently connected instances
        /// </summary>
        public bool OnlyInstancesFoundInExtSource = true;

        /// <summary>
        /// This flag indicates that the QE will return only the data of the cases. It will not run double query.
        /// </summary>
        public bool CasesOnlyForOData;

        /// <summary>
        /// This flag indicates that the QE is being invoked for OData, only cases, only tasks or only tasks flat.
        /// </summary>
        public bool OnlyForOData;
	}
}
