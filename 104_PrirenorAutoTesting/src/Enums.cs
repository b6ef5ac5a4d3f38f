// Enumerations of the auto-testing code.
namespace Prirenor.AutoTesting
{
    public enum ScenarioType { Process, Unsaved }

    public enum ExecutionType { Normal, DailyBuild }
}

namespace Prirenor.AutoTesting.Contracts.Model
{
    public enum LogLevel { Info, Message, Error }
}

namespace Prirenor.AutoTesting.Scenario.Model.Log
{
    public enum ExecutionHandlerType { Sequential, TimeBased }
}

namespace Prirenor.AutoTesting.Scenario.Definitions
{
    public enum DataExtractionType { Empty, LOAD, LOADNOMERGE, REFRESH, REFRESHNOMERGE, PROCESSPROPERTYVALUE }
}

namespace Prirenor.AutoTesting.Scenario.Model
{
    public enum OperationType { Mapping, MapCollection, EncryptLoginInfo, BuildDataAssert, ExecuteDataAssert, ExecuteUiAssert, ExecuteWorkflowAssert }
}

namespace Prirenor.AutoTesting.Scenario.Model.Request
{
    public enum ResponseType { Success, Error, Other }
}

namespace Prirenor.AutoTesting.Scenario.Builder.RequestBuilders
{
    public enum BuilderType { SimpleRequest, MultiActionRequest, SoapRequest }
}

namespace Prirenor.AutoTesting.Scenario.Runner.VarContainer
{
    public enum VarType { Execution, Step }

    public enum VarContainerType { Default }
}

namespace Prirenor.AutoTesting.Scenario.Runner.Caller
{
    public enum RequestType { Form, REST, SOAP }

    public enum RequestVerb { Get, Post }

    // A single request, or one repeated until its stop condition holds (ActionManager.Execute).
    public enum ActionType { Single, Cycle }
}

namespace Prirenor.AutoTesting.Scenario.Model.ExecutionOptions
{
    public enum ScenarioRunnerType { Default }
}

namespace Prirenor.AutoTesting.Scenario.Logger
{
    public enum LoggerType { Simple, Csv }
}

namespace Prirenor.AutoTesting.Scenario.WebDriver
{
    public enum DriverType { Chrome, Firefox }
}

namespace Prirenor.AutoTesting.Scenario.Model.Params
{
    public enum TransformType { DefaultMapping, Mapping, CollectionRow }

    public enum SourceType { Fixed, Data, Request, Container }

    public enum ParamSource { Url, RESPONSE }

    public enum MappingType { Simple, ValueArray, PropertyArray, ObjectArray }
}
