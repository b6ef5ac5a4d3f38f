using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Text;
using PrireNor.Cache;
using PrireNor.Commons.Text;
using PrireNor.ComponentLibrary;
using PrireNor.Defs;
using PrireNor.Rules.DynamicTracer;
using PrireNor.Rules.DynamicTracer.InterruptionRules;
using Prirenor.Settings;
using Prirenor.Trace;
using PrireNor.EntityManager;
using PrireNor.EntityManager.Entities;
using PrireNor.UI.Util;
using PrireNor.Web.Interfaces;
using PrireNor.PAL;
using PrireNor.PAL.BeanUtils;
using PrireNor.PAL.Util;
using PrireNor.Log.Extended;
using System.Text.RegularExpressions;
using Prirenor.Diagnostics.Collector;
using Prirenor.UtilCommon;
#pragma warning disable 1591

namespace PrireNor.Rules
{
    public class CRule : IRule
    {
        internal static readonly int RuleCacheExpiration = GetRuleCacheExpiration();

        private int iId = 0;
        private string sName = "";
        private string sDisplayName = "";
        private string sDescription = "";
        private string sRuleFamily = "";
        private string sRuleContent = "";
        private int idContextEntity = 0;
        private int idContextWorkflow = 0;
        private Guid? ruleGuid = null;

        public int Id
        {
            get { return this.iId; }
        }
        public string Name
        {
            get { return this.sName; }
        }
        public string DisplayName
        {
            get { return this.sDisplayName; }
        }
        public string Description
        {
            get { return this.sDescription; }
        }
        public string RuleFamily
        {
            get { return this.sRuleFamily; }
        }
        public string RuleContent
        {
            get { return this.sRuleContent; }
        }

        public int IdContextEntity
        {
            get { return idContextEntity; }
        }

        public int IdContextWorkflow
        {
            get { return idContextWorkflow; }
        }

        public Guid? RuleGuid
        {
            get { return ruleGuid; }
        }

        public bool RuleProfilerEnabled
        {
            get
            {
                string val = CSettingsFactory.Settings["EnableRuleProfiler"];
                if (val != null && val.Equals("1"))
                    return true;
                return false;
            }
        }

        public CRule(int iId
            , string sName
            , string sDisplayName
            , string sDescription
            , string sRuleFamily
            , string sRuleContent)
        {
            this.iId = iId;
            this.sName = sName;
            this.sDisplayName = sDisplayName;
            this.sDescription = sDescription;
            this.sRuleFamily = sRuleFamily;
            this.sRuleContent = sRuleContent;
        }
        public CRule(int iId
            , string sName
            , string sDisplayName
            , string sDescription
            , string sRuleFamily
            , string sRuleContent
            , int idContextEntity
            , int idContextWorkflow)
        {
            this.iId = iId;
            this.sName = sName;
            this.sDisplayName = sDisplayName;
            this.sDescription = sDescription;
            this.sRuleFamily = sRuleFamily;
            this.sRuleContent = sRuleContent;
            this.idContextEntity = idContextEntity;
            this.idContextWorkflow = idContextWorkflow;
        }

        public CRule(int iId
            , string sName
            , string sDisplayName
            , string sDescription
            , string sRuleFamily
            , string sRuleContent
            , int idContextEntity
            , int idContextWorkflow
            , Guid? ruleGuid)
        {
            this.iId = iId;
            this.sName = sName;
            this.sDisplayName = sDisplayName;
            this.sDescription = sDescription;
            this.sRuleFamily = sRuleFamily;
            this.sRuleContent = sRuleContent;
            this.idContextEntity = idContextEntity;
            this.idContextWorkflow = idContextWorkflow;
            this.ruleGuid = ruleGuid;
        }

        /// <summary>
        /// Metodo para procesar la regla con argumentos provenientes del central (Entidades y Transiciones)
        /// </summary>
        /// <param name="arrayEntities"></param>
        /// <returns></returns>
        public object processRule(PrireNor.PAL.IBaseEntity[] arrayEntities)
        {
            object result = null;
            try
            {
                CCacheManager.OperationCache.Add("CRI", "CRI", Id);

                result = CRuleContext.processRule(sRuleContent, arrayEntities);
            }
            finally
            {
                CCacheManager.OperationCache.Remove("CRI", "CRI");
            }


            return result;
        }

        /// <summary>
        /// Processes the rule.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public object processRule(object[] parameters, object credential = null)
        {
            string sRuleContent = "true";
            Hashtable htValues = null;


            // Add trace process rule
            ExtendedLog.Start("rule idRule=\"" + this.Id + "\" mode=\"processRule\"", string.Empty);
            Tracer traceHandle_1 = TraceManager.GetTrace(PrireNorTraces.Rules);
            traceHandle_1.TraceInformation(string.Format("START EXECUTING RULE {0}, ID {1}", Name, Id.ToString()));

            object result = null;
            // The order of these checks matters: a null array runs the raw content, an entity
            // array is evaluated with the credential, a single-element array short-circuits to
            // true without running the rule, and only arrays of two or more get formula
            // replacement.
            if (null == parameters)
            {
                result = this.processRuleNoParameters();
            }
            else if (parameters as IBaseEntity[] != null)
            {
                result = EvalEntityArrayRule(parameters as IBaseEntity[], credential as ICredential);
            }
            else if (parameters.Length < 2)
            {
                // An array with one non-entity element is treated as a passing rule, and the
                // script is never executed.
                result = true;
            }
            else
            {
                result = this.processRuleParameters(parameters, ref sRuleContent, ref htValues);
            }

            // End process rule
            traceHandle_1.TraceInformation(string.Format("END EXECUTING RULE {0}, ID {1}", Name, Id.ToString()));
            ExtendedLog.End("rule");

            return result;
        }

