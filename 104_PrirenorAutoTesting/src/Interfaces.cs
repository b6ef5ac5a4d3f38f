// Interfaces of the auto-testing code. Each holds the members its implementation in this
// assembly exposes and its callers use; the factories are the injection
// container's key-type map providers (see the DefaultMapProviderKeyTypeMappingDefinition attributes).
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using Newtonsoft.Json.Linq;
using Prirenor.Injection.MapFactory;

namespace Prirenor.AutoTesting
{
    using Scenario.Model;
    using Scenario.Model.ExecutionOptions;
    using Scenario.Model.TestEventArgs;

    /// <summary>
    /// Each method takes an OptionsModel argument, whereas ITestPerformer keeps the options in a
    /// settable property and its methods take none. The events and operations of the two interfaces
    /// otherwise match one for one.
    /// </summary>
    public interface IAutoTestingFacade
    {
        event EventHandler<TestEventArgs> TestStarted;
        event EventHandler<TestEventArgs> TestCompleted;
        event EventHandler<ScenarioEventArgs> ScenarioStarted;
        event EventHandler<ScenarioEventArgs> ScenarioFailed;
        event EventHandler<ScenarioEventArgs> ScenarioCompleted;
        event EventHandler<RequestEventArgs> RequestCompleted;
        event EventHandler<RequestEventArgs> RequestFailed;
        void BuildAllScenarios(OptionsModel options);
        /// <summary>
        /// Unlike BuildAllScenarios, which returns nothing, it takes one header with its data and
        /// returns the result as a string.
        /// </summary>
        string BuildScenario(ScenarioHeaderModel header, string data, OptionsModel options);
        void RunAllScenarios(string testFilesPath, OptionsModel options);
        void RunScenario(string[] scenarios, OptionsModel options);
    }

    public interface ITestPerformer
    {
        event EventHandler<TestEventArgs> TestStarted;
        event EventHandler<TestEventArgs> TestCompleted;
        event EventHandler<ScenarioEventArgs> ScenarioStarted;
        event EventHandler<ScenarioEventArgs> ScenarioFailed;
        event EventHandler<ScenarioEventArgs> ScenarioCompleted;
        event EventHandler<RequestEventArgs> RequestCompleted;
        event EventHandler<RequestEventArgs> RequestFailed;
        /// <summary>
        /// Because the property is settable, the options can be changed between calls, and this is
        /// how the argument-free methods below receive them.
        /// </summary>
        OptionsModel Options { get; set; }
        void BuildAllScenarios();
        string BuildScenario(ScenarioHeaderModel header, string data);
        void RunAllScenarios(string testFilesPath);
        void RunScenario(string[] scenarios);
    }
}

namespace Prirenor.AutoTesting.Contracts.Model
{
    /// <summary>
    /// It declares no members, so implementing it only marks a type; ILog below takes
    /// LoggeableBase, not this interface.
    /// </summary>
    public interface ILoggeable
    {
    }

    public interface ITargetable
    {
        string Target { get; }
    }
}

namespace Prirenor.AutoTesting.Scenario
{
    public interface IPathProvider
    {
        PathProvider.KeyNotFoundBehavior WhenKeyNotFound { get; set; }
        string DefaultFolder { get; set; }
        /// <summary>
        /// ContainsKey lets a caller test a key before reading the indexer, which has only a
        /// getter; paths are added only through RegisterPath.
        /// </summary>
        void RegisterPath(string key, string path);
        bool ContainsKey(string key);
        string this[string key] { get; }
    }
}

namespace Prirenor.AutoTesting.Contracts.Logger
{
    using Model;

    public interface ILog
    {
        void Info(string logName, LoggeableBase info);
        void Message(string logName, LoggeableBase info);
        void Error(string logName, LoggeableBase info, Exception exception);
    }
}

namespace Prirenor.AutoTesting.Scenario.Logger
{
    using Contracts.Logger;

    /// <summary>
    /// MapObjectProvider must be an interface, since an interface can inherit only interfaces. This
    /// one adds no members, so it exists as a distinct type keyed by LoggerType with ILog as
    /// values.
    /// </summary>
    public interface ILogFactory : MapObjectProvider<LoggerType, ILog>
    {
    }

