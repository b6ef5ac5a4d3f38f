/*
 * Resolves business rules and wraps them as IRule objects. Lookups by id or guid handle the
 * built-in False and True rules first. Guid lookups build system assignation rules from a
 * separately loaded rules assembly, and convert every other rule from metadata through
 * ConvertRuleCatalogToIRule. Lookups by name consult the global cache first, with a key narrowed
 * by workflow id when one is given. On a miss they fall back from workflow-scoped to workflow-less
 * metadata and then add the result to the cache. The name-only overload takes its workflow from
 * the current task in the operation cache. Workflow guid-to-id results are kept in a static cache
 * helper, while id-to-guid queries the database on every call.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

using PrireNor.Cache;
using PrireNor.Defs;

using Prirenor.Trace;
using Prirenor.MD.BusinessLogic;

using Prirenor.BusinessEntities;
using PrireNor.Defs.BusinessRules;

using Prirenor.Diagnostics;

using Prirenor.Metadata.BusinessRules;
using Prirenor.Metadata.BusinessRules.Rules;
using Prirenor.Metadata.BusinessRules.Policies;

using PrirenorInjection = Prirenor.Injection;

namespace PrireNor.Rules
{
    /// <summary>
    /// Every member is static; the only shared state is the workflow guid-to-id cache helper.
    /// </summary>
    public class CRuleManager
    {     
        #region FCONSTANTS

        /// <summary>
        /// Maximum rule id that letter precede internal PrireNor Rules (True, False)
        /// </summary>
        public const int MAX_INTERNAL_RULE_NUM =  10000;
        
        /// <summary>
        /// False rule id
        /// </summary>
        public const int FALSE_RULE_ID = 0;

        /// <summary>
        /// True rule id
        /// </summary>
        public const int TRUE_RULE_ID = 1000;

        #endregion

         /// <summary>
         /// Numeric lookup: ids 0 and 1000 yield freshly built False/True CRule objects, and every
         /// other id is read from the global cache only.
         /// </summary>
         [Obsolete]
        public static IRule getRule(int iRuleId)
        {
            IRule rule;
            switch (iRuleId)
            {
                case CRuleManager.FALSE_RULE_ID:
                    rule = new CRule(iRuleId, "False", "False", "False", "", "false", 0, 0);
                    break;
                case CRuleManager.TRUE_RULE_ID:
                    rule = new CRule(iRuleId, "True", "True", "True", "", "true", 0, 0);
                    break;
                default:
                    // The cache item key is the decimal id under "RUL"; no metadata or database
                    // fallback is attempted here, so a null from the cache is returned as is.
                    rule = (IRule)CCacheManager.GlobalCache.GetData("RUL", iRuleId.ToString());
                    break;
            }
            return rule;
        }

        /// <summary>
        /// Get Rule from DB by guid
        /// </summary>
        /// <param name="guidRule">The Guid of the rule</param>
        /// <returns></returns>
        public static IRule getRule(Guid guidRule)
        {
            // Stays null for Guid.Empty, so an empty guid returns null without any metadata
            // access.
            IRule rule = null;
            if(!guidRule.Equals(Guid.Empty))
            {
                // The built-in guids are fetched from SystemRuleManager on each call and tested in
                // the order False, True, then assignation; the built CRule keeps the numeric id 0
                // or 1000 alongside the requested guid.
                if(SystemRuleManager.Get("False").RuleGuid.Equals(guidRule))
                {
                    rule = new CRule(CRuleManager.FALSE_RULE_ID, "False", "False", "False", "", "false", 0, 0, guidRule);
                }
                else if(SystemRuleManager.Get("True").RuleGuid.Equals(guidRule))
                {
                    rule = new CRule(CRuleManager.TRUE_RULE_ID, "True", "True", "True", " ", "true", 0, 0, guidRule);
                }
                else if (SystemRuleManager.IsSystemRuleAssignation(guidRule))
                {
                    // Assignation rules are instantiated by reflection from the internal rules
                    // assembly instead of being converted from catalog data.
                    rule = CreateAssignationRule(guidRule);
                }
                else
                {
                    // Any other guid is loaded from metadata through the service locator; a null
                    // catalog entry converts to null.
                    var rulecatalog = Prirenor.Metadata.BusinessRules.RuleExtensions.GetRuleById(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service, guidRule, Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Cache.ICacheManager>.Service);
                    rule = ConvertRuleCatalogToIRule(rulecatalog);
                }
            }
            return rule;
        }

        /// <summary>
        /// Builds the path to PrireNor.Rules.InternalRules.dll and instantiates its first type with
        /// (guid, catalog name, display name, description, content). Any failure in the try block,
        /// including a null catalog entry, leaves the result null.
        /// </summary>
        private static IRule CreateAssignationRule(Guid guidRule)
        {
            IRule rule = null;
            StringBuilder ruleAssemblyName = null;

            var rulecatalog = Prirenor.Metadata.BusinessRules.RuleExtensions.GetRuleById(Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service, guidRule, Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Cache.ICacheManager>.Service);

            var strBaseDirectory = string.Empty;
            // With a relative search path, a value that already contains BaseDirectory is used as
            // is; otherwise it is appended to BaseDirectory. Example: BaseDirectory "C:\app\" and
            // RelativeSearchPath "bin" give "C:\app\bin\PrireNor.Rules.InternalRules.dll".
            if (AppDomain.CurrentDomain.RelativeSearchPath != null)
            {
                if (AppDomain.CurrentDomain.RelativeSearchPath.Contains(AppDomain.CurrentDomain.BaseDirectory))
                {
                    strBaseDirectory = AppDomain.CurrentDomain.RelativeSearchPath;
                }
                else
                {
                    strBaseDirectory = AppDomain.CurrentDomain.BaseDirectory + AppDomain.CurrentDomain.RelativeSearchPath;
                }
            		
                ruleAssemblyName = new StringBuilder(
                    strBaseDirectory + Path.DirectorySeparatorChar + "PrireNor.Rules.InternalRules.dll");
            }
            else
            {
                strBaseDirectory = AppDomain.CurrentDomain.BaseDirectory;
                // No separator is inserted on this branch, so BaseDirectory is expected to end
                // with one.
                ruleAssemblyName = new StringBuilder(strBaseDirectory + @"PrireNor.Rules.InternalRules.dll");
            }

            try
            {
                // GetTypes()[0] takes whichever type the assembly lists first, and the five
                // arguments must match one of that type's constructors.
                rule = Activator.CreateInstance(Assembly.LoadFrom( ruleAssemblyName.ToString()).GetTypes()[0], 
                    guidRule, 
                    rulecatalog.CatalogName,
                    rulecatalog.DisplayName,
                    rulecatalog.Description,
                    rulecatalog.Content) as IRule;
            }
            catch{ }

            return rule;
        }


        /// <summary>
        /// Holds GetIdWorkflowByGuid results as Box&lt;int&gt; per workflow guid string; being
        /// static, it is shared by all callers.
        /// </summary>
        private static readonly GlobalCachedObjectHelper<Box<int>> _guidToIdWorkflowCacheManager = new GlobalCachedObjectHelper<Box<int>>();
		
		    /// <summary>
        /// Gets record form db
        /// </summary>
        /// <param name="sRuleName"></param>
        /// <param name="idWorkflow"></param>
        /// <returns></returns>
        public static IRule getRule(string sRuleName, int? idWorkflow)
        {
            // A null workflow id keeps the bare name as the cache key; otherwise "WF" plus the id
            // is appended. For example, name "Approve" with id 12 gives "ApproveWF12". An id of 0
            // still gets the suffix "WF0".
            var strWorkflowCacheSuffix = !idWorkflow.HasValue ? "" : "WF" + idWorkflow; 
            IRule rule = (IRule)CCacheManager.GlobalCache.GetData("RUL", sRuleName + strWorkflowCacheSuffix);
            if (rule == null)
            {            
                // Only positive ids are translated to a workflow guid; 0 or negative ids search
                // with a null guid, the same way the fallback below does.
                Guid? workflowGuid = (idWorkflow.HasValue && idWorkflow > 0) ? (Guid?)GetGuidWorkFlow(idWorkflow.Value) : null;
                var ruleCatalog = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetByName<Prirenor.Metadata.Rule>(sRuleName, workflowGuid, Prirenor.Metadata.LoadType.NoRelations);
                // When the workflow-scoped search finds nothing, the name is searched again
                // without a workflow guid.
                if(ruleCatalog == null && workflowGuid != null)
                {
                    ruleCatalog = Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<Prirenor.Metadata.Interfaces.IMetadataManager>.Service.GetByName<Prirenor.Metadata.Rule>(sRuleName, null, Prirenor.Metadata.LoadType.NoRelations);
                }
                // A null catalog converts to null, and Add is still called with that null.
                rule = ConvertRuleCatalogToIRule(ruleCatalog);

                // A non-empty EXPCACHE_RULES setting gives the entry an absolute expiry of
                // CRule.RuleCacheExpiration minutes from now with normal priority; otherwise the
                // cache's default Add is used.
                if (!string.IsNullOrEmpty(Prirenor.Settings.CSettingsFactory.Settings["EXPCACHE_RULES"]))
                    CCacheManager.GlobalCache.Add("RUL", sRuleName + strWorkflowCacheSuffix, rule, DateTime.Now.AddMinutes(CRule.RuleCacheExpiration), PrireNor.Cache.CacheItemPriority.Normal);
                else
                    CCacheManager.GlobalCache.Add("RUL", sRuleName + strWorkflowCacheSuffix, rule);   
            }
            return rule;
        }
      
        /// <summary> 
        /// Returns the requested rule
        /// </summary>
        /// <param name="sRuleName"></param>
        /// <returns></returns>
        public static IRule getRule(string sRuleName)
        {
            //Takes the idWorkflow from the workitem context
            Prirenor.DA.CDatabaseFactory.getDatabaseFactory().createDataProvider();
            int? idWorkflow = null;
            // The current task id sits in the operation cache under "CTI" and is unboxed with a
            // direct cast, so it must be an int.
            object result = CCacheManager.OperationCache.GetData("CTI", "CTI");
            if (result != null)
            {
                object processDefinition;
                int idTask = (int)result;
                try
                {
                    // The WFES assembly is reached by reflection: its static
                    // getProcessDefinitionFromTask maps the task to a process definition, whose Id
                    // property becomes the workflow id. Any failure leaves idWorkflow null.
                    processDefinition = Assembly.Load("PrireNor.WFES").GetType("PrireNor.WFES.CProcessDefinitionManager").GetMethod("getProcessDefinitionFromTask", BindingFlags.Public | BindingFlags.Static).Invoke(null, new object[] { idTask });
                    idWorkflow = (int?)processDefinition.GetType().GetProperty("Id").GetValue(processDefinition, null);
                }
                catch{ }
            }
            // Without a current task or a resolved workflow, the rule is looked up by name alone
            // with the unsuffixed cache key.
            return getRule(sRuleName, idWorkflow);
        }

        static IRule createRule(Guid? guidRule, string sName, string sDisplayName, string sDescription, 
                           string ruleFamily, string sRuleContent, ERuleType ruleType, int idContextEnt, int idWorkflow)
        {
            // Catalog-based rules get the numeric id -1 and carry their guid instead.
            return new CRule(-1, sName, sDisplayName, sDescription, ruleFamily, sRuleContent, idContextEnt, idWorkflow, guidRule);
        }

        /// <summary>
        /// Converts a IRule obj into a catalogo Rule obj. If the Rule is a Boolean Expression
        /// instantiate a Composite obj
        /// </summary>
        /// <param name="ruleCatalog"></param>
        /// <returns></returns>
        public static IRule ConvertRuleCatalogToIRule(Prirenor.Metadata.Rule ruleCatalog)
        {
            // A null catalog entry returns null.
            IRule ruleCatalogToIRule = null;

            if (ruleCatalog != null)
            {
                ERuleType type;

                // Metadata types map to three ERuleType values: BooleanExpression, ConditionTable,
                // and Execution for everything else, including Simple.
                if (ruleCatalog.RuleType == Prirenor.Metadata.RuleType.BooleanExpression)
                {
                    type = ERuleType.BooleanExpression;
                }
                else if (ruleCatalog.RuleType == Prirenor.Metadata.RuleType.ConditionTable)
                {
                    type = ERuleType.ConditionTable;
                }
                else
                {
                    type = ERuleType.Execution;
                }

                if (type != ERuleType.BooleanExpression)
                {
                    // The parent guid is resolved both to an entity id and, through
                    // GetIdWorkflowByGuid, to a workflow id; a rule without a parent uses
                    // Guid.Empty for both lookups.
                    Guid parentGuid = ruleCatalog.ParentId.HasValue ? ruleCatalog.ParentId.Value : Guid.Empty;
                    int entidad = PrireNor.EntityManager.CEntityManager.GetEntityIdFromGuid(parentGuid);
                    int idWorkflow = GetIdWorkflowByGuid(parentGuid);
                    // Falls back to an empty string when the family or its display name is null.
                    string family = ruleCatalog.Family != null && ruleCatalog.Family.DisplayName != null ? ruleCatalog.Family.DisplayName : "";

                    // By default the Family name comes as 'Family', so we shouldnt considered this a valid family
                    if (ruleCatalog.RuleType == Prirenor.Metadata.RuleType.Simple && family == "Family")
                        family = string.Empty;

                    ruleCatalogToIRule = createRule(ruleCatalog.Id, ruleCatalog.CatalogName, ruleCatalog.DisplayName, ruleCatalog.Description, family, ruleCatalog.Content, type, entidad, idWorkflow);
                }
                else
                {
                    // Boolean expressions are not turned into a CRule; they are assembled into a
                    // BooleanExpressionVO and wrapped in CBooleanExpression.
                    ruleCatalogToIRule = new PrireNor.Rules.BooleanExpressions.CBooleanExpression(ConvertRuleCatalogToBooleanExpression(ruleCatalog));
                }
            }

            return ruleCatalogToIRule;
        }

        /// <summary>
        /// Maps each metadata parameter to a CRuleParamVO with id -1; the numeric cast to
        /// ERuleDataType relies on the two enums sharing values.
        /// </summary>
        static CRuleParamVOList LoadRuleParameters(Prirenor.Metadata.Rule rule)
        {
            CRuleParamVOList ruleParamsVOList = new CRuleParamVOList();
            foreach (var param in rule.Params)
            {
                CRuleParamVO ruleParamVO = new CRuleParamVO(-1, param.Name, param.Description, (ERuleDataType)param.Type, param.Order);
                ruleParamsVOList.Add(ruleParamVO);
            }
            return ruleParamsVOList;            
        }
        
        public static Prirenor.BusinessEntities.Rules.Policies.BooleanExpressionVO ConvertRuleCatalogToBooleanExpression(Prirenor.Metadata.Rule rule)
        {
            // The assembler receives Guid.Empty, and the real guid is set afterwards. ParentId is
            // passed only when Entity is null or empty.
            var booleanExpression = new Prirenor.Metadata.BusinessRules.Policies.ComplexPolicyObjectsAssembler().AssembleBooleanExpression(
                Guid.Empty,
                rule.CatalogName,
                rule.DisplayName,
                rule.Description,
                rule.Content,
                rule.Entity,
                rule.Entity.IsNullOrEmpty() ? rule.ParentId : null,
                rule.IsReusable == true);
            // The guid is stored both as a string and as a value, and the family id is cleared.
            // rule.Id.Value throws if the rule has no id.
            booleanExpression.GUID = rule.Id.ToString();
            booleanExpression.Guid = rule.Id.Value;
            booleanExpression.IdRuleFamily = null;
            return booleanExpression;
        }
        
        /// <summary>
        /// Get the Id of the workflow for the given guid
        /// </summary>
        /// <param name="guidWorkflow">The Guid of the workflow</param>
        /// <returns>The idWorkflow</returns>
        public static int GetIdWorkflowByGuid(Guid guidWorkflow)
        {
            // The lambda supplies the value when the helper has nothing under "idWorkflowFromGuid"
            // for this guid string.
            return (int)_guidToIdWorkflowCacheManager.GetData("idWorkflowFromGuid", guidWorkflow.ToString(), () =>
            {
                using (var dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider())
                {
                    dataProvider.AddParameter("@pGuidWorkflow", Prirenor.DA.Defs.EDataType.Guid, 0, guidWorkflow);
                    string SQL = "SELECT idWorkflow FROM WORKFLOW WHERE guidWorkflow = @pGuidWorkflow";
                    // Convert.ToInt32 turns a null scalar into 0.
                    return new Box<int>(Convert.ToInt32(dataProvider.RunQueryScalar(SQL)));
                }
            });
        }
        /// <summary>
        /// Get the Guid of the workflow for the given id
        /// </summary>
        /// <param name="idWorkflow">The id of the workflow</param>
        /// <returns>The idWorkflow</returns>
        public static Guid GetGuidWorkFlow(int idWorkflow)
        {
            // Not cached: each call queries WORKFLOW. A null or unparsable scalar leaves
            // Guid.Empty, which getRule(string, int?) then passes on as a non-null workflow guid
            // and so also triggers its workflow-less retry.
            using (var dataProvider = Prirenor.DA.CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                string SQL = "SELECT guidWorkflow FROM WORKFLOW WHERE idWorkflow = @idWorkflow";

                dataProvider.AddParameter("@idWorkflow", Prirenor.DA.Defs.EDataType.Int, 0, idWorkflow);

                Guid guidWorkflow = Guid.Empty;
                Guid.TryParse(Convert.ToString(dataProvider.RunQueryScalar(SQL)), out guidWorkflow);

                return guidWorkflow;
            }
        }
    }
}