        /// <summary>
        /// Processes the rule Parameters.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <param name="htValues">The dictionary.</param>
        /// <returns></returns>
        private object processRuleParameters(object[] parameters, ref string sRuleContent, ref Hashtable htValues)
        {
            object result = null;
            // parameters[1] must be a Hashtable or null; any other type makes this cast throw
            // before any timing or cache entry is recorded. Only parameters[0] is later passed to
            // the script engine.
            htValues = (Hashtable)parameters[1];

            // Only the rule whose guid equals InterruptionManager.IdRule goes through the debugger
            // path; code is injected only when the current case is also the case chosen for
            // injection.
            string ruleContent = this.sRuleContent;
            if (this.RuleGuid == InterruptionManager.IdRule)
            {
                InterruptionManager.APIWorkItem = parameters[0];
                // When this rule is the interruption rule but the case differs, the rule's own
                // content is used without injected code.
                if (InterruptionManager.IdCase == InterruptionManager.IdCaseToInject)
                {
                    InterruptionManager.GuidInstance = Guid.NewGuid();
                    var rule = RulesDebuggerManager.InjectCode(this.sRuleContent);
                    // Code injection happens before formula replacement, so attribute references
                    // added by the injected code are also rewritten into m_attributes lookups.
                    ruleContent = rule.Item2;
                }
            }
            sRuleContent = replaceFormula(ruleContent, htValues);

            // replaceFormula always prepends the m_attributes header, so this branch only fires if
            // that output is empty; it keeps the engine from receiving an empty script.
            if (sRuleContent == string.Empty)
            {
                sRuleContent = "true";
            }
            // Process rule
            DateTime evalTimeStart = DateTime.Now;

            if (RuleProfilerEnabled)
                UtilServer.TraceRule(Id + ",");
            try
            {
                // The "CRI" entry holds the id of the rule running now. It is removed in finally
                // so a failing script does not leave a stale id behind; nested rules share the
                // same key, so the inner removal clears it for the outer rule too.
                CCacheManager.OperationCache.Add("CRI", "CRI", Id);
                result = CRuleContext.processRule(sRuleContent, new object[] { parameters[0] });
            }
            finally
            {
                // Only Minutes, Seconds and Milliseconds are logged, so a run of 1 h 2 min 3.5 s
                // is recorded as "2,3,500" and the hour is lost.
                TimeSpan spent = DateTime.Now - evalTimeStart;
                if (RuleProfilerEnabled)
                    UtilServer.TraceRule(string.Format("{0},{1},{2},{3}", Id, spent.Minutes, spent.Seconds, spent.Milliseconds));
                CCacheManager.OperationCache.Remove("CRI", "CRI");

            }

            return result;
        }

        /// <summary>
        /// Processes the rule No parameters.
        /// </summary>
        /// <returns></returns>
        private object processRuleNoParameters()
        {
            object result = null;
            DateTime evalTimeStart = DateTime.Now;

            if (RuleProfilerEnabled)
                UtilServer.TraceRule(Id + ",");
            try
            {
                CCacheManager.OperationCache.Add("CRI", "CRI", Id);
                result = CRuleContext.processRule(sRuleContent);
            }
            finally
            {
                TimeSpan spent = DateTime.Now - evalTimeStart;
                if (RuleProfilerEnabled)
                    UtilServer.TraceRule(string.Format("{0},{1},{2},{3}", Id, spent.Minutes, spent.Seconds, spent.Milliseconds));
                CCacheManager.OperationCache.Remove("CRI", "CRI");
            }
            return result;
        }

        public object EvalEntityArrayRule(object be, ICredential credential = null)
        {
            // This writes the instance field to itself, so the stored rule content is passed
            // unchanged; no formula replacement is applied on the entity-array path.
            sRuleContent = this.sRuleContent;
            return CRuleContext.evalRule(sRuleContent, new object[] {be});
        }

        /// <summary>
        /// Evaluates the rule.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        /// <returns></returns>
        public bool evalRule(object[] parameters)
        {
            using (var timer = new BATime("Rule").Define("@RuleID", this.RuleGuid).Define("RuleName", Name))
            {
                string sRuleContent = "true";
                Hashtable htValues = null;
                object result = null;

                ExtendedLog.Start("rule idRule=\"" + this.Id + "\" mode=\"evalRule\"", string.Empty);

                Tracer traceHandle_1 = TraceManager.GetTrace(PrireNorTraces.Rules);
                traceHandle_1.TraceInformation(string.Format("START EXECUTING RULE {0}, ID {1}", Name, Id.ToString()));

                if (null == parameters)
                {
                    // Process rule
                    DateTime evalTimeStart = DateTime.Now;

                    if (RuleProfilerEnabled)
                        UtilServer.TraceRule(Id + ",");
                    try
                    {
                        CCacheManager.OperationCache.Add("CRI", "CRI", Id);
                        result = CRuleContext.evalRule(this.sRuleContent);
                    }
                    finally
                    {
                        TimeSpan spent = DateTime.Now - evalTimeStart;
                        if (RuleProfilerEnabled)
                            UtilServer.TraceRule(string.Format("{0},{1},{2},{3}", Id, spent.Minutes, spent.Seconds, spent.Milliseconds));
                        CCacheManager.OperationCache.Remove("CRI", "CRI");
                    }
                }
                else
                {
                    // The second element is read only when the array holds at least two elements.
                    if (parameters.Length > 1 && parameters[1] != null)
                    {
                        // Eval the rule when it has 2 parameters (Second for transaction context)
                        htValues = (Hashtable)parameters[1];
                        sRuleContent = replaceFormula(this.sRuleContent, htValues);
                        if (sRuleContent == string.Empty)
                        {
                            sRuleContent = "true";
                        }
                    }

                    // Process rule
                    DateTime evalTimeStart = DateTime.Now;

                    if (RuleProfilerEnabled)
                        UtilServer.TraceRule(Id + ",");
                    try
                    {
                        CCacheManager.OperationCache.Add("CRI", "CRI", Id);
                        // If the provided arguments exceed the context, please wrap them around.
                        result = CRuleContext.evalRule(sRuleContent, new object[] { parameters[0] });
                    }
                    finally
                    {
                        TimeSpan spent = DateTime.Now - evalTimeStart;
                        if (RuleProfilerEnabled)
                            UtilServer.TraceRule(string.Format("{0},{1},{2},{3}", Id, spent.Minutes, spent.Seconds, spent.Milliseconds));
                        CCacheManager.OperationCache.Remove("CRI", "CRI");

                    }
                }

                traceHandle_1.TraceInformation(string.Format("END EXECUTING RULE {0}, ID {1}", Name, Id.ToString()));
                ExtendedLog.End("rule");

                // Return the evaluation
                if (result == null || result == DBNull.Value)
                    return true;
                else
                    return (bool)result;
            }
        }
        /// <summary>
        /// This returns the xPathProfiler setting wrapped in newlines, or "" when unset. It is
        /// prepended to formulas before matching, so expressions inside the setting are rewritten
        /// along with the formula.
        /// </summary>
        private static string xPathProfiler()
        {
            StringBuilder anyXpath = new StringBuilder();
            string xPath = CSettingsFactory.Settings["xPathProfiler"];
            if (xPath != null)
            {
                anyXpath.Append("\n");
                anyXpath.Append(xPath);
                anyXpath.Append("\n");
            }
            return anyXpath.ToString();
        }