    public interface IFileWriter
    {
        void WriteFile(string target, string fileName, string message);
        bool ExistsFile(string target, string fileName);
    }
}

namespace Prirenor.AutoTesting.Scenario.Model
{
    using Request;
    using Operations;

    internal interface IMetadataProcessor
    {
        ActionModel GetAction(string action);
    }

    internal interface IOperationFactory : MapObjectProvider<OperationType, IOperation>
    {
    }

    /// <summary>
    /// A group of checks of one kind (<see cref="Operations.Assert.AssertType"/>) on a scenario request
    /// </summary>
    internal class AssertionModel
    {
        /// <summary>
        /// Newtonsoft reads the "type" key into the enum and accepts either the member's name or
        /// its number.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type")]
        public Operations.Assert.AssertType Type { get; set; }

        [Newtonsoft.Json.JsonProperty("elements")]
        public IList<JObject> Elements { get; set; }
    }
}

namespace Prirenor.AutoTesting.Scenario.Model.ExecutionOptions
{
    using Runner;

    /// <summary>
    /// What every way of iterating the scenarios (sequential, time based) sets
    /// </summary>
    public interface IterationModel
    {
        /// <summary>
        /// Threads and RequestTimeout are plain ints, and the interface sets no range for them.
        /// </summary>
        bool ContinueOnError { get; set; }
        int Threads { get; set; }
        int RequestTimeout { get; set; }
    }

    internal interface IScenarioBuilder
    {
        /// <summary>
        /// Returns a ScenarioModel object, whereas the facade's BuildScenario takes the same
        /// header, data and options and returns a string.
        /// </summary>
        ScenarioModel Build(OptionsModel options, ScenarioHeaderModel header, string data);
    }

    /// <summary>
    /// Adds no members; it is the map provider keyed by ScenarioRunnerType that yields
    /// IScenarioRunner.
    /// </summary>
    internal interface IScenarioRunnerFactory : MapObjectProvider<ScenarioRunnerType, IScenarioRunner>
    {
    }
}

namespace Prirenor.AutoTesting.Scenario.Model.Request
{
    using Runner.VarContainer;
    using Operations;

    internal interface IOperationManager
    {
        /// <summary>
        /// Takes the same request, response and variable container as IOperation.Execute, plus an
        /// OperationModel.
        /// </summary>
        void Execute(RequestModel request, ResponseModel response, OperationModel operationModel, IVarContainer varContainer);
    }

    internal interface IAssertionProcessor
    {
        ResponseType GetExpectedType(JToken responseToken);
        IList<AssertionModel> Create(ResponseDataModel data);
    }

    internal interface IMapping
    {
        /// <summary>
        /// Returns nothing, so its result can only show in state it changes, such as the passed
        /// scenario section.
        /// </summary>
        void AddMappingParams(ScenarioSectionModel scenario, ResponseModel response);
    }

    internal interface IVarContainerTranslator
    {
        string TranslateFromContainer(string parameter, RequestModel request, IVarContainer varContainer);
        /// <summary>
        /// Callers may omit prefixes entirely, and then prefixes is an empty array, not null.
        /// </summary>
        string ReplaceRowId(string parameter, IVarContainer container, params string[] prefixes);
    }
}

namespace Prirenor.AutoTesting.Scenario.Model.TestEventArgs
{
    using Request;
    using Runner.VarContainer;

    internal interface IActionManager
    {
        event EventHandler<RequestEventArgs> RequestCompleted;
        event EventHandler<RequestEventArgs> RequestFailed;
        ExecutionOptions.OptionsModel Options { get; set; }
        /// <summary>
        /// Options is set on the manager rather than passed with each call, as in ITestPerformer.
        /// </summary>
        ResponseModel Execute(RequestModel request, IVarContainer varContainer);
    }
}

namespace Prirenor.AutoTesting.Scenario.Operations
{
    using Model.Request;
    using Runner.VarContainer;

    internal interface IOperation
    {
        /// <summary>
        /// Returns nothing, so an operation can act only through the request, response or variable
        /// container it is given.
        /// </summary>
        void Execute(RequestModel request, ResponseModel response, IVarContainer varContainer);
    }
}

