/*
 * Hands the web pages' case, form and rule requests to the workflow manager, the rule engine, the
 * entity manager and direct BLData queries, and keeps no state of its own. Case calls pass the
 * user's credential to CWorkflowManager.WfManager. Form requests assemble a DataSet of named
 * tables from RenderSql and RelatedSql. GetCase and GetCaseSummary chain these steps: they pick a
 * form, load its definition through GetFormInfo, and then AddCaseData appends the case's entity
 * row as a "Case" table. The home page tree and the urgent count both read the user's work items
 * by due-date state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml;
using PrireNor.Defs;
using PrireNor.EntityManager;
using PrireNor.BL.User;
using PrireNor.PAL;
using PrireNor.Rules;
using PrireNor.UI.Util;
using PrireNor.WFES;

namespace PrireNor.BL.Item
{
    /// <summary>
    /// The case, form and rule operations of the web pages (042's CSite.oItem, 049's forms,
    /// 072's web services): cases are handed on to 017's workflow manager, rules to 081's
    /// <see cref="CRuleEngine"/>, case data to 035's entity manager; form definitions, task lists
    /// and return URLs are read from the tables 017's and 049's SQL name.
    /// </summary>
    public class CItem : IDisposable
    {
        #region Cases

        /// <summary>
        /// The user must already be loaded, because CUser.Credential stays null until LoadUser has
        /// run.
        /// </summary>
        public CProcess GetProcessInfo(CUser oUser, int idCase)
        {
            return CWorkflowManager.WfManager.getProcessInstance(oUser.Credential, idCase);
        }

        public CProcess GetProcessInfoFromGuid(CUser oUser, string sGuid)
        {
            // new Guid throws FormatException for a malformed string and ArgumentNullException for
            // null, before the workflow manager is reached.
            return CWorkflowManager.WfManager.getProcessInstanceFromGuid(oUser.Credential, new Guid(sGuid));
        }

        public ArrayList GetUserWorkItemList(CUser oUser, CProcess process)
        {
            return CWorkflowManager.WfManager.getMyProcWorkItemList(oUser.Credential, process);
        }

        public DataSet GetCase(CUser oUser, string sIdWFClass, string sIdCase, int idTask, bool bDefaultForm, int iStep)
        {
            // The task's form (the process's global form when asked for it or when the task has none) with the case data.
            int idCase = Convert.ToInt32(sIdCase);
            // A true bDefaultForm skips the task lookup, so idForm stays 0 and the global form is
            // used.
            int idForm = bDefaultForm ? 0 : GetTaskForm(idTask, idCase);
            // Either a task form or the global form is loaded. For example, a task whose
            // TASK.idForm is 15 loads form 15. A task whose id comes back as 0 falls through to
            // the process's GlobalForm Guid, which the Guid overload resolves to an id.
            DataSet dsCase = idForm > 0 ? GetFormInfo(idForm) : GetFormInfo(CaseProcess(idCase).GlobalForm, null);
            // The case row is appended after the form tables, so the result holds FORM, PD, the
            // PD-prefixed related tables and Case.
            return AddCaseData(dsCase, idCase);
        }

        public DataSet GetCaseSummary(CUser oUser, string sIdWFClass, string sIdCase, int idTask, bool bDefaultForm, int iStep)
        {
            // The process's summary form with the case data; none when the process has no summary form.
            int idCase = Convert.ToInt32(sIdCase);
            // The case's workflow version decides which summary form applies.
            Guid summaryForm = CaseProcess(idCase).SummaryForm;
            return summaryForm == Guid.Empty ? null : AddCaseData(GetFormInfo(summaryForm, null), idCase);
        }

        public CProcess SaveCase(CUser oUser, Hashtable htItem, int idCase, long idWorkItem)
        {
            return CWorkflowManager.WfManager.saveWorkItem(oUser.Credential, idCase, idWorkItem, htItem);
        }

        public CProcess BackCase(CUser oUser, int idCase, int idTask)
        {
            return CWorkflowManager.WfManager.backWorkItem(oUser.Credential, idCase, idTask);
        }

        public CProcess UndoCase(CUser oUser, int idCase, int idTask)
        {
            // The case goes back to its last rollback point (017).
            CWorkflowManager.WfManager.rollbackProcess(oUser.Credential, idCase);
            // The rollback call returns nothing here, so the process is read again and the caller
            // gets its state after the rollback.
            return GetProcessInfo(oUser, idCase);
        }

        public CProcess ProcessCaseByWorkitemId(CUser oUser, Hashtable htItem, int idCase, long idWorkItem, List<int> userBasedRouting)
        {
            // The work item is performed with the form's values; with user-based routing, along the transitions the user chose.
            if (userBasedRouting == null || userBasedRouting.Count == 0)
            {
                // With no routing list, the work item is performed by its id alone and the
                // workflow manager chooses the transitions.
                return CWorkflowManager.WfManager.doWorkItemById(oUser.Credential, idCase, idWorkItem, htItem);
            }
            // doWorkItem needs the task id as well as the work item id, so the task is looked up
            // among the case's current work items.
            int idTask = 0;
            foreach (CWorkItem workItem in GetProcessInfo(oUser, idCase).CurrentWorkItems)
            {
                // If no current work item has this id, idTask stays 0 and is passed on as 0.
                if (workItem.Id == idWorkItem)
                {
                    idTask = workItem.Task.Id;
                }
            }
            // The chosen transition ids and the work item id both go to doWorkItem. The null
            // arguments are left to the workflow manager.
            return CWorkflowManager.WfManager.doWorkItem(oUser.Credential, idCase, idTask, null, null, htItem, null, userBasedRouting, idWorkItem);
        }

        public string GetCaseAppName(int idCase)
        {
            // The name of the case's application (its process entity is "PV" + the name).
            object name = BLData.Scalar("SELECT APPLICATION.appName FROM APPLICATION INNER JOIN CATEGORY ON CATEGORY.idApplication = APPLICATION.idApplication"
                + " INNER JOIN WFCLASS ON WFCLASS.idCategory = CATEGORY.idCategory WHERE WFCLASS.idWfClass = @idWfClass", "@idWfClass", GetWFClass(idCase));
            // A case whose process has no application row yields an empty string. AddCaseData then
            // passes that empty string to the entity manager as the entity name.
            return name == null || name == DBNull.Value ? string.Empty : name.ToString();
        }

        public int GetWFClass(int idCase)
        {
            // The UNION finds the workflow whichever of WFCASE or WFCASECL holds the case.
            return BLData.Int("SELECT WORKFLOW.idWfClass FROM WORKFLOW WHERE WORKFLOW.idWorkflow IN (SELECT idWorkflow FROM WFCASE WHERE idCase = @idCase UNION SELECT idWorkflow FROM WFCASECL WHERE idCase = @idCase)", "@idCase", idCase);
        }

        public int GetNumberOfActiveVersions(int idWFClass)
        {
            // Only rows with wfActive = 1 count, so a process with three versions of which two are
            // active gives 2.
            return BLData.Int("SELECT COUNT(*) FROM WORKFLOW WHERE idWFClass = @idWfClass AND wfActive = 1", "@idWfClass", idWFClass);
        }

        public int GetTotalUrgentCases(CUser oUser, bool bCountAllItems)
        {
            // The overdue work items: past their due date, or past their extended one.
            return UrgentCount(new CItemWFBiz().CountAllActiveUserWorkitems(oUser, bCountAllItems));
        }

        /// <summary>
        /// Only states with at least one work item get a folder. The root's count is the sum of the
        /// folder counts.
        /// </summary>
        public XmlDocument GetItemCount(CUser oUser, bool bCountAllItems)
        {
            // The home page's tree (042's Inicio): a root folder, one folder per due-date state with its
            // count and, under each, the processes with theirs.
            XmlDocument document = new XmlDocument();
            XmlElement root = (XmlElement)document.AppendChild(document.CreateElement("items"));
            // The root starts with count "0". Its real total is set once every grouping has been
            // counted.
            XmlElement cases = Element(root, "Cases", "", "0");
            int total = 0;
            DataTable workItems = CItemWFBiz.UserWorkItems(oUser.idUser, bCountAllItems, false);
            foreach (KeyValuePair<ETaskState, string> grouping in Groupings)
            {
                // Each grouping selects the rows whose task state, as CItemWFBiz.TaskState
                // computes it, equals that grouping's key.
                DataRow[] rows = workItems.AsEnumerable().Where(row => CItemWFBiz.TaskState(row) == grouping.Key).ToArray();
                if (rows.Length == 0)
                {
                    // An empty state is skipped, so the page shows no zero-count folders.
                    continue;
                }
                XmlElement folder = Element(cases, grouping.Key.ToString(), grouping.Value, rows.Length.ToString());
                // Folders replace the default Id of "0" with the state's enum value, so the page
                // can tell them apart.
                folder.SetAttribute("Id", ((int)grouping.Key).ToString());
                // The folder's rows are grouped by process. For example, three expired rows from
                // processes 5, 5 and 8 give a folder with count 3 and two elements: 5 with count 2
                // and 8 with count 1.
                foreach (IGrouping<int, DataRow> process in rows.GroupBy(row => Convert.ToInt32(row["idWfClass"])))
                {
                    XmlElement element = (XmlElement)folder.AppendChild(document.CreateElement("element"));
                    element.SetAttribute("Id", process.Key.ToString());
                    // All rows of one group share the process, so the first row's display name
                    // stands for the group.
                    element.SetAttribute("wfClassName", process.First()["wfClsDisplayName"].ToString());
                    element.SetAttribute("ancestorPath", process.Key.ToString());
                    element.SetAttribute("count", process.Count().ToString());
                }
                // Rows whose state is none of the four groupings are in no folder and are left out
                // of the total.
                total += rows.Length;
            }
            cases.SetAttribute("count", total.ToString());
            return document;
        }

        #endregion

        #region Applications, categories and tasks

        public DataSet GetApplication(int idOrg)
        {
            return CApplicationUtils.GetApplication(idOrg);
        }

        public DataSet GetCategory(int idApplication)
        {
            // The categories and processes that can start a case (active versions with a start event).
            return CApplicationUtils.GetCategory(idApplication, true, false, true);
        }

        /// <summary>
        /// Passes the caller's bGetCategories through with the utility's own defaults for the other
        /// options, unlike the single-argument overload.
        /// </summary>
        public DataSet GetCategory(int idApplication, bool bGetCategories)
        {
            return CApplicationUtils.GetCategory(idApplication, bGetCategories);
        }

        public DataTable GetTaskList(int idWorkflow, int idWFClass, int idApplication)
        {
            // A null version means active versions, unless idWorkflow is given, in which case that
            // exact workflow is used.
            return TaskList(idWorkflow, idWFClass, idApplication, null);
        }

        public CTask GetTaskInfo(int idTask)
        {
            return CProcessDefinition.getTaskDefinition(idTask);
        }

        public int GetTaskForm(int idTask, int idCase)
        {
            // The form of the task (017's TASK.idForm); 0 when it has none.
            return BLData.Int("SELECT idForm FROM TASK WHERE idTask = @idTask", "@idTask", idTask);
        }

        #endregion

        #region Forms and renders

        public DataSet GetFormInfo(int idForm)
        {
            return GetFormInfo(idForm, null);
        }

        public DataSet GetFormInfo(int idForm, object oContext)
        {
            // The form's definition as the magic forms read it: FORM, its renders (PD) and their validations,
            // behaviours, actions and action targets (PDURVA, PDURBV, PDURAC, PDURAT).
            DataSet dsForm = new DataSet();
            // The table names FORM and PD, and PD plus each RelatedSql key, are the names the
            // magic forms look up.
            AddTable(dsForm, BLData.Table("SELECT FORM.* FROM FORM WHERE FORM.idForm = @idForm", "@idForm", idForm), "FORM");
            // Renders come in their display order, so the form lays its fields out in that
            // sequence.
            AddTable(dsForm, BLData.Table(RenderSql + " WHERE RENDER.idForm = @idForm ORDER BY RENDER.rdrDisplayOrder", "@idForm", idForm), "PD");
            foreach (KeyValuePair<string, string> related in RelatedSql)
            {
                // Each related query joins through RENDER, so only rows belonging to this form's
                // renders are read.
                AddTable(dsForm, BLData.Table(related.Value + " WHERE RENDER.idForm = @idForm", "@idForm", idForm), "PD" + related.Key);
            }
            return dsForm;
        }

        public DataSet GetFormInfo(Guid guidForm, object oContext)
        {
            // The Guid is first turned into the form id, then the id overload builds the same set
            // of tables.
            return GetFormInfo(BLData.Int("SELECT idForm FROM FORM WHERE guidForm = @guidForm", "@guidForm", guidForm), oContext);
        }

        public DataTable GetRender(int idRender, string sTableName)
        {
            // Gives only RENDER's own columns, unlike GetRenderData, which adds the joined
            // attribute, fact, group and scope columns of RenderSql.
            DataTable render = BLData.Table("SELECT RENDER.* FROM RENDER WHERE RENDER.idRender = @idRender", "@idRender", idRender);
            render.TableName = sTableName;
            return render;
        }

        public DataTable GetRenderData(int idRender, string sTableName)
        {
            DataTable render = BLData.Table(RenderSql + " WHERE RENDER.idRender = @idRender", "@idRender", idRender);
            render.TableName = sTableName;
            return render;
        }

        public DataTable GetRenderRelatedData(int idRender, string sTableName, string sRelatedTable)
        {
            // An unknown suffix throws KeyNotFoundException from the dictionary. The table name is
            // the given name plus the suffix, so "PD" and "URVA" give "PDURVA", as in GetFormInfo.
            DataTable related = BLData.Table(RelatedSql[sRelatedTable] + " WHERE RENDER.idRender = @idRender", "@idRender", idRender);
            related.TableName = sTableName + sRelatedTable;
            return related;
        }

        public DataSet GetFavoritesComboData(string sSource, string sDisplayColumn, string sSurrogateKey, int idUser, int idEnt, int idRender)
        {
            // The entity rows the user keeps as favourites for the render (saved by CBLEntity.SaveFavoriteForUser),
            // read from the entity's own table and columns as the combo names them.
            DataSet favorites = new DataSet();
            List<object> parameters = new List<object>();
            // The favourite keys become named parameters in the IN list, collected into parameters
            // for the query.
            string ids = BLData.InList("key", BLData.Ids(CBLEntity.FavoriteCache(idUser, idEnt, idRender)), parameters);
            // The source table and the column names come from the caller as text and are written
            // into the statement. Only the key values are passed as parameters.
            AddTable(favorites, BLData.Table("SELECT " + sSurrogateKey + ", " + sDisplayColumn + " FROM " + sSource + " WHERE " + sSurrogateKey + " IN (" + ids + ")", parameters.ToArray()), sSource);
            return favorites;
        }

        public object SaveReturnURL(string sURL)
        {
            // As 049's CReturnURLDA: the URL's UTF-8 bytes in BARETURNURL.
            return BLData.Insert("INSERT INTO BARETURNURL(ReturnURL) VALUES (@ReturnURL)", "BAReturnURL", "idBAReturnURL", "@ReturnURL", System.Text.Encoding.UTF8.GetBytes(sURL));
        }

        public string GetReturnURL(int idReturnUrl)
        {
            DataRow row = BLData.Row("SELECT ReturnURL FROM BARETURNURL WHERE idBAReturnURL = @ReturnURL", "@ReturnURL", idReturnUrl);
            // No row gives null. A found row is decoded with the same UTF-8 encoding that
            // SaveReturnURL used.
            return row == null ? null : System.Text.Encoding.UTF8.GetString((byte[])row["ReturnURL"]);
        }

        #endregion

        #region Rules (081's CRuleEngine)

        public object processRule(string sCode, SUserFieldInfo fieldInfo, CUserFieldResponse fieldResponse, IScopeable scope, object apiWorkItem, string xPathBase, bool isScopeAllowed)
        {
            // Each rule overload passes its arguments unchanged to the same-named CRuleEngine
            // method and returns its result.
            return CRuleEngine.processRule(sCode, fieldInfo, fieldResponse, scope, apiWorkItem, xPathBase, isScopeAllowed);
        }

        public object processRule(Guid ruleGuid, string xpathBase, string xpathContext, object oCredential, bool bUseAsUpdateRule, object apiWorkItem, int idBaseEntity)
        {
            return CRuleEngine.processRule(ruleGuid, xpathBase, xpathContext, oCredential, bUseAsUpdateRule, apiWorkItem, idBaseEntity);
        }

        public object processRule(Guid ruleGuid, int idEnt, object oKeyValue, object oCredential, bool bUseAsUpdateRule, object apiWorkItem)
        {
            return CRuleEngine.processRule(ruleGuid, idEnt, oKeyValue, oCredential, bUseAsUpdateRule, apiWorkItem);
        }

        public object evalRule(Guid ruleGuid, int idEnt, object oKeyValue, object oCredential, object apiWorkItem)
        {
            return CRuleEngine.evalRule(ruleGuid, idEnt, oKeyValue, oCredential, apiWorkItem);
        }

        public object evalRule(Guid ruleGuid, IScopeable scope, string xpathBase, string xpathContext, object oCredential, object apiWorkItem, long idBaseEntity)
        {
            return CRuleEngine.evalRule(ruleGuid, scope, xpathBase, xpathContext, oCredential, apiWorkItem, idBaseEntity);
        }

        public object evalRule(string sCode, int idEnt, object oKeyValue, object oCredential)
        {
            return CRuleEngine.evalRule(sCode, idEnt, oKeyValue, oCredential);
        }

        #endregion

        /// <summary>
        /// Nothing is held, so disposing does nothing and using blocks around CItem cost nothing.
        /// </summary>
        public void Dispose()
        {
        }

        #region Form data

        /// <summary>A render with its attribute, extended properties, fact, group and scope item, as the magic forms read it.</summary>
        private const string RenderSql = "SELECT RENDER.*, RENDEREX.rdrXML, ATTRIB.attribName, ATTRIB.attribDisplayName, ATTRIB.attribDescription, ATTRIB.attribHelpText,"
            + " ATTRIB.attribType, ATTRIB.attribSrc, ATTRIB.attribAutoExtSrc, ATTRIB.idEnt, ATTRIB.idEntRelated, FACT.factName, RENDERGROUP.rdrGrpDisplayName, RENDERGROUP.guidRenderGroup,"
            + " BASCOPEITEMDEF.sidName, BASCOPEITEMDEF.sidDisplayName, BASCOPEITEMDEF.sidDescription, BASCOPEITEMDEF.sidHelpText, BASCOPEITEMDEF.sidDataType, BASCOPEITEMDEF.idEnt AS sidIdEnt"
            + " FROM RENDER LEFT JOIN ATTRIB ON ATTRIB.idAttrib = RENDER.idAttrib LEFT JOIN RENDEREX ON RENDEREX.idRender = RENDER.idRender"
            + " LEFT JOIN FACT ON FACT.idFact = RENDER.idFact LEFT JOIN RENDERGROUP ON RENDERGROUP.idRenderGroup = RENDER.idRenderGroup"
            + " LEFT JOIN BASCOPEITEMDEF ON BASCOPEITEMDEF.idScopeItemDef = RENDER.idScopeItemDef";

        /// <summary>The rows related to renders, by the suffix the magic forms give their tables (070's CachePrefix).</summary>
        private static readonly Dictionary<string, string> RelatedSql = new Dictionary<string, string>
        {
            { "URVA", "SELECT RENDERVALIDATION.* FROM RENDERVALIDATION INNER JOIN RENDER ON RENDER.idRender = RENDERVALIDATION.idRender" },
            { "URBV", "SELECT RENDERBEHAVIOUR.* FROM RENDERBEHAVIOUR INNER JOIN RENDER ON RENDER.idRender = RENDERBEHAVIOUR.idRender" },
            { "URAC", "SELECT RENDERACTION.* FROM RENDERACTION INNER JOIN RENDER ON RENDER.idRender = RENDERACTION.idRender" },
            { "URAT", "SELECT RENDERACTIONTARGET.* FROM RENDERACTIONTARGET INNER JOIN RENDERACTION ON RENDERACTION.idRenderAction = RENDERACTIONTARGET.idRenderAction INNER JOIN RENDER ON RENDER.idRender = RENDERACTION.idRender" }
        };

        private static void AddTable(DataSet dataSet, DataTable table, string name)
        {
            // A DataTable can belong to only one DataSet, and Tables.Add throws ArgumentException
            // otherwise, so a table that already has a set is copied first.
            if (table.DataSet != null)
            {
                table = table.Copy();
            }
            table.TableName = name;
            // Adding a second table with the same name throws DuplicateNameException, which is why
            // each caller gives a distinct name.
            dataSet.Tables.Add(table);
        }

        /// <summary>The process definition of the case's workflow (017).</summary>
        private static CProcessDefinition CaseProcess(int idCase)
        {
            // The case's own workflow id is used, so the definition is that of the version the
            // case runs on, not the active one.
            return CProcessDefinitionManager.GetExactProcessDefinition(BLData.Int("SELECT idWorkflow FROM WFCASE WHERE idCase = @idCase UNION SELECT idWorkflow FROM WFCASECL WHERE idCase = @idCase", "@idCase", idCase));
        }

        /// <summary>The case's data ("Case"): its row of the application's process entity, as the magic forms load it (035).</summary>
        private DataSet AddCaseData(DataSet dsCase, int idCase)
        {
            // The entity is named by the case's application and keyed by the case id, so the Case
            // table holds that case's row.
            CEntity entity = CEntityManager.GetEntity(GetCaseAppName(idCase), idCase);
            entity.FillSchema = true;
            // The entity's table is renamed "Case" before it joins the form tables.
            AddTable(dsCase, entity.GetDataTable(), "Case");
            return dsCase;
        }

        /// <summary>
        /// The tasks users work on (the types 017's task lists take) of a workflow, a process or an
        /// application (each when given), of the given version or else of the active ones.
        /// </summary>
        internal static DataTable TaskList(int idWorkflow, int idWFClass, int idApplication, string version)
        {
            // parameters holds name and value pairs in turn, as BLData.Table takes them.
            List<object> parameters = new List<object>();
            string sql = "SELECT T.idTask, T.tskName, T.tskDisplayName, T.guidTask, T.idTaskType, T.tskMobileAccess, W.idWorkflow, W.wfVersion, WC.idWfClass, WC.wfClsName,"
                + " WC.wfClsDisplayName, WC.guidWFClass, C.idApplication, A.appDisplayName FROM TASK T INNER JOIN WORKFLOW W ON T.idWorkflow = W.idWorkflow"
                + " INNER JOIN WFCLASS WC ON W.idWFClass = WC.idWfClass INNER JOIN CATEGORY C ON C.idCategory = WC.idCategory INNER JOIN APPLICATION A ON A.idApplication = C.idApplication"
                + " WHERE T.idTaskType IN (2,21,39,43,23,12)";
            // idWorkflow wins over version, and version wins over the active flag. For example,
            // TaskList(0, 7, 0, null) lists the tasks of process 7's active versions.
            if (idWorkflow > 0)
            {
                sql += " AND W.idWorkflow = @idWorkflow";
                parameters.AddRange(new object[] { "@idWorkflow", idWorkflow });
            }
            else if (!string.IsNullOrEmpty(version))
            {
                sql += " AND W.wfVersion = @wfVersion";
                parameters.AddRange(new object[] { "@wfVersion", version });
            }
            else
            {
                sql += " AND W.wfActive = 1";
            }
            // The process and application filters are added with AND to whichever version rule was
            // chosen.
            if (idWFClass > 0)
            {
                sql += " AND WC.idWfClass = @idWfClass";
                parameters.AddRange(new object[] { "@idWfClass", idWFClass });
            }
            if (idApplication > 0)
            {
                sql += " AND C.idApplication = @idApplication";
                parameters.AddRange(new object[] { "@idApplication", idApplication });
            }
            return BLData.Table(sql, parameters.ToArray());
        }

        #endregion

        #region Item count

        /// <summary>The due-date states of the home page's folders, with the grouping names it reads.</summary>
        private static readonly Dictionary<ETaskState, string> Groupings = new Dictionary<ETaskState, string>
        {
            { ETaskState.ExtendedExpired, "6-VENCIDO EXTENDIDO" },
            { ETaskState.Expired, "1-VENCIDO" },
            { ETaskState.ExpiresToday, "2-HOY" },
            { ETaskState.ExpiresInTheFuture, "7-FUTURO" }
        };

        private static XmlElement Element(XmlElement parent, string folderName, string grouping, string count)
        {
            // Every node, folder or root, is an "element" with the same four attributes. Folders
            // overwrite Id afterwards.
            XmlElement element = (XmlElement)parent.AppendChild(parent.OwnerDocument.CreateElement("element"));
            element.SetAttribute("Id", "0");
            element.SetAttribute("FonderName", folderName);
            element.SetAttribute("Grouping", grouping);
            element.SetAttribute("count", count);
            return element;
        }

        internal static int UrgentCount(Dictionary<string, int> counts)
        {
            int expired, extendedExpired;
            // TryGetValue leaves 0 when a state is missing, so {"Expired": 4} with no
            // ExtendedExpired key gives 4. The keys are the enum names.
            counts.TryGetValue(ETaskState.Expired.ToString(), out expired);
            counts.TryGetValue(ETaskState.ExtendedExpired.ToString(), out extendedExpired);
            return expired + extendedExpired;
        }

        #endregion
    }
}