        /// <summary>
        /// Replace expression using entity data. Processed at RUNTIME only.
        /// </summary>
        /// <param name="sExpression">Expression to replace</param>
        /// <returns>Expression string with replaced variables</returns>
        public static string replaceExpression(string sExpression, IScopeable scope)
        {
            return replaceExpression(sExpression, (IXPathable)scope, (string)null);
        }
        /// <summary>
        /// Replace expression using entity data. Processed at RUNTIME only.
        /// </summary>
        /// <param name="sExpression">Expression to replace</param>
        /// <returns>Expression string with replaced variables</returns>
        public static string replaceExpression(string sExpression, IXPathable context, string xpathBase)
        {
            return replaceExpression(sExpression, context, null, xpathBase, false);
        }

        /// <summary>
        /// Converts the attribute references of the expression into m_attributes lookups and then replaces the remaining values.
        /// </summary>
        private static string ReplaceExpressionM_attributes(string sExpression, IXPathable context, string xpathBase)
        {
            // There are two passes: first every <xpath> becomes m_attributes["xpath"] with the
            // base prefixed, then the value pass runs on the result. Reversing the order would
            // substitute values before the lookups are generated.
            return replaceExpression(replaceExpression(sExpression, xpathBase, true, false), context, xpathBase);
        }

        /// <summary>
        /// Replace expression using entity data. Processed at RUNTIME only.
        /// </summary>
        /// <param name="sExpression">Expression to replace</param>
        /// <param name="context">Context used to fetch the values</param>
        /// <param name="baseContext">Alternative context used when the value is not found in the context</param>
        /// <param name="xpathBase">Base xpath</param>
        /// <param name="concatXpath">if set to <c>true</c> the base xpath is concatenated to each xpath</param>
        /// <returns>Expression string with replaced variables</returns>
        public static string replaceExpression(string sExpression, IXPathable context, IXPathable baseContext, string xpathBase, bool concatXpath)
        {
            // The base must end with a dot so it can be joined directly, e.g. "Case" plus "Amount"
            // gives "Case.Amount".
            if (xpathBase != null && xpathBase.Length > 0 && !xpathBase.EndsWith("."))
            {
                xpathBase += ".";
            }

            string anyXpath = sExpression;

            // Build the replace expression
            RegExpressions.Matches valmatches = RegExpressions.matchExpressions(ref anyXpath);

            while (valmatches.hasNext())
            {
                string match = valmatches.nextValue();

                bool isRuleReference = false;
                // A match such as <RULE:guid> counts as a rule reference even when the guid
                // contains dashes that the \w-only pattern below cannot match.
                if (match.Contains(":"))
                {
                    var items = match.Replace("<", "").Replace(">", "").Split(':');
                    Guid ruleGuid;
                    if (Guid.TryParse(items[1], out ruleGuid) && items[0] == "RULE")
                        isRuleReference = true;
                }
                // <TYPE:OBJECT. | TYPE:>
                if (Regex.IsMatch(match, @"<\w+?\:\w+?>", RegexOptions.IgnoreCase) || isRuleReference)
                {
                    anyXpath = anyXpath.Replace(match, parseRule(match, context, xpathBase));
                }
                // < OBJECT. >
                else
                {
                    string info = "null";
                    // This strips the enclosing angle brackets, e.g. "<Case.Amount>" becomes
                    // "Case.Amount".
                    string strxpath = match.Substring(1, match.Length - 2);

                    // if xpath is local type ColumnName remove regex
                    if (concatXpath)
                        strxpath = ConcatLocalXpathToBase(xpathBase, strxpath);

                    object oValue = null;
                    try
                    {
                        // The lookup order is context, then baseContext with the same path, then
                        // the base-prefixed path on baseContext or, when that is null, on context.
                        // An exception from the last attempt propagates to the caller.
                        oValue = context.getXPath(strxpath);
                    }
                    catch (Exception)
                    {
                        try
                        {
                            // A null baseContext throws NullReferenceException here, and that is
                            // caught so the fallback below runs.
                            oValue = baseContext.getXPath(strxpath);
                        }
                        catch (Exception)
                        {
                            // retrieve and concatBaseContent
                            oValue = (baseContext ?? context).getXPath(ConcatLocalXpathToBase(xpathBase, strxpath));
                        }
                    }
                    
                    // As this is called at runtime we don't need to encapsulate BaseEntity values into a property clause.
                    if (oValue is BaseEntity)
                    {
                        oValue = ((BaseEntity)oValue).getId();
                    }

                    info = UtilCommons.GetValue(oValue);
                    // Recognised HTML tags that resolve to nothing are kept literally, so markup
                    // in templates survives substitution.
                    if (info == "null" && isHTMLTAG(match.ToLower()))
                        info = match;
                    // The first Replace undoes existing escapes so quotes are not escaped twice;
                    // for example it\'s and it's both become it\'s for use inside single-quoted
                    // script strings.
                    info = info.Replace("\\'", "'").Replace("'", "\\'");

                    anyXpath = anyXpath.Replace(match, info);
                }
                // "[&lt;]" is a placeholder for a literal '<' that must not be taken as an
                // expression. It is restored only after each replacement so the unescaped
                // character is not matched again.
                anyXpath = anyXpath.Replace("[&lt;]", "<");
            }

            return (anyXpath);
        }

