using System;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Defs;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.DA.AppTablesSchema;
using PrireNor.Rules.BusinessPolicies;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using PrireNor.WorkPortal.ExceptionManagement;
using PrireNor.WorkPortal.ValueObject;
using System.Data;
using System.Linq;
using System.Text;
using Prirenor.UtilCommon;

using Prirenor.Metadata.BusinessRules.Vocabularies;

namespace PrireNor.WorkPortal.DA
{
    /// <summary>
    /// Prirenor WorkPortal Folder Data Access
    /// To use with MyWork controller
    /// This dac concentrate all MyWork methods
    /// </summary>
    public class CFolderDA
    {
        #region Constructors

        public CFolderDA()
        {
        }

        #endregion

        #region Public Methods 

          /// <summary>
        /// Get all Data Dictionaries basic Data Path.
        /// </summary>
        /// <returns/>
        public ArrayList GetFolderDataDictionary()
        {
            //Gets all the definitions.
            List<DefinitionJson> lDef = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetAllDefinitions();
            //Creates an array list to return..
            ArrayList arrayFolderData = new ArrayList();

            //Valida si el XPath pertenece a un Workflows.
            // Validates if the XPath belongs to a workflows.
            foreach (DefinitionJson defi in lDef)
            {                
                // The definitions from GetAllDefinitions are fetched again by id, so the checks
                // below run on the full definition.
                DefinitionJson defiFull = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetDefinition(defi.Id.Value);
                // Keeps only process-use data definitions. Paths containing "(" are left out.
                if (defiFull.DefinitionType == EDefinitionType.XPath && defiFull.Use == EDestinationUse.Get && !defiFull.XPath.Xpath.Contains("("))  
                {
                    var root = defiFull.XPath.Xpath;
                    // Anything from "##" onward is cut off to get the vocabulary root. For
                    // example, "a/b##c" becomes "a/b".
                    if (defiFull.XPath.Xpath.Contains("##"))
                    {
                        root = defiFull.XPath.Xpath.Remove(defiFull.XPath.Xpath.IndexOf("##"));
                    }
                    DefinitionJson defVoc = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetDefinition(root);
                    // Only definitions whose root vocabulary is marked system, or has no system
                    // flag at all, are listed.
                    if (!defVoc.IsSystem.HasValue || defVoc.IsSystem.Value)
                    {
                        int idApplication;
                        int idWfClass;
                        //Obtains the ids.
                        GetApplicationId(defiFull.ParentId.Value, out idApplication, out idWfClass);
                        //Creates the query data.
                        WPQueryDataDictionary queryData = new WPQueryDataDictionary();
                        queryData.setId(defiFull.Id.Value);
                        queryData.setIdApplication(idApplication);
                        queryData.setIdWfClass(idWfClass);
                        queryData.setExpressionDataType(defiFull.DataType.Value);
                        queryData.setPath(defiFull.XPath.Xpath);
                        queryData.setDisplayName(defiFull.DisplayName);
                        //Save it in the Array List.
                        arrayFolderData.Add(queryData);
                    }
                }

            }

            //Returns the result.
            return arrayFolderData;
        }