namespace Prirenor.AutoTesting.Scenario.Definitions
{
    using Model;
    using Model.Request;

    internal interface IDataExtraction
    {
        /// <summary>
        /// The returned dictionary is keyed by string with one RenderDataModel per key, so a key
        /// can appear only once.
        /// </summary>
        Dictionary<string, RenderDataModel> ExtractData(RequestModel request, ResponseModel response);
    }

    internal interface IDataExtractionFactory : MapObjectProvider<DataExtractionType, IDataExtraction>
    {
    }

    internal interface IControlDefinitionService
    {
        RenderDefinitionModel GetRenderControlDefinition(string renderType, string action);
    }
}

namespace Prirenor.AutoTesting.Scenario.Builder.RequestBuilders
{
    using Model;
    using Model.Request;

    internal interface IBuilder
    {
        /// <summary>
        /// requestCounter is passed by ref, so the implementation can advance it and the caller
        /// sees the new count when it builds the next request.
        /// </summary>
        List<ScenarioSectionModel> BuildRequest(string taskName, ResponseDataModel response, ref int requestCounter);
    }

    internal interface IRequestBuilderFactory : MapObjectProvider<BuilderType, IBuilder>
    {
    }
}

namespace Prirenor.AutoTesting.Scenario.Runner
{
    using Model.ExecutionOptions;
    using Model.TestEventArgs;

    internal interface IRequestWrapper
    {
        /// <summary>
        /// Passing the same CookieContainer to successive calls lets them share cookies; timeOut is
        /// a plain int with no unit fixed here.
        /// </summary>
        string Execute(string requestUri, string method, string requestBody, string contentType, int timeOut, NameValueCollection headers, CookieContainer cookieContainer);
    }

    internal interface IScenarioRunner
    {
        event EventHandler<ScenarioEventArgs> ScenarioStarted;
        event EventHandler<ScenarioEventArgs> ScenarioFailed;
        event EventHandler<ScenarioEventArgs> ScenarioCompleted;
        event EventHandler<RequestEventArgs> RequestCompleted;
        event EventHandler<RequestEventArgs> RequestFailed;
        /// <summary>
        /// Returns one bool for the whole scenario, which arrives as a JSON string rather than as a
        /// built ScenarioModel.
        /// </summary>
        bool ExecuteScenario(OptionsModel options, string scenarioJson, ExecutionType executionType);
    }
}

namespace Prirenor.AutoTesting.Scenario.Runner.Caller
{
    internal interface ICaller
    {
        /// <summary>
        /// Parameters come as a string dictionary, so each name appears once; host and handler are
        /// given separately.
        /// </summary>
        string Invoke(RequestVerb method, string host, string handler, Dictionary<string, string> parameters, CookieContainer container, int timeOut);
    }

    internal interface ICallerFactory : MapObjectProvider<RequestType, ICaller>
    {
    }
}

namespace Prirenor.AutoTesting.Scenario.Runner.VarContainer
{
    using Definitions;

    internal interface IVarContainer
    {
        void Add<T>(string key, T obj, VarType life);
        /// <summary>
        /// TryGet reports through its bool whether the key was found. The two Get overloads have no
        /// such flag, and the second adds a dispose switch.
        /// </summary>
        bool TryGet<T>(string key, out T t);
        T Get<T>(string key);
        T Get<T>(string key, bool dispose);
    }

    internal interface IVarContainerFactory : MapObjectProvider<VarContainerType, IVarContainer>
    {
    }

    internal interface IDataExtractionFactoryWrapper
    {
        /// <summary>
        /// Unlike IDataExtractionFactory, which is keyed by type alone, it also takes a variable
        /// container.
        /// </summary>
        IDataExtraction GetInstance(DataExtractionType type, IVarContainer varContainer);
    }
}

namespace Prirenor.AutoTesting.Scenario.WebDriver
{
    public interface IWebDriverFacade
    {
        /// <summary>
        /// Only CreateWebDriver is given a driver type; the other methods take no driver, so they
        /// act on one the implementation keeps between calls.
        /// </summary>
        void WaitForTitle(string title);
        void CreateWebDriver(DriverType driverType);
        void RenderForm(string formData);
        string CheckProperty(string xpath, string property);
        void DisposeWebDriver();
    }
}