        /// <summary>
        /// Concats the local xpath to base.
        /// </summary>
        /// <param name="xpathBase">The xpath base.</param>
        /// <param name="sXpath">The s xpath.</param>
        /// <returns></returns>
        private static string ConcatLocalXpathToBase(string xpathBase, string sXpath)
        {
            if (sXpath.IndexOf("(") > -1)
            {
                // For a function-style path the base goes inside the parenthesis: with base
                // "Case." the path "sum(Items.Value)" becomes "sum(Case.Items.Value)". Only the
                // first '(' is used.
                sXpath = sXpath.Substring(0, sXpath.IndexOf("(") + 1) + xpathBase + sXpath.Substring(sXpath.IndexOf("(") + 1);
            }
            else
            {
                sXpath = xpathBase + sXpath;
            }
            return sXpath;
        }
        /// <summary>
        /// Replaces the expression.
        /// </summary>
        /// <param name="sExpression">The s expression.</param>
        /// <param name="dtValues">Datatable with b different xpaths</param>
        /// <returns></returns>
        public static string replaceExpression(string sExpression, DataTable dtValues)
        {
            string anyXpath = sExpression;

            RegExpressions.Matches valmatches = RegExpressions.matchExpressions(ref anyXpath);

            while (valmatches.hasNext())
            {
                string match = valmatches.nextValue();

                // <TYPE:OBJECT. | TYPE:>
                if (Regex.IsMatch(match, @"<\w+?\:\w+?>", RegexOptions.IgnoreCase))
                {
                    anyXpath = anyXpath.Replace(match, parseRule(match, dtValues));
                }
                // < OBJECT. >
                else
                {
                    string info = "null";

                    // Column names are the bracket-stripped match. Only the first row is read, and
                    // an empty table or a missing column yields "null".
                    if (dtValues.Columns.Contains(match.Replace("<", "").Replace(">", "")))
                    {
                        info = dtValues.Rows.Count > 0 ? UtilCommons.GetValue(dtValues.Rows[0][match.Replace("<", "").Replace(">", "")]) : "null";
                    }

                    if (info == "null" && isHTMLTAG(match.ToLower()))
                        info = match;

                    anyXpath = anyXpath.Replace(match, info);
                }
                anyXpath = anyXpath.Replace("[&lt;]", "<");
            }

            return (anyXpath);
        }

        /// <summary>
        /// Replaces the expression.
        /// </summary>
        /// <param name="sFormula">The s formula.</param>
        /// <param name="iEntId">The i ent id.</param>
        /// <param name="oKeyValue">The o key value.</param>
        /// <param name="bIsHtmlCode">if set to <c>true</c> [b is HTML code].</param>
        /// <returns></returns>
        public static string replaceExpression(string sFormula, int iEntId, object oKeyValue, bool bIsHtmlCode, bool bUseAsUpdateRule)
        {
            string anyXpath = sFormula;

            // Build the replace expression
            RegExpressions.Matches valmatches = RegExpressions.matchExpressions(ref anyXpath);
            // idxPrefix numbers the generated En_pfx variables. It advances only when a match was
            // turned into a snippet, so the numbering stays contiguous for the save loop at the
            // end.
            int idxPrefix = 0;
            StringBuilder snippetCode = new StringBuilder();
            while (valmatches.hasNext())
            {
                // Get the next match
                string match = valmatches.nextValue();

                string info = string.Empty;
                string strxpath = match.Replace("<", "").Replace(">", "");

                // Check if the xpath belongs to an entity other than the ent id provided
                if (match.IndexOf(".") >= 0)
                {
                    // Find out the entity type
                    CEntity ent = CEntityManager.GetEntity(iEntId);
                    // The index is taken from match but applied to strxpath, which is one '<'
                    // shorter, so the substring starts at the final segment. In
                    // "<Case.Owner.Name>" the dot sits at index 11 of the match; at index 11 of
                    // "Case.Owner.Name>" the substring begins at "Name", with the dot dropped.
                    string var = strxpath.Substring(match.LastIndexOf("."));
                    // This emits a script line loading the entity reached by the path without its
                    // last segment, joined to the context entity name, e.g. "Ent.Case.Owner", with
                    // oKeyValue as the key.
                    snippetCode.AppendFormat("var {0} = CEntityManager.GetEntityFromPath(\"{1}\",{2});", "En_pfx" + idxPrefix.ToString(), ent.Name + "." + strxpath.Substring(0, strxpath.LastIndexOf(".")), oKeyValue);
                    // Create an snippet
                    info = string.Format("{0}.Attributes[\"{1}\"].Value"
                        , "En_pfx" + idxPrefix.ToString()
                        , var);
                }
                else
                {
                    // Only look up for attributes in entities containing the current entity as pattern
                    // e.g, we cannot attach an update rule to a entity other than the incumbrent
                    if (!bIsHtmlCode)
                    {
                        // Generate an snippet of the entity we are trying to extract
                        snippetCode.AppendFormat("var {0} = CEntityManager.GetEntity({1},{2});", "En_pfx" + idxPrefix.ToString(), iEntId, oKeyValue);
                        // Create an snippet
                        info = string.Format("{0}.Attributes[\"{1}\"].Value"
                            , "En_pfx" + idxPrefix.ToString()
                            , strxpath);
                    }
                    else
                    {
                        CEntity ent = CEntityManager.GetEntity(iEntId);

                        Hashtable htcontextEntity = ent.Attributes;
                        if (htcontextEntity.ContainsKey(strxpath))
                        {
                            // Generate an snippet of the entity we are trying to extract
                            snippetCode.AppendFormat("var {0} = CEntityManager.GetEntity({1},{2});", "En_pfx" + idxPrefix.ToString(), iEntId, oKeyValue);
                            // Create an snippet
                            info = string.Format("{0}.Attributes[\"{1}\"].Value"
                                , "En_pfx" + idxPrefix.ToString()
                                , strxpath);
                        }
                        else
                        {
                            // In HTML mode, names that are not attributes of the entity are left
                            // as written, which lets HTML tags pass through untouched.
                            info = match;
                        }
                    }
                }

                // Line breaks are flattened because the substituted text is placed inside a single
                // generated script line.
                info = info.Replace("\r\n", " ");
                info = info.Replace("\r", " ");
                info = info.Replace("\n", " ");
                anyXpath = anyXpath.Replace(match, info);
                anyXpath = anyXpath.Replace("[&lt;]", "<");

                // Update it
                if (info != match)
                    idxPrefix++;
            }

            snippetCode.Append(anyXpath);
            
            if (bUseAsUpdateRule)
            {
                snippetCode.Append("\n");
                for (int i = 0; i < idxPrefix; i++)
                {
                    // Each generated entity is saved in turn: it is added when it has no surrogate
                    // key and updated otherwise. Save order follows the order of the matches.
                    snippetCode.AppendFormat("if ({0}.SurrogateKeyValue == null){0}.Add();else {0}.Update();", "En_pfx" + i.ToString());
                }
            }
            return snippetCode.ToString();
        }

