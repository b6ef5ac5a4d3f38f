/*
 * Answers tracer queries over process metadata: it lists process classes and their tasks, gathers
 * the script rules attached to task events, and turns a rule into a view object whose interruption
 * points and warnings come from RulesDebuggerManager.InjectCode. GetAllInformation is the
 * case-centred path. A parameterized SQL query maps a case's radNumber to a process class,
 * workflow version and case id. The versioned process catalogs that match are then walked down to
 * their Task elements, and each script rule on OnLoad, OnRender or OnValidate becomes one row. All
 * calls share the injected metadata and cache managers, while rule lookups by id go through the
 * global lazy locator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using Prirenor.Metadata;
using Prirenor.Metadata.Cache;
using Prirenor.Metadata.Interfaces;
using Prirenor.Metadata.Process.Catalog;
using Prirenor.Metadata.ProcessEngine.ActionEvents;
using Prirenor.Metadata.ProcessEngine.Applications;
using PrireNor.Defs;
using PrireNor.Rules.DynamicTracer.InterruptionRules;
using PrireNor.Rules.DynamicTracer.Services.Model;
using PrireNor.Rules.DynamicTracer;
using Newtonsoft.Json.Linq;
using Application = Prirenor.Metadata.ProcessEngine.Applications.Application;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.Rules.DynamicTracer.Services;

[DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
public class DynamicTracerRuleServices : IDynamicTracerRuleServices
{
    private readonly IMetadataManager _metadataManager;
    private readonly ICacheManager _cacheManager;
    private IBLApplication _applicationFacade;
    /// <summary>
    /// This is the shared cap checked before each add. At int.MaxValue it never stops an add in
    /// practice. It is checked before sorting, so a lower cap would keep the first items found
    /// rather than the first by name.
    /// </summary>
    private int maxElements = int.MaxValue;

    public DynamicTracerRuleServices(IBLApplication applicationFacade, IMetadataManager metadataManager, ICacheManager cacheManager)
    {
        _metadataManager = metadataManager;
        _applicationFacade = applicationFacade;
        _cacheManager = cacheManager;
    }

    public List<DynamicTracerRuleProcessVO> GetProcess()
    {
        // A null filter lets every process class through EvaluateFilter.
        return GetProcess(null);
    }

    /// <summary>
    /// Walks every application and then each process class catalog under it, giving one entry per
    /// process class. DisplayName and ProcessName both take CatalogName, every entry starts
    /// Disabled, and sorting by DisplayName happens once at the end.
    /// </summary>
    public List<DynamicTracerRuleProcessVO> GetProcess(string filter)
    {
        var result = new List<DynamicTracerRuleProcessVO>();
        var apps = _metadataManager.GetAll<Application>(LoadType.FullLoad);
        foreach (var app in apps)
        {
            var processClasses = _metadataManager.GetByParentId<ProcessClassCatalog>(app.Id, LoadType.FullLoad);
            foreach (var process in processClasses)
            {
                if (EvaluateFilter(filter, process.CatalogName) && result.Count < maxElements)
                {
                    var p = new DynamicTracerRuleProcessVO()
                    {
                        DisplayName = process.CatalogName,
                        GuidProcess = process.Id,
                        ProcessName = process.CatalogName,
                        Disabled = true
                    };
                    result.Add(p);
                }
            }
        }
        return result.OrderBy(item => item.DisplayName).ToList();
    }

    /// <summary>
    /// A null filter passes everything. Otherwise the match is a case-sensitive substring test, so
    /// the filter "Pay" matches "PaymentFlow" but not "payment", and an empty filter matches every
    /// name.
    /// </summary>
    private static bool EvaluateFilter(string filter, string item)
    {
        if (filter == null || (filter != null && item.Contains(filter)))
        {
            return true;
        }
        return false;
    }

    public List<DynamicTracerRuleTaskVO> GetTaskByProcess(Guid idProcess)
    {
        // A null filter means no name filtering is applied.
        return GetTaskByProcess(idProcess, null);
    }

    /// <summary>
    /// Collects the Task elements under every process catalog of the given process class and skips
    /// every other flow element type. The result is sorted by TaskName.
    /// </summary>
    public List<DynamicTracerRuleTaskVO> GetTaskByProcess(Guid idProcess, string filter)
    {
        var result = new List<DynamicTracerRuleTaskVO>();
        var processCatalog = _metadataManager.GetByParentId<ProcessCatalog>(idProcess, LoadType.FullLoad);
        foreach (var process in processCatalog)
        {
            var subprocess = _metadataManager.GetByParentId<FlowElementCatalog>(process.Id, LoadType.FullLoad);
            foreach (var task in subprocess)
            {
                if (task.ElementType == Prirenor.Metadata.Process.ElementType.Task 
                    && EvaluateFilter(filter, process.CatalogName) && result.Count < maxElements)
                {

                    var p = new DynamicTracerRuleTaskVO()
                    {
                       GuidTask = task.Id,
                       TaskName = task.DisplayName
                    };
                    result.Add(p);
                }
            }
        }
        return result.OrderBy(item => item.TaskName).ToList();
    }

    /// <summary>
    /// Builds every row for the cases sharing one radNumber. Rows is set before the loop, so a
    /// radNumber with no cases gives an empty list, never null.
    /// </summary>
    public DynamicTracerAllInformationVO GetAllInformation(string radNumber)
    {
        var allInformation = new DynamicTracerAllInformationVO();

        List < ProcessGuidVersion > versions = GetGuidProcesByRadNumber(radNumber);
        
        allInformation.Rows = new List<DynamicTracerRows>();
        foreach (var processVersion in versions)
        {
            GetDataFromProcess(allInformation, processVersion);
        }
        // Event holds the enum name as a string, so within one task the rows run OnLoad, OnRender,
        // OnValidate alphabetically, then by rule name.
        allInformation.Rows = allInformation.Rows
                                             .OrderBy(item => item.DisplayNameProcess)
                                             .ThenBy(m => m.DisplayNameTask)
                                             .ThenBy(m => m.Event)
                                             .ThenBy(m => m.DisplayNameRule).ToList();
        return allInformation;
    }

    /// <summary>
    /// Loads the process class for display data, keeps only the process catalogs whose JSON version
    /// matches the case's workflow version, and appends the rules of each Task element to the
    /// shared row list.
    /// </summary>
    private void GetDataFromProcess(DynamicTracerAllInformationVO allInformation, ProcessGuidVersion processVersion)
    {
        var process = _metadataManager.GetById<ProcessClassCatalog>(processVersion.Guid, LoadType.FullLoad);
        // The version check is plain string equality between wfVersion and numberVersion, so "3"
        // and "3.0" would not match.
        var processCatalogs = _metadataManager.GetByParentId<ProcessCatalog>(processVersion.Guid, LoadType.FullLoad).Where(x => GetProcessVersion(x) == processVersion.Version);
        foreach (var process2 in processCatalogs)
        {
            var subprocess = _metadataManager.GetByParentId<FlowElementCatalog>(process2.Id, LoadType.FullLoad);
            foreach (var task in subprocess)
            {
                // The cap is checked before each AddRange, so one task's rows are added whole even
                // if they carry the list past maxElements.
                if (task.ElementType == Prirenor.Metadata.Process.ElementType.Task && allInformation.Rows.Count < maxElements)
                {
                    allInformation.Rows.AddRange(GetInformationRule(process, task, processVersion.IdCase));
                }
            }
        }
    }

    /// <summary>
    /// Reads runtime.version.numberVersion from the catalog's JSON Content. Each token in the chain
    /// must exist, because SelectToken returns null for a missing one and the next call on it
    /// throws.
    /// </summary>
    private string GetProcessVersion(ProcessCatalog process)
    {
        return JObject.Parse(process.Content).SelectToken("runtime").SelectToken("version").SelectToken("numberVersion").Value<string>();
    }

    /// <summary>
    /// Returns one entry per case row matching radNumber: the process class GUID, the workflow
    /// version as text and the case id. The list is empty when nothing matches.
    /// </summary>
    private List<ProcessGuidVersion> GetGuidProcesByRadNumber(string radNumber)
    {
        List<ProcessGuidVersion> versions = new List<ProcessGuidVersion>();
        try
        {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                StringBuilder sqlStringBuilder = new StringBuilder("SELECT WFCLASS.guidWFClass,WORKFLOW.wfVersion, WFCASE.idCase");
                sqlStringBuilder.Append(" FROM WFCASE JOIN WORKFLOW ON WFCASE.idWorkflow = WORKFLOW.idWorkflow JOIN WFCLASS ON WFCLASS.idWfClass = WORKFLOW.idWFClass ");
                sqlStringBuilder.Append(" WHERE radNumber = @radNumber");
                // radNumber is bound as a parameter, not spliced into the SQL text.
                dataProvider.AddParameter("@radNumber", EDataType.VarChar, 0, radNumber);
                var resutQuery = dataProvider.RunQuery(sqlStringBuilder.ToString(), "INFOCASE");
                foreach (DataRow row in resutQuery.Tables["INFOCASE"].Rows)
                {
                    // A guidWFClass value that is not GUID text, or an idCase that is not numeric,
                    // throws here and ends the whole query.
                    versions.Add(new ProcessGuidVersion(new Guid(row["guidWFClass"].ToString()), row["wfVersion"].ToString(), Convert.ToInt32(row["idCase"])));
                }
            }
        }
        catch (ProviderException ex)
        {

            // ProviderException is passed on to the caller, so a database failure reaches
            // GetAllInformation's caller rather than giving an empty result.
            throw ex;
        }

        return versions;
    }

    /// <summary>
    /// Queries the three events in this fixed order. GetAllInformation re-sorts the rows later, so
    /// this order does not carry into its output.
    /// </summary>
    private List<DynamicTracerRows> GetInformationRule(ProcessClassCatalog process,  FlowElementCatalog task,int idCase) 
    {
        var allInformation = new List<DynamicTracerRows>();
        AddRulesByEvent(process, task, allInformation, EventType.OnLoad, idCase);
        AddRulesByEvent(process, task, allInformation, EventType.OnRender, idCase);
        AddRulesByEvent(process, task, allInformation, EventType.OnValidate, idCase);
        return allInformation;
    }

    /// <summary>
    /// Adds one row per script rule on this task's event, stamped with the process, task, event
    /// name and case id. If no rules are found, nothing is added.
    /// </summary>
    private void AddRulesByEvent(ProcessClassCatalog process, FlowElementCatalog task, List<DynamicTracerRows> allInformation, EventType eventType, int idCase)
    {
        var rules = GetRulesByTask(task.Id.Value, eventType);
        if (rules.Count > 0)
        {
            foreach (var rule in rules)
            {
                allInformation.Add(new DynamicTracerRows() { GuidProcess = process.Id.Value,
                    DisplayNameProcess = process.DisplayName,
                    GuidTask = task.Id.Value,
                    DisplayNameTask = task.DisplayName,
                    Event = eventType.ToString(),
                    DisplayNameRule = rule.DisplayName,
                    GuidRule = rule.Id.Value,
                    IdCase = idCase
                });
            }
        }
    }

    /// <summary>
    /// Resolves only actions of type Rule and drops references that no longer load. The final list
    /// keeps only Script-category rules, sorted by DisplayName.
    /// </summary>
    private List<Prirenor.Metadata.Rule> GetRulesByTask(Guid guidTask, EventType eventType)
    {
        var rules = new List<Prirenor.Metadata.Rule>();
        TaskEvent taskEvent = _metadataManager.FindTaskEventByTask(_cacheManager, guidTask, eventType, false);
        // When no task event is found, taskEvent?.Actions.Count is null and the comparison is
        // false, so the method returns an empty list.
        if (taskEvent?.Actions.Count > 0)
        {
            var actions = taskEvent.Actions.Where(x => x.Type == ActionType.Rule);
            foreach (var action in actions)
            {
                var rule = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Rule>(action.Reference, LoadType.FullLoad);
                if (rule != null && rules.Count < maxElements)
                {
                    rules.Add(rule);
                }
            }
        }
        return rules.Where(rule => rule.RuleCategory == Prirenor.Metadata.RuleCategory.Script).OrderBy(item => item.DisplayName).ToList();
    }

    public List<DynamicTracerRuleRuleVO> GetRulesByTaskAndEvent(Guid guidTask, EventType eventType)
    {
        // A null filter keeps every rule name.
        return GetRulesByTaskAndEvent(guidTask, eventType, null);
    }


    public List<DynamicTracerRuleRuleVO> GetRulesByTaskAndEvent(Guid guidTask, EventType eventType, String filter)
    {
        var rules = GetRulesByTaskAndEventAll( guidTask,  eventType,  filter);
        return FromRulesToDynamicRuleRuleVO(rules);
    }

    /// <summary>
    /// Unlike GetRulesByTask, this walks every action regardless of type and filters by rule
    /// CatalogName. It also keeps only Script rules, sorted by DisplayName.
    /// </summary>
    private IEnumerable<Prirenor.Metadata.Rule> GetRulesByTaskAndEventAll(Guid guidTask, EventType eventType, String filter)
    {
        var rules = new List<Prirenor.Metadata.Rule>();
        TaskEvent taskEvent = _metadataManager.FindTaskEventByTask(_cacheManager, guidTask, eventType, true);
        if (taskEvent?.Actions.Count > 0)
        {
            foreach (var action in taskEvent.Actions)
            {
                var rule = ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Rule>(action.Reference, LoadType.FullLoad);
                if (rule != null && EvaluateFilter(filter, rule.CatalogName) && rules.Count < maxElements)
                {
                    rules.Add(rule);
                }
            }
        }
        return rules.Where(rule => rule.RuleCategory == Prirenor.Metadata.RuleCategory.Script).OrderBy(item => item.DisplayName).ToList();
    }

    /// <summary>
    /// Returns an empty view object instead of null when no rule has that GUID.
    /// </summary>
    public DynamicTracerRuleRuleVO GetRulesByGuid(Guid guidRules)
    {
        Prirenor.Metadata.Rule rule = GetRulesByGuidAll(guidRules);
        if (rule != null)
        {
            return GetDynamicRuleRuleVO(rule);
        }
        return new DynamicTracerRuleRuleVO();
    }

    /// <summary>
    /// Returns the raw metadata rule, or whatever GetById gives for an unknown GUID, with no
    /// conversion to a view object.
    /// </summary>
    public Prirenor.Metadata.Rule GetRulesByGuidAll(Guid guidRule)
    {
        return ServiceLocator.GlobalLazyComponentForLegacyCode<IMetadataManager>.Service.GetById<Prirenor.Metadata.Rule>(guidRule, LoadType.FullLoad);
    }


    /// <summary>
    /// Converts each rule through GetDynamicRuleRuleVO and keeps the input order.
    /// </summary>
    private List<DynamicTracerRuleRuleVO> FromRulesToDynamicRuleRuleVO(IEnumerable<Prirenor.Metadata.Rule> rules)
    {
        var result = new List<DynamicTracerRuleRuleVO>();
        foreach (var rule in rules)
        {
            result.Add(GetDynamicRuleRuleVO(rule));
        }
        return result;
    }

    /// <summary>
    /// Runs the rule's Content through code injection once. The view keeps the original Content as
    /// Code and takes only the interruption points (Item1) and warnings (Item3) from the injection
    /// result.
    /// </summary>
    private DynamicTracerRuleRuleVO GetDynamicRuleRuleVO(Prirenor.Metadata.Rule rule)
    {
        var injectedRules = RulesDebuggerManager.InjectCode(rule.Content);
        var result = new DynamicTracerRuleRuleVO()
        {
            GuidTask = rule.SerializerInformation.Id,
            Description = rule.Description,
            DisplayName = rule.DisplayName,
            VariablesXpaths = GetVariablesXpath(rule.Xpaths),
            Code = rule.Content,
            InterruptionPoints = injectedRules.Item1,
            Warnings = injectedRules.Item3
        };
        return result;
    }

    /// <summary>
    /// A null list yields an empty string. Otherwise duplicates collapse and first-seen order is
    /// kept, so the XPaths [a, b, a] give "a,b".
    /// </summary>
    private string GetVariablesXpath(List<Prirenor.Metadata.MetadataManager.BaXpath> xpaths)
    {
        if (xpaths == null)
        {
            return "";
        }
        return string.Join(",", xpaths.GroupBy(x => x.Xpath).Select(x => x.Key.ToString()));
    }
}

/// <summary>
/// One row of the radNumber query, carried from GetGuidProcesByRadNumber into GetDataFromProcess.
/// </summary>
class ProcessGuidVersion
{
    public ProcessGuidVersion(Guid guid, string version, int idCase)
    {
        Guid = guid;
        Version = version;
        IdCase = idCase;
    }
    public Guid Guid { get; set; }
    public String Version { get; set; }
    public int IdCase { get; set; }
}

/// <summary>
/// Exposes IDynamicTracerRuleServices through the global lazy locator.
/// </summary>
public class DynamicTracerRuleServicesLocator : ServiceLocator.GlobalLazyComponentForLegacyCode<IDynamicTracerRuleServices>
{
}