        /// <summary>
        /// Obtains the idWfClass and idApplication with the parentid.
        /// </summary>
        /// <param name="idParent">Parent Id.</param>
        /// <param name="idApplication">Application id - out.</param>
        /// <param name="idWfClass">idWfClass - out.</param>
        private void GetApplicationId(System.Guid idParent, out int idApplication, out int idWfClass)
        {
            //Initializes the ids.
            idApplication = idWfClass = -1;
            // Climbs from the definition through its context chain until the id is no longer a
            // context. An exception while reading a context stops the climb at the last id
            // reached.
            while (ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.ExistsContext(idParent))
            {
                try
                {
                        ContextVocabularyJson context = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetContext(idParent);
                        idParent = context.ParentId.Value;   
                }
                catch
                {
                    break;
                }
            }
            // The vocabulary's parent is taken as either a workflow GUID or an application GUID.
            // When the vocabulary has no parent, both ids stay -1.
            VocabularyJson voc = ServiceLocator.GlobalLazyComponentForLegacyCode<IWebAppPolicyManager>.Service.GetVocabulary(idParent);
            if (!voc.ParentId.HasValue)
                return;
            else
                idParent  = voc.ParentId.Value;
            //Obtains the items.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider())
            {
                dataProvider.AddParameter("@guidWorkflow", idParent.ToString());

                //Queries the workflow.
                int idWorkflow = UtilCommons.NullToInt(dataProvider.RunQueryScalar("SELECT idWorkflow FROM WORKFLOW WHERE guidWorkflow = @guidWorkflow"), -1);
                // The workflow path only runs when the scalar converts to something other than -1.
                // A null (no row) is read as -1, so a missing workflow skips
                // this branch.
                if (idWorkflow != -1)
                {
                    //Queries the Wfclass
                    int idWfClassTmp = Convert.ToInt32(dataProvider.RunQueryScalar("SELECT WFCLASS.idWfClass FROM WORKFLOW INNER JOIN WFCLASS ON WORKFLOW.idWfClass = WFCLASS.idWfClass WHERE WORKFLOW.idWorkflow = " + idWorkflow));
                    //Queries the category
                    int idCategory = Convert.ToInt32(dataProvider.RunQueryScalar("SELECT CATEGORY.idCategory FROM CATEGORY INNER JOIN WFCLASS ON Category.idCategory = WFCLASS.idCategory WHERE WFCLASS.idWfClass = " + idWfClassTmp));
                    //Queries the application
                    idApplication = Convert.ToInt32((dataProvider.RunQueryScalar("SELECT APPLICATION.idApplication FROM APPLICATION INNER JOIN CATEGORY ON APPLICATION.idApplication = CATEGORY.idApplication WHERE CATEGORY.idCategory = " + idCategory)));
                }

                //Checks that idApplication is valid
                if (idApplication == -1)
                {
                    dataProvider.AddParameter("@guidApplication", idParent.ToString());

                    var result = dataProvider.RunQueryScalar("SELECT idApplication FROM APPLICATION WHERE guidApplication = @guidApplication");
                    if (result != null && result != DBNull.Value)
                    {
                        idApplication = int.Parse(result.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Obtains the task state data hashtable.
        /// </summary>
        /// <returns>Task state data hashtable.</returns>
        public Hashtable GetTaskStateData()
        {
            // The keys are fixed strings, and the display texts come from resources with English
            // fallbacks.
            Hashtable hsTemp = new Hashtable();
            
            //Insert the items.
            hsTemp.Add("Expired", CResources.GetResourceString("WPSmartFoldersFilterConfigExpiredCases", "Expired"));
            hsTemp.Add("ExpiresToday", CResources.GetResourceString("WPSmartFoldersFilterConfigTodayCases", "Today Expiration Cases"));
            hsTemp.Add("ExpiresInTheFuture", CResources.GetResourceString("WPSmartFoldersFilterConfigFutureCases", "Expires in the Future"));
            //Return the hasthable.
            return hsTemp;
        }

        /// <summary>
        /// Obtains the internal data.
        /// </summary>
        /// <param name="sInternal">Internal data name.</param>
        /// <param name="idApplication">Application id.</param>
        /// <returns>Hashtable with the data.</returns>
        public Hashtable GetInternalData(String sInternal, int idApplication)
        {
            //Load options based on the kind of data requested.
            switch (sInternal)
            {
                // The code compares sInternal case-sensitively. Any value that is not listed
                // throws WorkPortalException.
                case "IDAPPLICATION":
                    return GetInternalComboData("APPLICATION","idApplication","appDisplayName",string.Empty);
                case "IDCATEGORY":
                    // idApplication is added to the SQL text as an integer, which limits
                    // categories to that application.
                    return GetInternalComboData("CATEGORY", "idCategory", "catDisplayName", "WHERE idApplication = " + idApplication);
                case "IDWFCLASS":
                    // Workflow classes are tied to an application only through their category.
                    return GetInternalComboData("WFCLASS", "idWfClass", "wfClsDisplayName", "INNER JOIN CATEGORY ON CATEGORY.idCategory=WFCLASS.idCategory WHERE idApplication=" + idApplication);
                case "TASKSTATE":
                    return this.GetTaskStateData();
                default:
                    throw new WorkPortalException(WorkPortalException.ENumberError.EX_WP_INTERNAL_FIELD_IS_NOT_SUPPORTED, "Internal Field is not supported");
            }
        }
        /// <summary>
        /// Gets the internal data.
        /// </summary>
        /// <param name="sInternal">The s internal.</param>
        /// <param name="idApplication">The id application.</param>
        /// <returns></returns>
        public List<Tuple<int,Guid,string>> GetGuidInternalData(String sInternal, int idApplication)
        {
            var results = new List<Tuple<int,Guid,string>>();
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            string sql ="";
            //Load options based on the kind of data requested.
            switch (sInternal)
            {
                case "IDAPPLICATION":
                    sql = "SELECT idApplication, guidApplication, appDisplayName FROM APPLICATION";
                    // Each branch returns Tuple(id, guid, display name). The application branch
                    // parses the GUID from its string form, while the category and workflow-class
                    // branches cast the column value straight to Guid.
                    var tableApp = dataProvider.RunQuery(sql, "Data").Tables["Data"];
                    results.AddRange(tableApp.Rows.Cast<DataRow>().Select(row => new Tuple<int,Guid,string>((int)row["idApplication"], new Guid(row["guidApplication"].ToString()), row["appDisplayName"].ToString())));
                    break;
                case "IDCATEGORY":
                    sql = string.Format("SELECT idCategory, guidCategory, catDisplayName FROM CATEGORY WHERE idApplication = {0}", idApplication);
                    var tableCategory = dataProvider.RunQuery(sql, "Data").Tables["Data"];
                    results.AddRange(tableCategory.Rows.Cast<DataRow>().Select(row => new Tuple<int, Guid, string>((int)row["idCategory"], (Guid)row["guidCategory"], row["catDisplayName"].ToString())));
                    break;
                case "IDWFCLASS":
                    sql = string.Format("SELECT idWfClass, guidWFClass, wfClsDisplayName FROM WFCLASS JOIN CATEGORY ON (CATEGORY.idCategory = WFCLASS.idCategory) WHERE idApplication = {0}", idApplication);
                    var tableWfClass = dataProvider.RunQuery(sql, "Data").Tables["Data"];
                    results.AddRange(tableWfClass.Rows.Cast<DataRow>().Select(row => new Tuple<int, Guid, string>((int)row["idWfClass"], (Guid)row["guidWFClass"], row["wfClsDisplayName"].ToString())));    
                    break;
                case "TASKSTATE":
                    var states = this.GetTaskStateData();
                    // The task-state entries use string keys, so a cast to int here throws
                    // InvalidCastException when this branch runs.
                    results.AddRange(states.Cast<DictionaryEntry>().Select(row => new Tuple<int, Guid, string>((int)row.Key, Guid.Empty, row.Value.ToString())));
                    break;
                default:
                    throw new WorkPortalException(WorkPortalException.ENumberError.EX_WP_INTERNAL_FIELD_IS_NOT_SUPPORTED, "Internal Field is not supported");
            }
            return results;
        }

        /// <summary>
        /// The table, column names and extra clause are placed into the SELECT as raw text.
        /// sAdditionalQuery may be empty, which gives a plain full-table select.
        /// </summary>
        protected Hashtable GetInternalComboData(string sTable, string sId, string sDisplayName, string sAdditionalQuery)
        {
            //Creates the data provider.
            var doProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Get the user data using the data readear.
            var data = doProvider.RunQuery(string.Format("SELECT {0},{1} FROM {2} {3}",
                                                                new object[]{
                                                                     sId,
                                                                     sDisplayName,
                                                                     sTable,
                                                                     sAdditionalQuery
                                                                     }), "Data").Tables["Data"];
            //Create the hastable.
            return ValueObjectUtil.CreateComboHashTable(data);
        }

        /// <summary>
        /// Get Wowkportal Queries, included the system queries.
        /// </summary>
        /// <returns></returns>
        public ArrayList GetWPQueries(int idUser)
        {
            // The result holds this user's visible queries first, followed by system queries the
            // user has no copy of.
            ArrayList arrayQueries = new ArrayList();

            //Creates the data provider.
            var doProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Gets the query table.
            var tableQueries = doProvider.RunQuery("SELECT * FROM BAWPQUERY WHERE idUser = " + idUser, "BAWPQUERY").Tables["BAWPQUERY"];

            ArrayList arraySystemQueries = new ArrayList();

            //Run the data reader getting all the queries.
            foreach (DataRow oDataRow in tableQueries.Rows)
            {
                //Adds the query.
                WPQueryTO oQuery = GetWPQuery(Convert.ToInt32(oDataRow["idBAWPQuery"]));
                if (!oQuery.isDeleted())
                {
                    // Hides a user query when the same user has another row that points to it
                    // through idSystemQuery and is marked deleted (deleted = 1).
                    if (tableQueries.Select("idUser = " + idUser + " and idSystemQuery = " + oQuery.getId() + " and deleted = 1").Length == 0)
                    {
                        arrayQueries.Add(oQuery);
                    }
                }
                //Saves the id system query.
                if (oQuery.getIdSystemQuery() != -1)
                    arraySystemQueries.Add(oQuery.getIdSystemQuery());
            }

            //Obtains all the system queries
            tableQueries = doProvider.RunQuery("SELECT idBAWPQuery FROM BAWPQUERY WHERE idBAWPQuery < 10000", "BAWPQUERY").Tables["BAWPQUERY"];
            //Run the data reader to get all the system queries.
            foreach (DataRow oDataRow in tableQueries.Rows)
            {
                //Adds the query.
                WPQueryTO oQuery = GetWPQuery(Convert.ToInt32(oDataRow["idBAWPQuery"]));
                //Checks if the query was already added.
                if (!arraySystemQueries.Contains(oQuery.getId()))
                {
                    // The name suggests "add", but this flag is true when the query is already in
                    // the list. It is a duplicate check, and the query is appended only while it
                    // stays false.
                    bool add = false;
                    foreach (Object oQueryIns in arrayQueries)
                    {
                        if (((WPQueryTO)oQueryIns).getId() == oQuery.getId())
                        {
                            add = true;
                            break;
                        }
                    }
                    if (!add)
                        if (!oQuery.isDeleted())
                            arrayQueries.Add(oQuery);
                }
            }

            // A system query the user both owns and references is not added again.
            return arrayQueries;
        }

        /// <summary>
        /// Get a list of all the cases that are included in a custom folder.
        /// </summary>
        /// <param name="idCustomFolder">Custom Folder id.</param>
        /// <returns>List with the results.</returns>
        public ArrayList GetWPFolderCases(int idCustomFolder)
        {
            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Gets the cases.
            var casesTable = dataProvider.RunQuery("SELECT DISTINCT(idCase) idCase FROM BAWPFOLDERCASE WHERE idBAWPFolder = " + idCustomFolder, "BAWPFOLDERCASE").Tables["BAWPFOLDERCASE"];
            //Creates the list.
            var results = new ArrayList();
            //Loops the result set
            foreach (DataRow row in casesTable.Rows)
                results.Add(Convert.ToInt32(row["idCase"]));
            //Return the results.
            return results;
        }

        /// <summary>
        /// Obtains a WP Folder using it's id.
        /// </summary>
        /// <param name="idWPFolder">Custom Folder Id</param>
        /// <returns>Folder requested.</returns>
        public WPFolderTO GetWPFolder(int idWPFolder)
        {
            // Stays null when no folder row exists, and callers listing folders add that null to
            // their list as is.
            WPFolderTO folder = null;
            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Runs the query.
            var folderTable = dataProvider.RunQuery("SELECT * FROM BAWPFOLDER WHERE idBAWPFolder = " + idWPFolder, "BAWPFOLDER").Tables["BAWPFOLDER"];
            //Checks if some folder was found.
            if (folderTable.Rows.Count > 0)
            {
                //Get user id
                int idUser = ValueObjectUtil.DBGetIntegerValue(folderTable.Rows[0], "idUser");

                //Creates folder
                folder = new WPFolderTO();
                folder.setIdUser(idUser);
                folder.setId(idWPFolder);
                folder.setIdParent(ValueObjectUtil.DBGetIntegerValue(folderTable.Rows[0], "idBAWPParentFolder"));
                folder.setName(ValueObjectUtil.DBGetStringValue(folderTable.Rows[0], "WPFolderName"));

                // Get Cases Count
                StringBuilder query = new StringBuilder();
                // Counts distinct open cases in the folder that have no access restriction, or
                // whose open-case access list includes this user.
                query.Append(" SELECT  COUNT(DISTINCT(WFCASE.IDCASE)) FROM BAWPFOLDERCASE ");
                query.Append("INNER JOIN VWBA_WFE_WFCASE WFCASE ");
                query.Append("ON WFCASE.idCase = BAWPFOLDERCASE.idCase  ");
                query.Append("LEFT JOIN BACASEACCESSOPEN ON BACASEACCESSOPEN.idCaseAccess = WFCASE.idCaseAccess ");
                query.Append("WHERE (WFCASE.idCaseAccess IS NULL OR BACASEACCESSOPEN.idUser = ");
                query.Append(idUser);
                query.Append(" )  AND ");
                query.Append("idBAWPFolder = ");
                query.Append(idWPFolder);
                int cantOpenCases = Convert.ToInt32(dataProvider.RunQueryScalar(query.ToString()));

                // The same count again, this time over closed cases and the closed-case access
                // table. The folder counter is the sum of the two.
                StringBuilder queryClosedCases = new StringBuilder();
                queryClosedCases.Append(" SELECT  COUNT(DISTINCT(WFCASE.IDCASE)) FROM BAWPFOLDERCASE ");
                queryClosedCases.Append("INNER JOIN VWBA_WFE_WFCASECL WFCASE ");
                queryClosedCases.Append("ON WFCASE.idCase = BAWPFOLDERCASE.idCase  ");
                queryClosedCases.Append("LEFT JOIN BACASEACCESS ON BACASEACCESS.idCaseAccess = WFCASE.idCaseAccess ");
                queryClosedCases.Append("WHERE (WFCASE.idCaseAccess IS NULL OR BACASEACCESS.idUser = ");
                queryClosedCases.Append(idUser);
                queryClosedCases.Append(" )  AND ");
                queryClosedCases.Append("idBAWPFolder = ");
                queryClosedCases.Append(idWPFolder);
                int cantClosedCases = Convert.ToInt32(dataProvider.RunQueryScalar(queryClosedCases.ToString()));

                // A case counted in both the open and closed views is counted twice in this sum.
                folder.setCasesCounter(cantOpenCases + cantClosedCases);                
            }

            return folder;
        }

        /// <summary>
        /// Get WP Folders.
        /// </summary>
        /// <param name="idUser">User id.</param>
        /// <returns>List of folders.</returns>
        public ArrayList GetWPFolders(int idUser)
        {
            ArrayList arrayFolders = new ArrayList();

            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Get the folder ids.
            var foldersId = dataProvider.RunQuery("SELECT idBAWPFolder FROM BAWPFOLDER WHERE idUser = " + idUser, "BAWPFOLDER").Tables["BAWPFOLDER"];
            //loops the results.
            foreach (DataRow row in foldersId.Rows)
            {
                int idWPFolder = Convert.ToInt32(row["idBAWPFolder"]);

                // Runs one GetWPFolder call per folder, so each folder costs three queries.
                arrayFolders.Add(this.GetWPFolder(idWPFolder));
            }

            //Returns the array.
            return arrayFolders;
        }

        /// <summary>
        /// Get WP folders for a specific case
        /// </summary>
        /// <param name="idCase"></param>
        /// <returns>List of folders.</returns>
        public ArrayList GetWPFoldersByCase(int idCase)
        {
            ArrayList results = new ArrayList();

            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();

            //Get the folder ids.
            var foldersDataSet = dataProvider.RunQuery("SELECT idBAWPFolder FROM BAWPFOLDERCASE WHERE IDCASE = " + idCase, "BAWPFOLDER").Tables["BAWPFOLDER"];

            //loops the results.
            foreach (DataRow row in foldersDataSet.Rows)
            {
                int idWPFolder = Convert.ToInt32(row["idBAWPFolder"]);

                // A folder holding the same case more than once appears once per row here.
                results.Add(this.GetWPFolder(idWPFolder));
            }

            //Returns the array.
            return results;
        }

        /// <summary>
        /// Get WPQueries data for a specific query id.
        /// </summary>
        /// <param name="idParentQuery">Query id whose children are to look for.</param>
        /// <returns>List with the children queries.</returns>
        public ArrayList GetWPChildrenQueries(int idParentQuery)
        {
            ArrayList arrayQueries = new ArrayList();

            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Runs the query.
            var queriesDataSet = dataProvider.RunQuery("SELECT idBAWPQuery FROM BAWPQUERY WHERE idParentQuery = " + idParentQuery, "BAWPQUERY").Tables["BAWPQUERY"];
            //Loops the result set
            foreach (DataRow row in queriesDataSet.Rows)
                arrayQueries.Add(Convert.ToInt32(row["idBAWPQuery"]));

            //Returns the array.
            return arrayQueries;
        }

        /// <summary>
        /// Gets a query using its id.
        /// </summary>
        /// <param name="idQuery">Query id to be retrieved.</param>
        /// <returns>WPQueryTO with the requested object.</returns>
        public WPQueryTO GetWPQuery(int idQuery)
        {
            // When no row matches, an empty WPQueryTO is returned with its default values instead
            // of null.
            WPQueryTO query = new WPQueryTO();
            //Creates a data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Get the query information.
            var tableQueries = dataProvider.RunQuery("SELECT * FROM BAWPQUERY WHERE idBAWPQuery = " + idQuery, "BAWPQUERY").Tables["BAWPQUERY"];
            //Checks if some value was found.
            if (tableQueries.Rows.Count > 0)
            {
                query.setId(idQuery);
                query.setIdParent(ValueObjectUtil.DBGetIntegerValue(tableQueries.Rows[0], "idParentQuery"));
                query.setIdSystemQuery(ValueObjectUtil.DBGetIntegerValue(tableQueries.Rows[0], "idSystemQuery"));
                query.setIdApplication(ValueObjectUtil.DBGetIntegerValue(tableQueries.Rows[0],"idApplication"));
                query.setIdUser(ValueObjectUtil.DBGetIntegerValue(tableQueries.Rows[0], "idUser"));
                query.setMonths(ValueObjectUtil.DBGetIntegerValue(tableQueries.Rows[0], "WPQueryMonths"));
                query.setDays(ValueObjectUtil.DBGetIntegerValue(tableQueries.Rows[0], "WPQueryDays"));
                query.setName(ValueObjectUtil.DBGetStringValue(tableQueries.Rows[0], "WPQueryName"));
                query.setOpenCases(Convert.ToBoolean(tableQueries.Rows[0]["WPQueryOpenCases"]));
                query.setCurrentCases(Convert.ToBoolean(tableQueries.Rows[0]["WPQueryCurrentCases"]));
                // Only the value 1 counts as deleted. Any other value, including a missing one,
                // reads as not deleted.
                query.setDeleted(ValueObjectUtil.DBGetIntegerValue(tableQueries.Rows[0], "deleted") == 1 ? true : false);

                //Get the process data
                var tableData = dataProvider.RunQuery("SELECT * FROM BAWPQUERYPROCESSDATA WHERE idBAWPQuery = " + idQuery, "BAWPQUERYPROCESSDATA").Tables["BAWPQUERYPROCESSDATA"];
                foreach (DataRow oRow in tableData.Rows)
                {
                    WPQueryProcessDataTO oDataTO = new WPQueryProcessDataTO();
                    oDataTO.setIdWPQuery(idQuery);
                    oDataTO.setId(ValueObjectUtil.DBGetIntegerValue(oRow, "idBAWPQueryProcessData"));
                    // DBGetStringValue is used because CustomData can be DBNull.
                    oDataTO.setCustomData(ValueObjectUtil.DBGetStringValue(oRow, "CustomData"));// UTIL.DB function should be used becuase of the possible DBNULL value
                    oDataTO.setIdApplication(ValueObjectUtil.DBGetIntegerValue(oRow, "idApplication"));
                    oDataTO.setIdCategory(ValueObjectUtil.DBGetIntegerValue(oRow, "idCategory"));
                    oDataTO.setIdWfClass(ValueObjectUtil.DBGetIntegerValue(oRow, "idWfClass"));
                    oDataTO.setInternalName(ValueObjectUtil.DBGetStringValue(oRow, "internalName"));

                    query.getProcessData().Add(oDataTO);
                }

                //Get the business data
                tableData = dataProvider.RunQuery("SELECT * FROM BAWPQUERYBUSINESSDATA WHERE idBAWPQuery = " + idQuery, "BAWPQUERYBUSINESSDATA").Tables["BAWPQUERYBUSINESSDATA"];
                foreach (DataRow oRow in tableData.Rows)
                {
                    WPQueryBusinessDataTO oDataTO = new WPQueryBusinessDataTO();
                    oDataTO.setIdWPQuery(idQuery);
                    oDataTO.setId(ValueObjectUtil.DBGetIntegerValue(oRow, "idBAWPQueryBusinessData"));
                    oDataTO.setIdBADefinition( ValueObjectUtil.DBGetGuidValue(oRow,"idBADefinition"));
                    oDataTO.setCustomValue(ValueObjectUtil.DBGetStringValue(oRow,"CustomValue"));

                    query.getBusinessData().Add(oDataTO);
                }
            }

            return query;
        }

        /// <summary>
        /// Saves the wpQueryProcessData.
        /// </summary>
        /// <param name="oWPQueryProcessData">wpQueryData to add or save</param>
        public void SaveWPQueryProcessData(WPQueryProcessDataTO oWPQueryProcessData)
        {
            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            StringBuilder strSQL = new StringBuilder();

            // A deleted item that was never saved (id -1) needs no SQL and is skipped.
            if (oWPQueryProcessData.getDeleted())
            {
                if (oWPQueryProcessData.getId() != -1)
                {
                    strSQL.Append("DELETE FROM BAWPQUERYPROCESSDATA WHERE idBAWPQueryProcessData=" + oWPQueryProcessData.getId());
                    dataProvider.RunQuery(strSQL.ToString());
                }
            }
            else
            {
                // An id of -1 marks a new row. After the insert, the generated identity is written
                // back into the same object.
                if (oWPQueryProcessData.getId() == -1)
                {
                    strSQL.Append("INSERT INTO BAWPQUERYPROCESSDATA (idBAWPQuery,internalName,idApplication,idWfClass,idCategory,CustomData)");
                    // The placeholders are positional, so the AddParameter calls below must keep
                    // the same order as the column list.
                    strSQL.Append("VALUES(?,?,?,?,?,?)");
                    dataProvider.AddParameter("idBAWPQuery", EDataType.NVarChar, 100, ValueObjectUtil.DBGetIntegerValue(oWPQueryProcessData.getIdWPQuery()));
                    dataProvider.AddParameter("internalName", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPQueryProcessData.getInternalName()));
                    dataProvider.AddParameter("idApplication", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQueryProcessData.getIdApplication()));
                    dataProvider.AddParameter("idWfClass", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQueryProcessData.getIdWfClass()));
                    dataProvider.AddParameter("idCategory", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQueryProcessData.getIdCategory()));
                    dataProvider.AddParameter("CustomData", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPQueryProcessData.getCustomData()));
                    oWPQueryProcessData.setId(dataProvider.RunInsertIdentity(strSQL.ToString(), new AppTableIdentity("BAWPQueryProcessData", "idBAWPQueryProcessData")));
                }
                else
                {
                    strSQL.Append("UPDATE BAWPQUERYPROCESSDATA ");
                    strSQL.Append("SET internalName=?,idApplication=?,idWfClass=?,idCategory=?,CustomData=? ");
                    // The key parameter is added last to match the WHERE placeholder.
                    strSQL.Append("WHERE idBAWPQueryProcessData=?");
                    dataProvider.AddParameter("internalName", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPQueryProcessData.getInternalName()));
                    dataProvider.AddParameter("idApplication", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQueryProcessData.getIdApplication()));
                    dataProvider.AddParameter("idWfClass", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQueryProcessData.getIdWfClass()));
                    dataProvider.AddParameter("idCategory", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQueryProcessData.getIdCategory()));
                    dataProvider.AddParameter("CustomData", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPQueryProcessData.getCustomData()));
                    dataProvider.AddParameter("idBAWPQueryProcessData", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQueryProcessData.getId()));
                    dataProvider.RunQuery(strSQL.ToString());
                }
            }
        }

        /// <summary>
        /// Saves the wpQueryBusinessData.
        /// </summary>
        /// <param name="oWPQueryBusinessData">wpQueryBusinessData to add or save.</param>
        public void SaveWPQueryBusinessData(WPQueryBusinessDataTO oWPQueryBusinessData)
        {
            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            StringBuilder strSQL = new StringBuilder();

            if (oWPQueryBusinessData.getDeleted())
            {
                if (oWPQueryBusinessData.getId() != -1)
                {
                    strSQL.Append("DELETE FROM BAWPQUERYBUSINESSDATA WHERE idBAWPQueryBusinessData=" + oWPQueryBusinessData.getId());
                    dataProvider.RunQuery(strSQL.ToString());
                }
            }
            else
            {
                if (oWPQueryBusinessData.getId() == -1)
                {
                    strSQL.Append("INSERT INTO BAWPQUERYBUSINESSDATA (idBAWPQuery,idBADefinition,CustomValue)");
                    // The parameter order must match the column list: query, definition, value.
                    strSQL.Append("VALUES(?,?,?)");
                    dataProvider.AddParameter("idBAWPQuery", EDataType.NVarChar, 100, ValueObjectUtil.DBGetIntegerValue(oWPQueryBusinessData.getIdWPQuery()));
                    dataProvider.AddParameter("idBADefinition", EDataType.Guid, 4, ValueObjectUtil.DBGetGuidValue(oWPQueryBusinessData.getIdBADefinition() ));
                    dataProvider.AddParameter("CustomValue", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPQueryBusinessData.getCustomValue()));
                    oWPQueryBusinessData.setId(dataProvider.RunInsertIdentity(strSQL.ToString(), new AppTableIdentity("BAWPQueryBusinessData", "idBAWPQueryBusinessData")));
                }
                else
                {
                    strSQL.Append("UPDATE BAWPQUERYBUSINESSDATA ");
                    strSQL.Append("SET idBADefinition=?,CustomValue=? ");
                    strSQL.Append("WHERE idBAWPQueryBusinessData=?");
                    dataProvider.AddParameter("idBADefinition", EDataType.Guid, 4, ValueObjectUtil.DBGetGuidValue(oWPQueryBusinessData.getIdBADefinition()));
                    dataProvider.AddParameter("CustomValue", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPQueryBusinessData.getCustomValue()));
                    dataProvider.AddParameter("idBAWPQueryBusinessData", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQueryBusinessData.getId()));
                    dataProvider.RunQuery(strSQL.ToString());
                }
            }
        }

        /// <summary>
        /// Saves the WPFolder.
        /// </summary>
        /// <param name="oWPFolder">WPFolder to add or save</param>
        public void SaveWPFolder(WPFolderTO oWPFolder)
        {
            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            StringBuilder strSQL = new StringBuilder();

            // An id of -1 inserts a new folder and stores the new identity on the object. Any
            // other id updates that folder row.
            if (oWPFolder.getId() == -1)
            {
                strSQL.Append("INSERT INTO BAWPFOLDER (idBAWPParentFolder,WPFolderName,idUser)");
                strSQL.Append("VALUES(?,?,?)");
                dataProvider.AddParameter("idBAWPParentFolder", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPFolder.getIdParent()));
                dataProvider.AddParameter("WPFolderName", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPFolder.getName()));
                dataProvider.AddParameter("idUser", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPFolder.getIdUser()));
                oWPFolder.setId(dataProvider.RunInsertIdentity(strSQL.ToString(), new AppTableIdentity("BAWPFolder", "idBAWPFolder")));
            }
            else
            {
                strSQL.Append("UPDATE BAWPFOLDER ");
                strSQL.Append("SET idBAWPParentFolder = ?,WPFolderName=?,idUser=? ");
                // The folder id is added last to match the WHERE placeholder.
                strSQL.Append("WHERE idBAWPFolder=?");
                dataProvider.AddParameter("idBAWPParentFolder", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPFolder.getIdParent()));
                dataProvider.AddParameter("WPFolderName", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPFolder.getName()));
                dataProvider.AddParameter("idUser", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPFolder.getIdUser()));
                dataProvider.AddParameter("idBAWPFolder", EDataType.Int, 4, oWPFolder.getId());
                dataProvider.RunQuery(strSQL.ToString());
            }
        }

        /// <summary>
        /// Delete custom folder and all the related entities.
        /// </summary>
        /// <param name="idCustomFolder">Id of CustomFolder.</param>
        public void DeleteWPCustomFolder(int idCustomFolder)
        {
            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Get the children folder ids.
            var tableFolders = dataProvider.RunQuery(string.Format("SELECT idBAWPFolder FROM BAWPFOLDER WHERE idBAWPParentFolder = {0}", idCustomFolder), "BAWPFOLDER").Tables["BAWPFOLDER"];
            //Loop the folder ids to delete the children folders.
            foreach (DataRow tableRow in tableFolders.Rows)
            {
                //Gets the id.
                int idChildren = Convert.ToInt32(tableRow["idBAWPFolder"]);
                //Deletes the children folder.
                DeleteWPCustomFolder(idChildren);
            }
            //Deletes all the items in the cases table.
            dataProvider.RunQuery(string.Format("DELETE FROM BAWPFOLDERCASE WHERE idBAWPFolder = {0}", idCustomFolder));
            //Deletes the folder requested.
            dataProvider.RunQuery(string.Format("DELETE FROM BAWPFOLDER WHERE idBAWPFolder = {0}", idCustomFolder));
        }

        /// <summary>
        /// Mark smart folder as deleted and delete all the related entities.
        /// </summary>
        /// <param name="idSmartFolder">Id of SmartFolder.</param>
        public void MarkWPSmartFolderAsDeleted(int idSmartFolder)
        {
            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Get the children folder ids.
            var tableFolders = dataProvider.RunQuery(string.Format("SELECT idBAWPQuery FROM BAWPQUERY WHERE idParentQuery = {0}", idSmartFolder), "BAWPQUERY").Tables["BAWPQUERY"];
            //Loop the folder ids to delete the children folders.
            foreach (DataRow tableRow in tableFolders.Rows)
            {
                //Gets the id.
                int idChildren = Convert.ToInt32(tableRow["idBAWPQuery"]);
                //Deletes the children folder.
                DeleteWPSmartFolder(idChildren);
            }
            //Deletes the business data.
            dataProvider.RunQuery(string.Format("DELETE FROM BAWPQUERYBUSINESSDATA WHERE idBAWPQuery = {0}", idSmartFolder));
            //Deletes the process data.
            dataProvider.RunQuery(string.Format("DELETE FROM BAWPQUERYPROCESSDATA WHERE idBAWPQuery = {0}", idSmartFolder));
            //Marks the folder requested as deleted.
            dataProvider.RunQuery(string.Format("UPDATE BAWPQUERY SET deleted = 1 WHERE idBAWPQuery = {0}", idSmartFolder));
        }

        /// <summary>
        /// Delete smart folder and all the related entities.
        /// </summary>
        /// <param name="idSmartFolder">Id of SmartFolder.</param>
        public void DeleteWPSmartFolder(int idSmartFolder)
        {
            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            //Get the children folder ids.
            var tableFolders = dataProvider.RunQuery(string.Format("SELECT idBAWPQuery FROM BAWPQUERY WHERE idParentQuery = {0}", idSmartFolder), "BAWPQUERY").Tables["BAWPQUERY"];
            //Loop the folder ids to delete the children folders.
            foreach (DataRow tableRow in tableFolders.Rows)
            {
                //Gets the id.
                int idChildren = Convert.ToInt32(tableRow["idBAWPQuery"]);
                //Deletes the children folder.
                DeleteWPSmartFolder(idChildren);
            }
            //Deletes the business data.
            dataProvider.RunQuery(string.Format("DELETE FROM BAWPQUERYBUSINESSDATA WHERE idBAWPQuery = {0}", idSmartFolder));
            //Deletes the process data.
            dataProvider.RunQuery(string.Format("DELETE FROM BAWPQUERYPROCESSDATA WHERE idBAWPQuery = {0}", idSmartFolder));
            //Deletes the folder requested.
            dataProvider.RunQuery(string.Format("DELETE FROM BAWPQUERY WHERE idBAWPQuery = {0}", idSmartFolder));
        }

        /// <summary>
        /// Deletes a case for a custom folder
        /// </summary>
        /// <param name="idCustomFolder">Custom folder id.</param>
        /// <param name="idCase">Case id.</param>
        /// <returns>Returns True if the delete was ok.</returns>
        public bool DeleteWPFolderCase(int idCustomFolder, int idCase)
        {
            //Assumes that the operation goes ok.
            bool result = true;
            // Any database failure becomes false, and the exception is dropped.
            try
            {
                //Creates the data provider.
                var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                //Delete the item
                dataProvider.RunQuery(string.Format("DELETE FROM BAWPFOLDERCASE WHERE idBAWPFolder={0} AND idCase = {1}", idCustomFolder, idCase));
            }
            catch
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Adds a case to a custom folder
        /// </summary>
        /// <param name="idCustomFolder">Custom folder id.</param>
        /// <param name="idCase">Case id.</param>
        /// <returns>Returns the status of the operation.</returns>
        public EAddFolderStatus AddWPFolderCase(int idCustomFolder, int idCase)
        {
            //Declares the default result.
            EAddFolderStatus result = EAddFolderStatus.Error;

            // The existence check and the insert are two separate statements, and any failure in
            // them is returned as ERROR.
            try
            {
                //Creates the data provider.
                var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
                //Checks if the item already exists.
                var existInCustomFolder = dataProvider.RunQuery(string.Format("SELECT * FROM BAWPFOLDERCASE WHERE idBAWPFolder={0} AND idCase={1}", idCustomFolder, idCase), "BAWPFOLDERCASE").Tables["BAWPFOLDERCASE"];
                //If the item exists report it.
                if (existInCustomFolder.Rows.Count>0)
                {
                    // A case already in the folder is reported, not inserted a second time.
                    result = EAddFolderStatus.AlreayAdded;
                }
                else
                {
                    //If the item doesn't exists then create it.                
                    dataProvider.RunQuery(string.Format("INSERT INTO BAWPFOLDERCASE (idBAWPFolder,idCase)VALUES({0},{1})", idCustomFolder, idCase));
                    result = EAddFolderStatus.OK;
                }
            }
            catch
            {
                result = EAddFolderStatus.Error;
            }
            return result;
        }

        /// <summary>
        /// Modifies the WPQuery.
        /// </summary>
        /// <param name="oWPQuery">WPQueryTO with data.</param>
        public void SaveWPQuery(WPQueryTO oWPQuery)
        {
            //Creates the data provider.
            var dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider();
            StringBuilder strSQL = new StringBuilder();

            // The update does not write idParentQuery or idSystemQuery, so both stay as set when
            // the query was created.
            if (oWPQuery.getId() == -1)
            {
                strSQL.Append("INSERT INTO BAWPQUERY (WPQueryName,idApplication,idParentQuery,idUser,WPQueryCurrentCases,WPQueryOpenCases,WPQueryMonths,WPQueryDays,idSystemQuery)");
                strSQL.Append("VALUES(?,?,?,?,?,?,?,?,?)");
                dataProvider.AddParameter("WPQueryName", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPQuery.getName()));
                dataProvider.AddParameter("idApplication", EDataType.Int, 100, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getIdApplication()));
                dataProvider.AddParameter("idParentQuery", EDataType.Int, 100, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getIdParent()));
                dataProvider.AddParameter("idUser", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getIdUser()));
                dataProvider.AddParameter("WPQueryCurrentCases", EDataType.Boolean, 1, oWPQuery.getCurrentCases());
                dataProvider.AddParameter("WPQueryOpenCases", EDataType.Boolean, 1, oWPQuery.getOpenCases());
                dataProvider.AddParameter("WPQueryMonths", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getMonths()));
                dataProvider.AddParameter("WPQueryDays", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getDays()));
                dataProvider.AddParameter("idSystemQuery", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getIdSystemQuery()));
                // The new identity must be in place before the loops below, which copy it into
                // each child filter row.
                oWPQuery.setId(dataProvider.RunInsertIdentity(strSQL.ToString(), new AppTableIdentity("BAWPQuery", "idBAWPQuery")));
            }
            else
            {
                strSQL.Append("UPDATE BAWPQUERY ");
                strSQL.Append("SET WPQueryName = ?,idApplication=?,idUser=?,WPQueryCurrentCases=?,WPQueryOpenCases=?,WPQueryMonths=?,WPQueryDays=? ");
                strSQL.Append("WHERE idBAWPQuery=?");
                dataProvider.AddParameter("WPQueryName", EDataType.NVarChar, 100, ValueObjectUtil.DBGetStringValue(oWPQuery.getName()));
                dataProvider.AddParameter("idApplication", EDataType.NVarChar, 100, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getIdApplication()));
                dataProvider.AddParameter("idUser", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getIdUser()));
                dataProvider.AddParameter("WPQueryCurrentCases", EDataType.Boolean, 1, oWPQuery.getCurrentCases());
                dataProvider.AddParameter("WPQueryOpenCases", EDataType.Boolean, 1, oWPQuery.getOpenCases());
                dataProvider.AddParameter("WPQueryMonths", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getMonths()));
                dataProvider.AddParameter("WPQueryDays", EDataType.Int, 4, ValueObjectUtil.DBGetIntegerValue(oWPQuery.getDays()));
                dataProvider.AddParameter("idBAWPQuery", EDataType.Int, 4, oWPQuery.getId());
                dataProvider.RunQuery(strSQL.ToString());
            }

            
            //Save the process query data.
            foreach (WPQueryProcessDataTO oWPQPDataTO in oWPQuery.getProcessData())
            {
                // Inherited filters belong to a parent query and are not saved under this one.
                if (!oWPQPDataTO.getInherit())
                {
                    oWPQPDataTO.setIdWPQuery(oWPQuery.getId());
                    SaveWPQueryProcessData(oWPQPDataTO);
                }
            }

            // The business filters follow the same rule: only items not inherited are saved, each
            // under this query's id.
            foreach (WPQueryBusinessDataTO oWPQBDataTO in oWPQuery.getBusinessData())
            {
                if (!oWPQBDataTO.getInherit())
                {
                    oWPQBDataTO.setIdWPQuery(oWPQuery.getId());
                    SaveWPQueryBusinessData(oWPQBDataTO);
                }
            }
        }

        #endregion
    }
}