        /// <summary>
        /// Special replace expression method to generate attribute lookups on the current entity
        /// </summary>
        /// <param name="sFormula"></param>
        /// <param name="xpathBase">Xpath base for fetching values in the formula</param>
        /// <param name="bIsHtmlCode"></param>
        /// <param name="entityContext">A flag indicating if the update rule is applied on a defined entity</param>
        /// <returns></returns>
        public static string replaceExpression(string sFormula, string xpathBase, bool bIsHtmlCode, bool entityContext)
        {
            StringBuilder snippetCode = new StringBuilder();
            if (!entityContext)
            {
                // The leading ';' guards against the previous statement lacking a terminator. With
                // entityContext, the attribute table also receives RuleContext.
                snippetCode.Append("var m_attributes = new CRuleAttributeHashTable(Me);\n;var m___ = null;\n");
            }
            else
            {
                snippetCode.Append("var m_attributes = new CRuleAttributeHashTable(Me,RuleContext);\n;var m___ = null;\n");
            }
            if (xpathBase != null && xpathBase.Length > 0 && !xpathBase.EndsWith("."))
            {
                xpathBase += ".";
            }
            string anyXpath = xPathProfiler() + sFormula;

            // Build the replace expression
            RegExpressions.Matches valmatches = RegExpressions.matchExpressions(ref anyXpath);
            while (valmatches.hasNext())
            {
                // Get the next match
                string match = valmatches.nextValue();

                // Extract the Xpath trace
                string strxpath = match.Substring(1, match.Length - 2);

                // Parse functions, first replace the function brackets for a correct xpath
                // e.g. sum(x( Will become sum(x'path/to/your/xpath'(
                string _xpathBase = xpathBase;
                // Paths that already start with the base are not
                // prefixed a second time.
                if (!string.IsNullOrEmpty(xpathBase) && strxpath.StartsWith(xpathBase))
                {
                    _xpathBase = string.Empty;
                }
                int indexOfParentesis = match.IndexOf("(");
                if (indexOfParentesis > -1)
                {
                    // The parenthesis index comes from match, which is one character longer than
                    // strxpath, so the substring begins just after the '('. A quoted argument
                    // means a literal, so the base goes in front of the whole expression instead.
                    string remainingInxpath = strxpath.Substring(indexOfParentesis).TrimStart();
                    if (!(remainingInxpath.StartsWith("'") || remainingInxpath.StartsWith("\"")))
                    {
                        strxpath = strxpath.Substring(0, strxpath.IndexOf("(") + 1) + _xpathBase + strxpath.Substring(strxpath.IndexOf("(") + 1);
                    }
                    else
                    {
                        strxpath = _xpathBase + strxpath;
                    }
                }
                else
                {
                    strxpath = _xpathBase + strxpath;
                }

                anyXpath = anyXpath.Replace(match, string.Format("m_attributes[\"{0}\"]", strxpath));
            }
            anyXpath = anyXpath.Replace("[&lt;]", "<");
            return snippetCode.Append(anyXpath).ToString();
        }


        /// <summary>
        /// Removes the dates in filter expressions for select rules
        /// </summary>
        /// <param name="sFormula"></param>
        /// <returns></returns>
        /// <remarks>Mail --> subject.id --> subject</remarks>
        public static string replaceFilterExpression(string sFormula)
        {
            string anyXpath = sFormula;
            // Every dotted identifier chain is examined, and a trailing ".id" is dropped, e.g.
            // "Mail.subject.id" becomes "Mail.subject". Replace affects every occurrence,
            // including ones that are part of longer chains.
            MatchCollection matches = Regex.Matches(sFormula, @"(\w+\.)+\w+", RegexOptions.IgnoreCase);
            for (int i = 0; i < matches.Count; i++)
            {
                string strxpath = matches[i].Value;
                if (strxpath.EndsWith(".id"))
                {
                    anyXpath = anyXpath.Replace(strxpath, strxpath.Substring(0, strxpath.Length - 3));
                }
            }
            return anyXpath;
        }

