/*
 * Reads application, category and process class (WFCLASS) metadata from the database and caches
 * many results in the global cache under regions such as UCAT, APPLICDATA and ELEMENT_PATH.
 * GetCategory is the central method. It unions categories and process classes into one table, and
 * AssignLevels then numbers each row's depth in the category tree. GetMaxApplicationLevel,
 * GetLevelFromCategory and GetElementPath all read that cached table. Other lookups, such as
 * GetWFClass, GetApplicationCount and GetObjectID, query the database on every call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;

using PrireNor.Cache;
using Prirenor.Catalog;
using Prirenor.DA;
using Prirenor.DA.Defs;

using PrireNor.PAL.Util;
using PrireNor.Defs;
using PrireNor.Defs.AppDomains.Interfaces;
using Prirenor.Injection;
using ServiceLocator = Prirenor.Injection.ServiceLocator;

namespace PrireNor.WFES
{
    public class CApplicationUtils
    {
        /// <summary>
        /// Find the levels of category and classes
        /// </summary>        
        private static void AssignLevels(DataTable dtCategory)
        {
            // This is a level-by-level pass over the flat table. Level 1 takes the rows with no
            // parent, and each later pass takes the rows whose parent is a category collected in
            // the previous pass. Only categories (iswfClass 0) become parents, because class rows
            // have no children. Example: root category 5, its child 7 and a class under 7 get
            // levels 1, 2 and 3.
            ArrayList parents = new ArrayList();
            ArrayList categories = new ArrayList();

            int level = 1;
            bool boo = true;
            while (boo)
            {
                foreach (DataRow row in dtCategory.Rows)
                {
                    bool iswfClass = Convert.ToInt32(row["iswfClass"]) == 1;
                    object idParentCategory = row["idParentCategory"];
                    // ArrayList.Contains compares with Equals, so the boxed idCategory values
                    // collected below must be Int32 for a child row to match its parent.
                    if (((idParentCategory == DBNull.Value) && (level == 1)) ||
                        ((idParentCategory != DBNull.Value) && (parents.Contains(Convert.ToInt32(idParentCategory)))))
                    {
                        row["level"] = level;
                        if (!iswfClass)
                        {
                            categories.Add(row["idCategory"]);
                        }
                    }
                }

                // The loop ends after the first pass that finds no new category; class rows met in
                // that pass have already received their level. Rows that are never reached keep
                // the level 1 set by the query.
                if (categories.Count == 0)
                {
                    boo = false;
                }

                // The categories found in this pass become the only parents for the next pass, so
                // each pass matches only the children of the previous level.
                parents.Clear();
                foreach (object cat in categories)
                {
                    parents.Add(cat);
                }
                categories.Clear();
                level++;
            }
        }

        /// <summary>
        /// Function to remove the categories returned by GetCategory method
        /// </summary>
        /// <param name="dsCategory">Dataset with the categories and classes to remove</param>
        private static void RemoveCategories(DataSet dsCategory)
        {

            // Remove the categories
            DataTable dtCategory = dsCategory.Tables[c.CATEGORY];
            // The index steps back after each removal because the next row shifts into the current
            // slot. Without it, adjacent category rows would be skipped.
            for (int i = 0; i < dtCategory.Rows.Count; i++)
            {
                DataRow row = dtCategory.Rows[i];
                if (Convert.ToInt32(row["iswfClass"]) == 0)
                {
                    dtCategory.Rows.Remove(row);
                    i--;
                }
            }
        }

        #region Methods

        public static DataSet GetCategory(int idApplication, bool bGetCategories)
        {
            // Defaults to including inactive processes.
            return GetCategory(idApplication, bGetCategories, true);
        }

        public static DataSet GetCategory(int idApplication, bool bGetCategories, bool bGetInactives)
        {
            // Defaults bOnlyStarts to true, which only takes effect when bGetInactives is false.
            return GetCategory(idApplication, bGetCategories, bGetInactives, true);
        }

        public static DataSet GetCategory(int idApplication, bool bGetCategories, bool bGetInactives, bool bOnlyStarts, bool bOnlyCasesSecurityON = false)
        {
            // The key joins the id with each flag's True/False text, so every flag combination is
            // cached separately. Example: (3, true, true, true, false) gives "3TrueTrueTrueFalse".
            string key = idApplication + bGetCategories.ToString() + bGetInactives.ToString() + bOnlyStarts.ToString() + bOnlyCasesSecurityON.ToString();
            DataSet dsCategory = (DataSet)CCacheManager.GlobalCache.GetData("UCAT", key);
            if (dsCategory == null)
            {
                using (IDataProvider dp = UtilServer.CreateDataProvider())
                {
                    // Categories and classes share one column layout. The class half puts
                    // idWfClass in idCategory and the owning category in idParentCategory, and
                    // iswfClass tells the two halves apart. The joins to WORKFLOW and TASK keep
                    // only classes that have a workflow with a task, and DISTINCT collapses the
                    // per-task duplicates. The idApplication filter is added only for positive
                    // ids.
                    StringBuilder Query = new StringBuilder("SELECT DISTINCT CATEGORY.idCategory, CATEGORY.catName, CATEGORY.catDisplayName, CATEGORY.catDescription, CATEGORY.catHelpText, CATEGORY.catDisplayOrder, CATEGORY.idParentCategory, CATEGORY.idApplication, 0 AS iswfClass, 1 AS idwfAccessType, 1 AS display, 1 AS \"level\", NULL AS \"idWorkFlow\" , guidCategory, NULL AS guidWorkflow,NULL AS guidWfClass FROM CATEGORY " + (idApplication > 0 ? "WHERE CATEGORY.idApplication = @idApplication " : "") +
                                                                      " UNION ALL " +
                                                                      "SELECT DISTINCT WFCLASS.idWfClass, WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, WFCLASS.wfClsDescription, WFCLASS.wfClsHelpText, WFCLASS.wfClsDisplayOrder, WFCLASS.idCategory, CATEGORY.idApplication, 1 AS iswfClass, WFCLASS.idwfAccessType, WFCLASS.display, 1 AS \"level\" , WORKFLOW.idWorkflow, guidCategory, guidWorkflow, guidWfClass FROM WFCLASS INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory INNER JOIN WORKFLOW ON WFCLASS.idWfClass = WORKFLOW.idWfClass INNER JOIN TASK ON WORKFLOW.idWorkflow = TASK.idWorkflow " + (idApplication > 0 ? "WHERE CATEGORY.idApplication = @idApplication " : ""));
                    if (!bGetInactives)
                    {
                        // Filters appended here come after the second SELECT, so they narrow only
                        // the class rows and never the category rows.
                        Query.Append(idApplication > 0 ? " AND " : " WHERE ");
                        Query.Append(" WORKFLOW.wfActive = 1 AND WORKFLOW.deleted = 0 AND WFCLASS.display = 1 ");
                        if (bOnlyStarts)
                            Query.Append(" AND TASK.idTaskType = 1 ");
                    }

                    // This uses AND when a WHERE has been written before it, and WHERE otherwise.
                    if (bOnlyCasesSecurityON)
                    {
                        Query.Append((idApplication > 0 || !bGetInactives) ? " AND " : " WHERE ");
                        Query.Append(" workflow.wfCaseAccessType in (2,3) ");
                    }

                    // ORDER BY at the end sorts the whole UNION result.
                    Query.Append(" Order By catDisplayOrder, catDisplayName ");

                    dp.AddParameter("@idApplication", EDataType.Int, 0, idApplication);
                    dsCategory = dp.RunQuery(Query.ToString(), c.CATEGORY);
                }

                // Levels are assigned before category rows are removed, because AssignLevels needs
                // those rows to reach the classes beneath them.
                AssignLevels(dsCategory.Tables[c.CATEGORY]);
                if (!bGetCategories)
                {
                    // Without categories, the cached DataSet holds only class rows, each still
                    // carrying its computed level.
                    RemoveCategories(dsCategory);
                }

                //Get Applications
                using (IDataProvider dp = UtilServer.CreateDataProvider())
                {
                    string strsql = "SELECT * FROM APPLICATION ORDER BY appDisplayName";
                    // The APPLICATION query runs into the same DataSet only when idApplication is
                    // -1; for any other id it is skipped.
                    if (idApplication == -1)
                    {
                        dp.RunQuery(strsql, c.APPLICATION, false, dsCategory);
                    }
                }

                // Add to the cache the data
                CCacheManager.GlobalCache.Add("UCAT", key, dsCategory);
            }
            // The result is cached even when empty, so later calls with the same arguments return
            // it without querying.
            return dsCategory;
        }

        /// <summary>
        /// Gets the Processes by application
        /// </summary>
        /// <param name="idApplication">Application id to filter</param>
        /// <returns>Dataset</returns>
        public static DataSet GetWFClass(int idApplication)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                // Returns the id, display name and guid of each class under the application's
                // categories, ordered by display name. Results are not cached.
                return dp.RunQuery("select WFCLASS.idWfClass, WFCLASS.wfClsDisplayName, WFCLASS.guidWFClass from CATEGORY " +
                                          "inner join WFCLASS on CATEGORY.idCategory = WFCLASS.idCategory " +
                                          "inner join APPLICATION on CATEGORY.idApplication = APPLICATION.idApplication " +
                                          "where APPLICATION.idApplication = " + idApplication + " order by WFCLASS.wfClsDisplayName", "WFCLASS");
            }
        }

        /// <summary>
        /// Gets the Processes by application
        /// </summary>
        /// <param name="guidApplication">Application guid to filter</param>
        /// <returns>Dataset</returns>
        public static DataSet GetWFClass(Guid guidApplication)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                // Returns the same columns as the id overload, matched on guidApplication, whose
                // text is placed in quotes within the query.
                return dp.RunQuery("select WFCLASS.idWfClass, WFCLASS.wfClsDisplayName, WFCLASS.guidWFClass from CATEGORY " +
                                          "inner join WFCLASS on CATEGORY.idCategory = WFCLASS.idCategory " +
                                          "inner join APPLICATION on CATEGORY.idApplication = APPLICATION.idApplication " +
                               "where APPLICATION.guidApplication = '" + guidApplication + "' order by WFCLASS.wfClsDisplayName", "WFCLASS");
            }
        }

        /// <summary>
        /// Gets the maximum level of a application
        /// </summary>
        /// <param name="idApplication"><c>idApplication</c></param>
        public static int GetMaxApplicationLevel(int idApplication)
        {
            // Reads the cached table with categories and inactive processes included, so the
            // deepest level may belong to a class row.
            DataTable categories = GetCategory(idApplication, true).Tables[c.CATEGORY];
            // An application with no rows returns 0 instead of indexing an empty array.
            if (categories.Rows.Count == 0)
            {
                return 0;
            }
            // Sorting by level descending puts the deepest row first. Example: rows at levels 1, 3
            // and 2 give 3.
            DataRow[] categoriesOder = categories.Select("", "level DESC");
            DataRow row = categoriesOder[0];
            return Convert.ToInt32(row["level"]);
        }

        public static int GetApplicationCount()
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                // Counts all applications on every call, with no caching.
                return Convert.ToInt32(dp.RunQueryScalar("Select Count(idApplication) from APPLICATION"));
            }
        }

        /// <summary>
        /// Gets the data from application information
        /// </summary>
        /// <param name="idApplication">Application id</param>
        /// <returns>DataTable with the application data, if there is not data returns null</returns>
        public static DataTable GetApplicationData(int idApplication)
        {
            // Compounds the cache key
            DataTable dtApplicationData = (DataTable)CCacheManager.GlobalCache.GetData("APPLICDATA", idApplication.ToString());
            // Cached tables are returned as stored, keyed by the id's text.
            if (dtApplicationData != null)
            {
                return dtApplicationData;
            }

            // Execute the query in order to determinate the application info
            StringBuilder sb = new StringBuilder();
            sb.Append("Select * from " + c.APPLICATION);

            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                // Add parameter
                if (idApplication > 0)
                {
                    // An id of 0 or less skips the filter and loads every application under the
                    // same cache key.
                    sb.Append(" where idApplication = @idApp");
                    dp.AddParameter("@idApp", EDataType.Int, 0, idApplication);
                }

                DataSet dsApplication = dp.RunQuery(sb.ToString(), c.APPLICATION);
                // The table is cached even when empty. This first call turns an empty result into
                // null, but later cache hits return the empty table itself.
                CCacheManager.GlobalCache.Add("APPLICDATA", idApplication.ToString(), dsApplication.Tables[0]);
                return (dsApplication.Tables[0].Rows.Count > 0 ? dsApplication.Tables[0] : null);
            }
        }

        /// <summary>
        /// Gets the process application from a process
        /// </summary>
        /// <param name="wfClassGuid">The WfClass GUID</param>
        /// <returns>The application GUID corresponding to the process</returns>
        public static Guid GetProcessApplication(Guid wfClassGuid)
        {
            // On a cache miss the cast yields a null Guid?, which sends control to the query
            // below.
            var application = (Guid?)CCacheManager.GlobalCache.GetData("APPID_WFCLASS", wfClassGuid.ToString());
            if (application.HasValue)
            {
                return application.Value;
            }

            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                string Query = @"SELECT A.guidApplication FROM WFCLASS WF INNER JOIN CATEGORY C ON C.idCategory = WF.idCategory INNER JOIN APPLICATION A ON A.idApplication = C.idApplication WHERE WF.guidWFClass = @wfClassGuid ";
                dp.AddParameter("@wfClassGuid", EDataType.Guid, 0, wfClassGuid);

                // The scalar's text must be a valid Guid, or Guid.Parse throws and nothing is
                // cached.
                application = Guid.Parse(dp.RunQueryScalar(Query).ToString());
                CCacheManager.GlobalCache.Add("APPID_WFCLASS", wfClassGuid.ToString(), application);
                return application.Value;
            }
        }

        /// <summary>
        /// Gets the process application from a process
        /// </summary>
        /// <param name="idProcess">The WfClass id</param>
        /// <returns>The application id corresponding to the process, or 0 if none</returns>
        public static int GetProcessApplication(int idProcess)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                string Query = @"SELECT C.idApplication FROM WFCLASS WF INNER JOIN CATEGORY C ON C.idCategory = WF.idCategory WHERE WF.idWfClass = @idWfClass ";
                dp.AddParameter("@idWfClass", EDataType.Int, 0, idProcess);

                object value = dp.RunQueryScalar(Query);
                // A null or DBNull scalar becomes 0. This overload is not cached.
                return value != null && value != DBNull.Value ? Convert.ToInt32(value) : 0;
            }
        }

        /// <summary>
        /// Gets the application pv entity
        /// </summary>
        /// <param name="applicationGuid">The application guid</param>
        /// <returns>The entity id</returns>
        public static int GetEntityPV(Guid applicationGuid)
        {
            // Shares the APPLICDATA region with GetApplicationData(int), told apart only by the
            // key text: a Guid string here and an integer string there.
            var idEntity = (int?)CCacheManager.GlobalCache.GetData("APPLICDATA", applicationGuid.ToString());
            if (idEntity.HasValue)
            {
                return idEntity.Value;
            }

            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                string Query = "Select idEntityPV from APPLICATION WHERE guidApplication = @applicationGuid";
                dp.AddParameter("@applicationGuid", EDataType.Guid, 0, applicationGuid);
                // Convert.ToInt32 gives 0 for a null scalar, and that 0 is cached like any other
                // id.
                idEntity = Convert.ToInt32(dp.RunQueryScalar(Query));
                CCacheManager.GlobalCache.Add("APPLICDATA", applicationGuid.ToString(), idEntity);
                return idEntity.Value;
            }
        }

        /// <summary>
        /// Gets the data from application information
        /// </summary>
        /// <param name="guidApplication">Guid of the application entity</param>
        /// <returns>DataTable with the application data, if there is not data returns null</returns>
        public static DataTable GetApplicationData(string guidApplication)
        {
            // Compounds the cache key
            DataTable dtApplicationData = (DataTable)CCacheManager.GlobalCache.GetData("APPLICDATA_GUID", guidApplication);
            // The cache is checked with the raw input string before it is parsed.
            if (dtApplicationData != null)
            {
                return dtApplicationData;
            }

            Guid guidEntity;
            // A string that isn't a Guid returns null without touching the database or the cache.
            if (!Guid.TryParse(guidApplication, out guidEntity))
            {
                return null;
            }

            // Execute the query in order to determinate the application info
            string Query = "Select * from APPLICATION join Entity on Entity.idEnt = APPLICATION.idEntityPV";
            // The guid is matched against the entity linked through idEntityPV, not against a
            // column of APPLICATION.
            Query += " where Entity.guidEnt = @guidEnt ";
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                dp.AddParameter("@guidEnt", EDataType.Guid, 0, guidEntity);
                DataSet dsApplication = dp.RunQuery(Query, c.APPLICATION);
                // As in the int overload, an empty table is cached, returned as null here, and
                // returned as an empty table on later hits.
                CCacheManager.GlobalCache.Add("APPLICDATA_GUID", guidApplication.ToString(), dsApplication.Tables[0]);
                return (dsApplication.Tables[0].Rows.Count > 0 ? dsApplication.Tables[0] : null);
            }
        }

        /// <summary>
        /// Gets the entity associated to an application
        /// </summary>
        /// <param name="idApplication">The application id</param>
        public static PrireNor.EntityManager.CEntity GetApplicationEntity(int idApplication)
        {
            PrireNor.EntityManager.CEntity ret = null;

            string Query = "Select * from " + c.APPLICATION;
            // An id of 0 or less drops the filter, so the entity comes from the first row the
            // query returns.
            Query += ((idApplication > 0) ? " where idApplication = " + idApplication : string.Empty);

            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                DataSet ds = dp.RunQuery(Query, "APPLICATION");
                DataTable dtApplicationInfo = (ds.Tables[0].Rows.Count > 0 ? ds.Tables[0] : null);
                if (dtApplicationInfo != null)
                {
                    // The entity is looked up by the appname column, and null is returned when no
                    // row matches.
                    ret = PrireNor.EntityManager.CEntityManager.GetEntity(dtApplicationInfo.Rows[0]["appname"].ToString());
                }

                return ret;
            }
        }

        public static int GetMaxLevelInAppFromCategory(int idCategory)
        {
            // Finds the category's application in the full cached table of all applications, then
            // returns that application's deepest level. The [0] index throws if the category id
            // isn't present.
            return GetMaxApplicationLevel(Convert.ToInt32(GetCategory(-1, true).Tables[c.CATEGORY].Select("idcategory = " + idCategory + " And iswfClass = 0")[0]["idApplication"]));
        }

        public static int GetLevelFromCategory(int idCategory)
        {
            // Returns the level AssignLevels gave the category, and throws the same way if the id
            // is missing.
            return Convert.ToInt32(GetCategory(-1, true).Tables[c.CATEGORY].Select("idcategory = " + idCategory + " And iswfClass = 0")[0]["level"]);
        }

        /// <summary>
        /// Gets the application with the main process
        /// </summary>
        /// <returns>Dataset with the data</returns>
        public static DataSet GetApplication(int idOrg)
        {
            // Compounds the cache key
            DataSet ds = (DataSet)CCacheManager.GlobalCache.GetData("APPD", "APPD" + idOrg.ToString());
            // Each organization is cached under its own key. Example: idOrg 5 uses "APPD5". An
            // idOrg of 0 or less loads every application.
            if (ds == null)
            {
                ds = new DataSet();
                string strsql = "SELECT * FROM APPLICATION";
                if (idOrg > 0)
                {
                    strsql = strsql + " WHERE idOrg = " + idOrg.ToString();
                }
                strsql += " ORDER BY " + c.APPLICATION + "." + c.APP_DISPLAYNAME + " ";

                using (IDataProvider dp = UtilServer.CreateDataProvider())
                {
                    ds = dp.RunQuery(strsql, "Application");
                    // A second table, ApplicationMainProcess, is added to the same DataSet. It
                    // pairs each application with its classes that have access type 1, are active
                    // and are displayed.
                    strsql = "SELECT APPLICATION.idApplication,WORKFLOW.idWfClass " +
                             "FROM WFCLASS INNER JOIN CATEGORY ON WFCLASS.idCategory = CATEGORY.idCategory " +
                             "INNER JOIN " + c.APPLICATION + " ON " + c.APPLICATION + "." + c.APP_ID + " = CATEGORY." + c.APP_ID + " " +
                             "INNER JOIN WORKFLOW ON WFCLASS.idWfClass = WORKFLOW.idWfClass WHERE idWfAccessType = 1 AND wfActive = 1 AND WFCLASS.display = 1 ";
                    if (idOrg > 0)
                    {
                        // No leading space is needed because the base query text already ends with
                        // one.
                        strsql = strsql + "AND idOrg = " + idOrg.ToString();
                    }
                    dp.RunQuery(strsql, "ApplicationMainProcess", false, ds);
                    CCacheManager.GlobalCache.Add("APPD", "APPD" + idOrg.ToString(), ds);
                }
            }
            return ds;
        }

        public static string GetElementPath(int idElement, bool isWfClass)
        {
            // The key includes the current UI culture, so each culture keeps its own cached path
            // built from resource catalog display names.
            string cacheKey = string.Format("{0}_{1}_{2}", isWfClass.ToString(), idElement.ToString(), System.Threading.Thread.CurrentThread.CurrentUICulture.Name);
            string path = (string)CCacheManager.GlobalCache.GetData("ELEMENT_PATH", cacheKey);
            if (path == null)
            {
                // load all data, for build faster the path.
                DataTable t = GetCategory(-1, true).Tables[c.CATEGORY];

                // isWfClass selects which half of the union to match, because a category and a
                // class can share the same number in idCategory.
                string filter = "idCategory = " + idElement.ToString() + " And isWfClass = " + (isWfClass ? 1 : 0);
                // The [0] index throws if no matching row exists.
                DataRow drCategory = t.Select(filter)[0];
                DataRow drApp = GetApplicationData(Convert.ToInt32(drCategory["idApplication"])).Rows[0];

                // The path begins with the application's display name, passed to the catalog
                // together with the stored appDisplayName.
                path = ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
                    .GetStringMetadata(new Guid(drApp["guidApplication"].ToString()), "DisplayName", drApp["appDisplayName"].ToString()) + "/";
                ArrayList parentNames = new ArrayList();
                // Walks up the idParentCategory links and collects the names of the element's
                // ancestors, from its parent up to the root. The element's own name is not added.
                while (drCategory != null)
                {
                    object parentId = drCategory["idParentCategory"];
                    if (parentId != DBNull.Value)
                    {
                        filter = "idCategory = " + parentId.ToString() + " And isWfClass = 0";
                        DataRow drParent = t.Select(filter)[0];
                        parentNames.Add(ServiceLocator.GlobalLazyComponentForLegacyCode<IResourceCatalog>.Service
                            .GetStringMetadata(new Guid(drParent["guidCategory"].ToString()), "DisplayName", drParent["catDisplayName"].ToString()));
                        drCategory = drParent;
                    }
                    else
                    {
                        drCategory = null;
                    }
                }
                // Names were collected child first, so they are appended in reverse to read from
                // the root down. Example: parents [Sales, Root] give "App/Root/Sales/".
                for (int i = parentNames.Count - 1; i >= 0; i--)
                {
                    path += parentNames[i].ToString() + "/";
                }

                CCacheManager.GlobalCache.Add("ELEMENT_PATH", cacheKey, path);
            }
            return path;
        }

        #region Get Guid Methods
        public static Guid? GetObjectID(string tableName, string guidColumnName, string idFilterColumnName, Int32 idFilterValue)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                // Table and column names are formatted into the SQL text, and only the filter
                // value goes in as a parameter.
                string Query = string.Format(@"select {0} from {1} where {2} = @idFilter", guidColumnName, tableName, idFilterColumnName);
                dp.AddParameter("@idFilter", EDataType.Int, 0, idFilterValue);

                object value = dp.RunQueryScalar(Query);
                // Null or DBNull gives null; any other value's text must parse as a Guid.
                return value != null && value != DBNull.Value ? new Guid(value.ToString()) : (Guid?)null;
            }
        }

        /// <summary>
        /// guidColumnName is the column returned, and in this overload it must hold an integer.
        /// </summary>
        public static int? GetObjectID(string tableName, string guidColumnName, string idFilterColumnName, Guid idFilterValue)
        {
            using (IDataProvider dp = UtilServer.CreateDataProvider())
            {
                string Query = string.Format(@"select {0} from {1} where {2} = @idFilter", guidColumnName, tableName, idFilterColumnName);
                dp.AddParameter("@idFilter", EDataType.Guid, 0, idFilterValue);

                object value = dp.RunQueryScalar(Query);
                // Null or DBNull gives null; any other value's text must parse with int.Parse or
                // an exception is thrown.
                return value != null && value != DBNull.Value ? int.Parse(value.ToString()) : (int?)null;
            }
        }
        #endregion

        #endregion
    }
}
