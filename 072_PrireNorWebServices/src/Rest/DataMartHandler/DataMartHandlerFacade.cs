/*
 * Answers REST data-mart requests with string results by delegating to two injected managers. Each
 * filter-based method wraps the incoming filter string in a ParameterFilters object. It then
 * passes that object, a fixed parameter key and CConfiguration.DefaultConfiguration to the solver
 * manager, and returns its string unchanged. The two process methods instead forward a process id
 * to the definition manager. The class keeps no other state, so calls are independent and may come
 * in any order. It is registered as the default implementation of its interface with a
 * lifetime-scoped lifetime.
 */
using PrireNor.Analysis.ClientFacade.Reports;
using Prirenor.DataStore.DataMartServices;
using Prirenor.Injection.Attributes;
using Prirenor.DA;

namespace PrireNor.Web.Services.Rest.DataMartHandler
{
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.LifetimeScoped)]
    internal class DataMartHandlerFacade : IDataMartHandlerFacade
    {
        /// <summary>The _data mart handler facade</summary>
        private readonly IDataMartSolverManager _dataMartHandlerFacade;
        /// <summary>
        /// Serves only ProcessDefinition and GetProcessGraphicInfo. Every filter-based method goes
        /// through the solver manager field above instead.
        /// </summary>
        private readonly IProcessDefinitionManager _definitionManager;

        /// <summary>
        /// Both dependencies are stored as given, without null checks. A null argument only shows
        /// up as a NullReferenceException when a method that uses it runs.
        /// </summary>
        public DataMartHandlerFacade(IDataMartSolverManager dataMartHandlerFacade, IProcessDefinitionManager definitionManager)
        {
            _dataMartHandlerFacade = dataMartHandlerFacade;
            _definitionManager = definitionManager;
        }

        /// <summary>
        /// Solve the constant user distribution.
        /// </summary>
        public string ConstantUserDistribution(string filters)
        {
            // The raw filter string is not checked here. Any handling of null, empty or malformed
            // filters is left to the ParameterFilters constructor.
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            // The literal key names the parameter data to solve. Every method in this class passes
            // the default configuration, so callers cannot pick another configuration through this
            // facade.
            return _dataMartHandlerFacade.GetParameterData("user.distribution.constant", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// The id goes straight to the definition manager without validation, so zero or negative
        /// ids reach it unchanged.
        /// </summary>
        public string ProcessDefinition(int processId)
        {
            return _definitionManager.GetProcessDefinition(processId);
        }

        /// <summary>
        /// Same pass-through as ProcessDefinition, but it requests the graphic-info definition for
        /// the process.
        /// </summary>
        public string GetProcessGraphicInfo(int processId)
        {
            return _definitionManager.GetProcessGraphicInfoDefinition(processId);
        }

        /// <summary>
        /// Solve user distribution for an arrival profile.
        /// </summary>
        public string ArrivalProfileDistribution(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            // Follows the same steps as ConstantUserDistribution; only the key differs.
            return _dataMartHandlerFacade.GetParameterData("user.distribution.arrival.profile", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Solve user distribution for a sample arrival.
        /// </summary>
        public string SampleArrivalProfileDistribution(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            // Again only the key differs from the other user-distribution methods.
            return _dataMartHandlerFacade.GetParameterData("user.distribution.sample.arrival", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Solve the activity processing time constant case
        /// </summary>
        public string ActivityProcessTimeConstantCase(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            // The ".case" key here and the ".task" key in the next method form a pair. The suffix
            // is the only difference between the methods of each pair.
            return _dataMartHandlerFacade.GetParameterData("aptime.constant.case", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Solve the activity processing time constant task
        /// </summary>
        public string ActivityProcessTimeConstantTask(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            return _dataMartHandlerFacade.GetParameterData("aptime.constant.task", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Solve the activity processing time arrival profile case
        /// </summary>
        public string ActivityProcessTimeArrivalProfileCase(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            // Arrival-profile counterpart of the constant case. The task variant below changes
            // only the suffix.
            return _dataMartHandlerFacade.GetParameterData("aptime.arrivalprofile.case", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Solve the activity processing time arrival profile task
        /// </summary>
        public string ActivityProcessTimeArrivalProfileTask(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            return _dataMartHandlerFacade.GetParameterData("aptime.arrivalprofile.task", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Solve the activity processing time sample arrival rate case
        /// </summary>
        public string ActivityProcesstimeSampleArrivalCase(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            // Sample-arrival counterpart. The task variant below uses "aptime.samplearrival.task".
            return _dataMartHandlerFacade.GetParameterData("aptime.samplearrival.case", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Solve the activity processing time sample arrival rate task
        /// </summary>
        public string ActivityProcesstimeSampleArrivalTask(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            return _dataMartHandlerFacade.GetParameterData("aptime.samplearrival.task", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Solve the sequence flow probability task
        /// </summary>
        public string SequenceFlowProbabilityTask(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            // Uses the same delegation, this time for sequence-flow probabilities.
            return _dataMartHandlerFacade.GetParameterData("sequence.flow.probability.task", serializedFilter, CConfiguration.DefaultConfiguration);
        }

        /// <summary>
        /// Solve user cost history
        /// </summary>
        public string UserCostHistory(string filters)
        {
            IParameterFilters serializedFilter = new ParameterFilters(filters);
            // Uses the same wrapping and default configuration, this time for the user cost
            // history key.
            return _dataMartHandlerFacade.GetParameterData("user.cost.history", serializedFilter, CConfiguration.DefaultConfiguration);
        }
    }
}