        /// <summary>
        /// Replaces the expression.
        /// </summary>
        /// <param name="sFormula">The s formula.</param>
        /// <param name="ent">The ent.</param>
        /// <returns></returns>
        public static string replaceExpression(string sFormula, CEntity ent)
        {
            string anyXpath = sFormula;

            // Build the replace expression
            RegExpressions.Matches valmatches = RegExpressions.matchExpressions(ref anyXpath);

            while (valmatches.hasNext())
            {
                string match = valmatches.nextValue();

                // <TYPE:OBJECT. | TYPE:>
                if (Regex.IsMatch(match, @"<\w+?\:\w+?>", RegexOptions.IgnoreCase))
                {
                    anyXpath = anyXpath.Replace(match, parseRule(match, ent.GetDataTable()));
                }
                // < OBJECT. >
                else
                {
                    string info = string.Empty;
                    if (match.IndexOf(".") >= 0)
                        info = UtilCommons.GetValue(CEntityManager.getAttrib(ent.Name, ent.SurrogateKeyValue, match.Replace("<", "").Replace(">", "")));
                    else
                        info = UtilCommons.GetValue(ent.Attributes[match.Replace("<", "").Replace(">", "")].Value);

                    // Normalize the string
                    info = info.Replace("\r\n", " ");
                    info = info.Replace("\r", " ");
                    info = info.Replace("\n", " ");

                    anyXpath = anyXpath.Replace(match, info);
                }
                anyXpath = anyXpath.Replace("[&lt;]", "<");
            }

            return (anyXpath);
        }

        /// <summary>
        /// Replaces the expression using the current Entity Manager
        /// </summary>
        /// <param name="sFormula">The s formula.</param>
        /// <returns></returns>
        public static string replaceFormula(string sFormula)
        {
            return replaceFormula(sFormula, new Hashtable());
        }

        /// <summary>
        /// Replaces the expression using the current Entity Manager
        /// </summary>
        /// <param name="sFormula">The s formula.</param>
        /// <param name="htValues">The values of the formula.</param>
        /// <returns></returns>
        public static string replaceFormula(string sFormula, Hashtable htValues)
        {
            string anyXpath = xPathProfiler() + sFormula;
            // Every rewritten formula starts with this header, so scripts can use m_attributes and
            // Credential even when Me is null or undefined.
            StringBuilder snippetCode = new StringBuilder("var m_attributes = new CRuleAttributeHashTable(Me);\n" +
                ";var m___ = null;\n" +
                ";var Credential = (Me !== null && Me !== undefined) ? Me.WorkingCredential : null;\n");
            // Build the replace expression

            // Get matches of construct [...] em extract value
            // eg. Me.Hello_World so we can replace them with CEntityManager extractions
            RegExpressions.Matches valmatches = RegExpressions.matchExpressions(ref anyXpath);

            while (valmatches.hasNext())
            {
                string match = valmatches.nextValue();

                // eg. [Me.Hello_World] to m_attributes["Me.Hello_World"] so
                // the rule can be evaluated by the ecmascript engine
                anyXpath = anyXpath.Replace(match, ReplaceMatchedAttributeExpression(match));
            }
            anyXpath = anyXpath.Replace("[&lt;]", "<");
            return snippetCode.Append(anyXpath).ToString();
        }
        private static string ReplaceMatchedAttributeExpression(string val)
        {
            // Quotes and backslashes are escaped so the path can sit inside a double-quoted script
            // string, e.g. <a"b> becomes m_attributes["a\"b"].
            string normalized = Regex.Replace(val, @"(""|\\)", new MatchEvaluator(delegate(Match match) { return @"\" + match.Value; }), RegexOptions.IgnoreCase);
            return string.Format("m_attributes[\"{0}\"]", normalized.Substring(1, normalized.Length - 2));
        }

        /// <summary>
        /// Determines whether [is HTMLT AG] [the specified s value].
        /// </summary>
        /// <param name="sValue">The s value.</param>
        /// <returns>
        /// 	<c>true</c> if [is HTMLT AG] [the specified s value]; otherwise, <c>false</c>.
        /// </returns>
        protected static bool isHTMLTAG(string sValue)
        {
            // Comparison is exact; callers lowercase first. Tags with attributes, such as <a
            // href=...>, are not recognised.
            if ((sValue == "<td>") || (sValue == "</td>")
                || (sValue == "<tr>") || (sValue == "</tr>")
                || (sValue == "<th>") || (sValue == "</th>")
                || (sValue == "<h1>") || (sValue == "</h1>")
                || (sValue == "<h2>") || (sValue == "</h2>")
                || (sValue == "<h3>") || (sValue == "</h3>")
                || (sValue == "<h4>") || (sValue == "</h4>")
                || (sValue == "<h5>") || (sValue == "</h5>")
                || (sValue == "<h6>") || (sValue == "</h6>")
                || (sValue == "<li>") || (sValue == "</li>")
                || (sValue == "<ol>") || (sValue == "</ol>")
                || (sValue == "<dl>") || (sValue == "</dl>")
                || (sValue == "<ul>") || (sValue == "</ul>")
                || (sValue == "<b>") || (sValue == "</b>")
                || (sValue == "<i>") || (sValue == "</i>")
                || (sValue == "<u>") || (sValue == "</u>")
                || (sValue == "<p>") || (sValue == "</p>")
                || (sValue == "<a>") || (sValue == "</a>")
                || (sValue == "<img>") || (sValue == "</img>")
                || (sValue == "<dt>")
                || (sValue == "<hr>")
                || (sValue == "<br>")
                || (sValue == "<table>") || (sValue == "</table>")
                || (sValue == "<font>") || (sValue == "</font>")
                || (sValue == "<strong>") || (sValue == "</strong>"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Parses the rule.
        /// </summary>
        /// <param name="match">The match.</param>
        /// <param name="dtValues">DataTable containing values .</param>
        /// <returns></returns>
        protected static string parseRule(string match, DataTable dtValues)
        {
            string sMatch = match.Replace("<", "").Replace(">", "");
            // A match without ':' leaves aux with one element, and aux[1] throws
            // IndexOutOfRangeException.
            string[] aux = sMatch.Split(':');

            string sType = aux[0];
            string sName = aux[1];

            string sValue = sMatch;

            if (sType.ToUpper().Equals("RULE"))
            {
                IRule rule = CRuleManager.getRule(sName);

                try
                {
                    if (rule != null)
                    {
                        object isRuleVigent = CRuleEngine.processCode(replaceExpression(rule.RuleContent, dtValues));
                        sValue = (null == isRuleVigent) ? string.Empty : isRuleVigent.ToString();
                    }
                }
                catch
                {
                    // The try covers only execution, so rule is non-null here. The error text
                    // replaces the reference inline rather than propagating.
                    sValue = string.Format("[Rule {0} has errors]", rule.Name);
                }
            }

            return (sValue);
        }

        /// <summary>
        /// Removes the last path.
        /// </summary>
        /// <param name="xpath">The xpath.</param>
        /// <returns></returns>
        private static string removeLastPath(string xpath)
        {
            PropertyTokenizer token = new PropertyTokenizer(xpath);
            StringBuilder xpathBuilder = new StringBuilder(xpath.Length);

            // This keeps every token except the last: "Case.Owner.Name" becomes "Case.Owner", and
            // a single-segment path becomes "".
            while (token.hasMoreTokens())
            {
                string tokenString = token.nextToken();
                if (token.hasMoreTokens())
                {
                    xpathBuilder.Append(xpathBuilder.Length > 0 ? "." + tokenString : tokenString);
                }
            }

            return xpathBuilder.ToString();
        }

        /// <summary>
        /// Returns a reference to the current APIWorkitem
        /// </summary>
        /// <returns></returns>
        public static object retrieveCurrentAPIWorkitem()
        {
            return retrieveCurrentAPIWorkitem(string.Empty);
        }

        /// <summary>
        /// Returns a reference to the current APIWorkitem
        /// </summary>
        /// <param name="xpathContext">Context (xpath) used to create a default context in the APIWorkitem</param>
        /// <returns></returns>
        public static object retrieveCurrentAPIWorkitem(string xpathContext)
        {
            // Patch for dynamic attributes on metadata
            object APIWorkitem = CCacheManager.OperationCache.PeekState("CURRENT_PLAN_APIWORKITEM");
            // The plan work item wins over everything else and is returned without a context being
            // created on it.
            if (APIWorkitem != null)
            {
                return APIWorkitem;
            }

            object currentWorkItem = CCacheManager.OperationCache.PeekState("CURRENT_WORKITEM");
            if (currentWorkItem != null)
            {
                // The work item is reached by reflection, so the current objects only need public
                // members with these names. A missing method gives a null MethodInfo and then a
                // NullReferenceException.
                MethodInfo methodInfo = currentWorkItem.GetType().GetMethod("get_APIWorkItem");

                APIWorkitem = methodInfo.Invoke(currentWorkItem, new object[0]);
            }
            else
            {
                object currentProcess = CCacheManager.OperationCache.PeekState("CURRENT_PROCESS");
                if (currentProcess != null)
                {
                    MethodInfo methodInfo = currentProcess.GetType().GetMethod("GetAPIWorkitem");

                    APIWorkitem = methodInfo.Invoke(currentProcess, new object[0]);
                }
            }

            if (APIWorkitem == null)
            {
                APIWorkitem = CCacheManager.OperationCache.PeekState("CURRENT_APIWORKITEM");
            }

            if (APIWorkitem != null)
            {
                //Method to create the APIWorkitem context
                MethodInfo methodInfoCreateContext = APIWorkitem.GetType().GetMethod("createContext");

                // Support to search the context of the API in a xpath context
                if (!String.IsNullOrWhiteSpace(xpathContext))
                    methodInfoCreateContext.Invoke(APIWorkitem, new[] { xpathContext });
                else
                {
                    if (APIWorkitemHasNotXpathContext(APIWorkitem))
                        methodInfoCreateContext.Invoke(APIWorkitem, new[] { xpathContext });
                }
            }

            return APIWorkitem;
        }

        private static bool APIWorkitemHasNotXpathContext(object apiWorkitem)
        {
            object XpathContext = null;
            object apiWorkItemContext = apiWorkitem?.GetType().GetMethod("get_Context").Invoke(apiWorkitem, new object[0]);
            if (apiWorkItemContext!=null)
            {
               XpathContext =
                    apiWorkItemContext.GetType().GetMethod("getXPathContext").Invoke(apiWorkItemContext, new object[0]);
            }

            return XpathContext==null;
        }

        /// <summary>
        /// </summary>
        /// <param name="match">Text to parse</param>
        /// <param name="context">Context xpath used to find values linked to metadata. It is used also for build the default APIWorkitem</param>
        /// <param name="xpathBase">Base xpath (for recursive formulas/rules)</param>
        /// <returns></returns>
        protected static string parseRule(string match, IXPathable context, string xpathBase)
        {
            string sMatch = match.Replace("<", "").Replace(">", "");
            string[] aux = sMatch.Split(':');

            string sType = aux[0];
            string sName = aux[1];

            string sValue = sMatch;

            // Parse Rule hard reference
            if (sType.ToUpper().Equals("RULE"))
            {
                IRule rule = null;
                Guid ruleGuid;
                if (Guid.TryParse(sName, out ruleGuid))
                    rule = CRuleManager.getRule(ruleGuid);
                else
                    rule = CRuleManager.getRule(sName);

                try
                {
                    if (rule != null)
                    {
                        // The nested rule's attribute references are rewritten against the same
                        // context and base as the outer expression, so relative paths resolve from
                        // the outer position.
                        string _formula = ReplaceExpressionM_attributes(rule.RuleContent, context, xpathBase);
                        // Support for search the current APIWorkitem value in a context
                        object apiWorkItem = retrieveCurrentAPIWorkitem(xpathBase);
                        object currentCredential = CCacheManager.OperationCache.PeekState("CURRENT_CREDENTIAL");
                        object isRuleVigent = null;
                        List<object> arguments = new List<object>();
                        // Figure the ARG based on input data
                        if (apiWorkItem == null)
                        {
                            // If the APIWorkItem is null, we assume some scope being provided
                            arguments.Add(currentCredential);
                        }
                        else if (apiWorkItem.GetType().Name == "InitialScopeAPI")
                        {
                            // Special case when resolving booleans on initial activity
                            arguments.Add(currentCredential);
                            arguments.Add(apiWorkItem);
                        }
                        else
                        {
                            arguments.Add(apiWorkItem);
                            // Quick fix to add the context into the arguments list
                            arguments.Add(context);
                        }

                        // Some arguments may need to be added however to the call
                        isRuleVigent = CRuleEngine.processCode(_formula, arguments.ToArray());

                        // Since this function should return a string, as expected by numerous callers
                        // We need to cast the result back into a string to avoid exception due to dynamic type
                        // conversion
                        IBaseEntity cast_isRuleVigent = isRuleVigent as IBaseEntity;

                        // An entity result is reduced to its id so the string replacement holds a
                        // key, not the entity's ToString text.
                        if (cast_isRuleVigent != null)
                            isRuleVigent = cast_isRuleVigent.getId();

                        sValue = (null == isRuleVigent) ? string.Empty : isRuleVigent.ToString();
                    }
                }
                catch (Exception x)
                {
                    // Unlike the DataTable overload, a failure here is rethrown, and only the
                    // message of the inner exception is kept. A null rule never reaches this point
                    // because the try body checks for it.
                    throw new ApplicationException(string.Format("[Rule {0} has errors. Exception: {1}]", rule.Id, x.Message));
                }
            }

            if (sType.ToUpper().Equals("RULE90"))
            {
                IRule rule = null;
                Guid ruleGuid;
                if (Guid.TryParse(sName, out ruleGuid))
                    rule = CRuleManager.getRule(ruleGuid);
                else
                    rule = CRuleManager.getRule(sName);

                try
                {
                    // Get the ent id of the entity being parsed
                    int idContextEnt = rule.IdContextEntity;

                    // Decode the entity from the xpath
                    CEntity ent;
                    BaseEntity be = null;

                    // Check and adjust the xpath base to be used in the rule
                    if (xpathBase.EndsWith("."))
                        xpathBase = xpathBase.Substring(0, xpathBase.Length - 1);


                    if (context is BaseEntity)
                    {
                        be = (BaseEntity)context;
                    }
                    else if (context is IScopeable)
                    {
                        be = ((IScopeable)context).getBaseEntity(true) as BaseEntity;
                    }
                    else if (context.GetType().Name.Equals("MetadataScope"))
                    {
                        sValue = GetParsedValue(rule, context, xpathBase, true);
                        return sValue;
                    }


                    if (be == null)
                    {
                        sValue = string.Format("[Rule {0} has errors]", rule.Name);
                        return sValue;
                    }

                    // Get an entity using the id
                    CEntity currEnt = CEntityManager.GetEntity(be.getIdEnt());

                    // From the current xpath context and the ctx there, try to figure out our xpath
                    // let's use the EM mechanism for doing this job
                    do
                    {
                        // Gets the xpathbase and update its metadata
                        string sXpath = BACEntityManagerUtil.convertXPathToMetadata(xpathBase);

                        // Get the related entity
                        ent = BACEntityManagerUtil.GetEMEntityXPath(currEnt, sXpath);

                        if (idContextEnt == ent.Id)
                            break;

                        xpathBase = removeLastPath(xpathBase);
                    } while (xpathBase.Length != 0);

                    // Update the value with the rule
                    if (rule != null)
                    {
                        sValue = GetParsedValue(rule, context, xpathBase, false);
                    }
                }
                catch
                {
                    sValue = string.Format("[Rule {0} has errors]", rule != null ? rule.Name : sName);
                }
            }

            return sValue;
        }

        private static int GetRuleCacheExpiration()
        {
            try
            {
                string _expiration = CSettingsFactory.Settings["EXPCACHE_RULES"];
                // A missing setting gives null, and Convert.ToInt32(null) returns 0, not 15; only
                // text that is not a number falls back to 15 minutes.
                return Convert.ToInt32(_expiration);
            }
            catch
            {
                return 15;
            }
        }

        private static string GetParsedValue(IRule rule, IXPathable context, string xpathBase, bool isMetadataScope)
        {
            string _formula = string.Empty;
            var _apiWorkItem = retrieveCurrentAPIWorkitem(xpathBase);

            if (isMetadataScope)
            {
                // If the workItem scope is null leave empty. There is an error of rule persistence. 
                object _workItemScope = CCacheManager.OperationCache.PeekState("CURRENT_WORKITEMSCOPE");
                // When no work item scope is cached, the formula stays empty and the engine is
                // given an empty script.
                if (_workItemScope != null)
                    _formula = replaceExpression(rule.RuleContent, (IXPathable) _workItemScope, xpathBase);
            }
            else
            {
                _formula = replaceExpression(rule.RuleContent, context, xpathBase);
            }

            object _isRuleVigent = null;
            // If the _apiWorkItem is null we cannot ensure it has credentials
            if (_apiWorkItem != null)
            {
                // Lets look for credential in the just case
                object _currentCredential = CCacheManager.OperationCache.PeekState("CURRENT_CREDENTIAL");
                // The argument order mirrors parseRule: credential first when one is present, then
                // the work item.
                if (_currentCredential != null)
                {
                    _isRuleVigent = CRuleEngine.processCode(_formula, new object[] { _currentCredential, _apiWorkItem });
                }
                else
                {
                    // No credential provided however. Continue
                    _isRuleVigent = CRuleEngine.processCode(_formula, new object[] { _apiWorkItem });
                }
            }
            else
            {
                _isRuleVigent = CRuleEngine.processCode(_formula);
            }

            if (null != _isRuleVigent)
            {
                return _isRuleVigent.ToString();
            }
            else return string.Empty;
        }
    }
}
