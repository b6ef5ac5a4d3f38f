/*
 * Reads process-definition metadata from the database: workflow classes joined to their workflow
 * version rows, plus the related applications, categories, test cases and tasks. Each
 * rows-returning public method builds its SQL text, binds any parameters to a fresh provider taken
 * from the data-service factory with the default configuration, and runs the query. It returns the
 * single result table, or a scalar for the name lookups. The provider is always disposed before
 * the method returns, and a ProviderException is rethrown as a DataAccessException, so no
 * connection or state outlives a call and the methods can be called in any order. Queries over the
 * VWBA_WORKFLOW view can be narrowed to active or inactive versions by appending the fragment from
 * getStatusFilter.
 */
using System;
using System.Data;
using System.Text;
using Prirenor.DA;
using Prirenor;
using Prirenor.DA.Defs;
using PrireNor.WFES.ExceptionManagement.DA;
using PrireNor.Defs;
using Prirenor.DA.Exceptions;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.DA
{
    /// <summary>
    /// Stateless query class: it has no instance fields, and every method creates and releases its
    /// own provider, so one instance can serve any number of calls in any order.
    /// </summary>
    public class CProcessDefinitionManagerDA
    {
        /// <summary>The open and the closed cases tables.</summary>
        internal const string WFCASE = "WFCASE";
        internal const string WFCASECL = "WFCASECL";

        /// <summary>
        /// Nothing to initialise, because the class keeps no per-instance state.
        /// </summary>
        public CProcessDefinitionManagerDA()
        {
        }

        /// <summary>
        /// Returns one row per workflow version across all classes, using the shared column list
        /// from GetBaseQuery. EStatus.Active or EStatus.Inactive narrows the rows by wfActive, and
        /// any other status adds no predicate, so every version is returned.
        /// </summary>
        public DataTable getAllProcessDefinitionList(EStatus status)
        {
            IDataProvider provider = null;

            try
            {
                // The provider is created inside the try so that a failing factory call leaves the
                // variable null, which the finally block checks before disposing.
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = GetBaseQuery();
                sSql.Append(getStatusFilter(status));

                // The table name passed to RunQuery and the name used on Tables must match.
                // DataTableCollection returns null for an unknown name, so renaming only one of
                // them would make the method return null instead of the rows.
                return provider.RunQuery(sSql.ToString(), "PROCESSDEFINITION").Tables["PROCESSDEFINITION"];
            }
            catch (ProviderException pe) 
            {
                // Only ProviderException is translated, with the original kept as the inner
                // exception so the driver detail survives. Any other exception type propagates
                // unchanged, and the finally block still runs.
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally 
            {
                // Guards the case where provider creation itself threw, so the original exception
                // is not masked by a NullReferenceException.
                if (provider != null)
                {
                    provider.Dispose();
                }
            }

        }

        /// <summary>
        /// Looks up a class by its GUID but always applies the Active filter, so the result holds
        /// only the active version rows of that class. It is empty when the GUID is unknown or the
        /// class has no active version.
        /// </summary>
        public DataTable getProcessDefinitionByGuid(Guid wfClassGuid)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = GetBaseQuery();

                // GetBaseQuery ends right after its join predicate, so every extra condition must
                // start with AND and a leading space to stay valid SQL.
                sSql.Append(" AND WFCLASS.guidWFClass = @wfClassGuid");
                sSql.Append(getStatusFilter(EStatus.Active));

                // The parameter must be bound on the same provider before RunQuery. Its name has
                // to match the placeholder appended above exactly.
                provider.AddParameter("@wfClassGuid", EDataType.Guid, 0, wfClassGuid);
                
                return provider.RunQuery(sSql.ToString(), "PROCESSDEFINITION").Tables["PROCESSDEFINITION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message, pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds the shared SELECT over WFCLASS and the VWBA_WORKFLOW view, joined on idWfClass in
        /// the WHERE clause. A new builder is returned on each call, so callers can append their
        /// own predicates without affecting one another. Because the view is in the FROM list, the
        /// VWBA_WORKFLOW.wfActive predicate from getStatusFilter resolves in any query built from
        /// here.
        /// </summary>
        static StringBuilder GetBaseQuery()
        {
            var sSql = new StringBuilder(" SELECT VWBA_WORKFLOW.idWorkflow, WFCLASS.idWfClass, ");
            sSql.Append(" WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, ");
            sSql.Append(" WFCLASS.wfClsDescription, WFCLASS.wfClsHelpText, VWBA_WORKFLOW.idGlobalForm, VWBA_WORKFLOW.idSummaryForm, VWBA_WORKFLOW.formsVersion, ");
            sSql.Append(" VWBA_WORKFLOW.wfCreationDate, WFCLASS.idAllocPrinciple, WFCLASS.idwfAccessType, ");
            sSql.Append(" VWBA_WORKFLOW.wfActive, ");
            // The extended-duration fragment brings its own leading and trailing commas, or a
            // single comma without the extended column, so the column list stays joined. The same
            // pattern recurs in every process-definition query below, and each copy must keep the
            // same shape.
            sSql.Append(" VWBA_WORKFLOW.wfVersion, " + "VWBA_WORKFLOW.wfEstimatedDuration " + CWorkflowManager.WfManager.IIfExtendedDurationSupported(@", VWBA_WORKFLOW.wfExtEstimatedDuration,", ",") + "");
            // The columns from here on follow the separator produced by the extended-duration
            // fragment above. Inserting a column between them must keep exactly one comma at each
            // join.
            sSql.Append(" VWBA_WORKFLOW.wfSupportsScopes, ");
            sSql.Append(" VWBA_WORKFLOW.wfCaseAccessType, ");
            sSql.Append(" WFCLASS.wfClsUseParentRadNumber, WFCLASS.display, WFCLASS.wfClsDisplayOrder, ");
            sSql.Append(" WFCLASS.wfClsHelpURL, ");
            sSql.Append(" VWBA_WORKFLOW.guidworkflow, ");
            sSql.Append(" WFCLASS.guidWFClass ");
            // The two sources are listed with a comma and joined in the WHERE clause below, so
            // that predicate must stay first for the appended AND conditions to read correctly.
            sSql.Append(" FROM WFCLASS, VWBA_WORKFLOW ");
            sSql.Append(" WHERE WFCLASS.idWfClass = VWBA_WORKFLOW.idWfClass ");
            return sSql;
        }

        /// <summary>
        /// Returns the version rows of every class whose category belongs to the given application.
        /// The extra CATEGORY join adds the application condition, and the status filter works the
        /// same way as in getAllProcessDefinitionList. The column list is written out here rather
        /// than taken from GetBaseQuery. wfClsDisplayOrder comes before display here, the reverse
        /// of the base query, so code that reads these columns by position instead of by name sees
        /// a different layout.
        /// </summary>
        public DataTable getAppProcessDefinitionList(int iAppId, EStatus status)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = new StringBuilder(" SELECT VWBA_WORKFLOW.idWorkflow, WFCLASS.idWfClass, ");
                sSql.Append(" WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, ");
                sSql.Append(" WFCLASS.wfClsDescription, WFCLASS.wfClsHelpText, VWBA_WORKFLOW.idGlobalForm, VWBA_WORKFLOW.idSummaryForm, VWBA_WORKFLOW.formsVersion, ");
                sSql.Append(" VWBA_WORKFLOW.wfCreationDate, WFCLASS.idAllocPrinciple, WFCLASS.idwfAccessType, ");
                sSql.Append(" VWBA_WORKFLOW.wfActive, ");
                sSql.Append(" VWBA_WORKFLOW.wfVersion, " + "VWBA_WORKFLOW.wfEstimatedDuration " + CWorkflowManager.WfManager.IIfExtendedDurationSupported(@", VWBA_WORKFLOW.wfExtEstimatedDuration,", ",") + "");
                sSql.Append(" VWBA_WORKFLOW.wfSupportsScopes, ");
                sSql.Append(" VWBA_WORKFLOW.wfCaseAccessType, ");
                sSql.Append(" WFCLASS.wfClsUseParentRadNumber, ");
                sSql.Append(" WFCLASS.wfClsDisplayOrder, ");
                sSql.Append(" WFCLASS.display, ");
                sSql.Append(" WFCLASS.wfClsHelpURL, ");
                sSql.Append(" VWBA_WORKFLOW.guidworkflow, ");
                sSql.Append(" WFCLASS.guidWFClass ");
                sSql.Append(" FROM WFCLASS, VWBA_WORKFLOW, CATEGORY ");
                sSql.Append(" WHERE WFCLASS.idWfClass = VWBA_WORKFLOW.idWfClass ");
                sSql.Append(" AND WFCLASS.idCategory = CATEGORY.idCategory ");
                // The application id is written into the SQL text as its decimal form, for example
                // 7 gives "AND CATEGORY.idApplication = 7", rather than being bound as a
                // parameter.
                sSql.Append(" AND CATEGORY.idApplication = " + iAppId);
                sSql.Append(getStatusFilter(status));

                return provider.RunQuery(sSql.ToString(), "PROCESSDEFINITION").Tables["PROCESSDEFINITION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message, pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }

        }


        
        /// <summary>
        /// Returns the versions of one workflow class, optionally narrowed by status. Because rows
        /// are sorted on wfActive descending, an active version (wfActive = 1) comes before
        /// inactive ones (0). No further ordering is requested, so the order among rows with the
        /// same flag is left to the database.
        /// </summary>
        public DataTable getProcessDefinitionList(int iProcDefClassId, EStatus status)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder sSql = new StringBuilder("SELECT VWBA_WORKFLOW.idWorkflow, WFCLASS.idWfClass, ");
                sSql.Append(" WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, ");
                sSql.Append(" WFCLASS.wfClsDescription, WFCLASS.wfClsHelpText, VWBA_WORKFLOW.idGlobalForm, VWBA_WORKFLOW.idSummaryForm, VWBA_WORKFLOW.formsVersion, ");
                sSql.Append(" VWBA_WORKFLOW.wfCreationDate, WFCLASS.idAllocPrinciple, WFCLASS.idwfAccessType, ");
                sSql.Append(" VWBA_WORKFLOW.wfActive, ");
                sSql.Append(" VWBA_WORKFLOW.wfVersion, " + "VWBA_WORKFLOW.wfEstimatedDuration " + CWorkflowManager.WfManager.IIfExtendedDurationSupported(@", VWBA_WORKFLOW.wfExtEstimatedDuration,", ",") + "");
                sSql.Append(" VWBA_WORKFLOW.wfSupportsScopes, ");
                sSql.Append(" VWBA_WORKFLOW.wfCaseAccessType, ");
                sSql.Append(" WFCLASS.wfClsUseParentRadNumber, ");
                sSql.Append(" WFCLASS.wfClsDisplayOrder, ");
                sSql.Append(" WFCLASS.display, ");
                sSql.Append(" WFCLASS.wfClsHelpURL, ");
                sSql.Append(" VWBA_WORKFLOW.guidworkflow, ");
                sSql.Append(" WFCLASS.guidWFClass ");
                sSql.Append(" FROM WFCLASS, VWBA_WORKFLOW ");
                sSql.Append(" WHERE WFCLASS.idWfClass = VWBA_WORKFLOW.idWfClass ");
                sSql.Append(" AND WFCLASS.idWfClass = @idWfClass");
                // The status predicate has to be appended before ORDER BY. Appending an AND clause
                // after the sort clause would produce invalid SQL.
                sSql.Append(getStatusFilter(status));
                sSql.Append(" ORDER BY VWBA_WORKFLOW.wfActive DESC");

                // Binds the class id used by the @idWfClass placeholder above, once the SQL text
                // is complete and before the query runs.
                provider.AddParameter("@idWfClass", EDataType.Int, 0, iProcDefClassId);

                return provider.RunQuery(sSql.ToString(), "PROCESSDEFINITION").Tables["PROCESSDEFINITION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Fetches one workflow version by id from the WORKFLOW table itself rather than the
        /// VWBA_WORKFLOW view, and adds the WORKFLOW.deleted column. No status filter is applied,
        /// so the row is returned whatever its wfActive value. getStatusFilter could not be used
        /// here, because its predicate names VWBA_WORKFLOW, which is not in this FROM list.
        /// </summary>
        public DataTable getProcessDefinition(int iProcDefId)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = new StringBuilder("SELECT WORKFLOW.idWorkflow, WFCLASS.idWfClass, ");
                sSql.Append(" WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, ");
                sSql.Append(" WFCLASS.wfClsDescription, WFCLASS.wfClsHelpText, WORKFLOW.idGlobalForm, WORKFLOW.idSummaryForm, WORKFLOW.formsVersion, ");
                sSql.Append(" WORKFLOW.wfCreationDate, WFCLASS.idAllocPrinciple, WFCLASS.idwfAccessType, ");
                sSql.Append(" WORKFLOW.wfActive, ");
                // Same column-joining fragment as in the other queries, here against the WORKFLOW
                // table. Its wfExtEstimatedDuration column is qualified with WORKFLOW, not the
                // view.
                sSql.Append(" WORKFLOW.wfVersion, " + "WORKFLOW.wfEstimatedDuration " + CWorkflowManager.WfManager.IIfExtendedDurationSupported(@", WORKFLOW.wfExtEstimatedDuration,", ",") + "");
                sSql.Append(" WORKFLOW.wfSupportsScopes, ");
                sSql.Append(" WORKFLOW.wfCaseAccessType, ");
                sSql.Append(" WFCLASS.wfClsUseParentRadNumber, ");
                sSql.Append(" WFCLASS.wfClsDisplayOrder, ");
                sSql.Append(" WFCLASS.display, ");
                sSql.Append(" WFCLASS.wfClsHelpURL, ");
                sSql.Append(" WORKFLOW.guidworkflow, ");
                sSql.Append(" WFCLASS.guidWFClass, ");
                sSql.Append(" WORKFLOW.deleted ");
                sSql.Append(" FROM WFCLASS, WORKFLOW ");
                sSql.Append(" WHERE WFCLASS.idWfClass = WORKFLOW.idWfClass ");
                sSql.Append(" AND WORKFLOW.idWorkflow = @idWorkflow ");

                provider.AddParameter("@idWorkflow", EDataType.Int, 0, iProcDefId);

                return provider.RunQuery(sSql.ToString(), "PROCESSDEFINITION").Tables["PROCESSDEFINITION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Same lookup as the one-argument overload, with the extra condition that the version
        /// belongs to the given class. A mismatched pair yields an empty table. Unlike that
        /// overload, it does not return the deleted column.
        /// </summary>
        public DataTable getProcessDefinition(int iProcDefId, int idWFClass)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = new StringBuilder("SELECT WORKFLOW.idWorkflow, WFCLASS.idWfClass, ");
                sSql.Append(" WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, ");
                sSql.Append(" WFCLASS.wfClsDescription, WFCLASS.wfClsHelpText, WORKFLOW.idGlobalForm, WORKFLOW.idSummaryForm, WORKFLOW.formsVersion, ");
                sSql.Append(" WORKFLOW.wfCreationDate, WFCLASS.idAllocPrinciple, WFCLASS.idwfAccessType, ");
                sSql.Append(" WORKFLOW.wfActive, ");
                sSql.Append(" WORKFLOW.wfVersion, " + "WORKFLOW.wfEstimatedDuration " + CWorkflowManager.WfManager.IIfExtendedDurationSupported(@", WORKFLOW.wfExtEstimatedDuration,", ",") + "");
                sSql.Append(" WORKFLOW.wfSupportsScopes, ");
                sSql.Append(" WORKFLOW.wfCaseAccessType, ");
                sSql.Append(" WFCLASS.wfClsUseParentRadNumber, ");
                sSql.Append(" WFCLASS.wfClsDisplayOrder, ");
                sSql.Append(" WFCLASS.display, ");
                sSql.Append(" WFCLASS.wfClsHelpURL, ");
                sSql.Append(" WORKFLOW.guidworkflow, ");
                sSql.Append(" WFCLASS.guidWFClass ");
                sSql.Append(" FROM WFCLASS, WORKFLOW ");
                sSql.Append(" WHERE WFCLASS.idWfClass = WORKFLOW.idWfClass ");
                // Both ids are concatenated into the SQL text as numbers. Class 3 and workflow 12
                // give "AND WFCLASS.idWfClass = 3 AND WORKFLOW.idWorkflow = 12".
                sSql.Append(" AND WFCLASS.idWfClass = " + idWFClass);
                sSql.Append(" AND WORKFLOW.idWorkflow = " + iProcDefId);

                return provider.RunQuery(sSql.ToString(), "PROCESSDEFINITION").Tables["PROCESSDEFINITION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Resolves the workflow version and its class that own a given task, by joining TASK on
        /// idWorkflow. The result is empty when no task has that id.
        /// </summary>
        public DataTable getProcessDefinitionFromTask(int iTaskId)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = new StringBuilder("SELECT WORKFLOW.idWorkflow, WFCLASS.idWfClass, ");
                sSql.Append(" WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, ");
                sSql.Append(" WFCLASS.wfClsDescription, WFCLASS.wfClsHelpText, WORKFLOW.idGlobalForm, WORKFLOW.idSummaryForm, WORKFLOW.formsVersion,  ");
                sSql.Append(" WORKFLOW.wfCreationDate, WFCLASS.idAllocPrinciple, WFCLASS.idwfAccessType, ");
                sSql.Append(" WORKFLOW.wfActive, ");
                sSql.Append(" WORKFLOW.wfVersion, " + "WORKFLOW.wfEstimatedDuration " + CWorkflowManager.WfManager.IIfExtendedDurationSupported(@", WORKFLOW.wfExtEstimatedDuration,", ",") + "");
                sSql.Append(" WORKFLOW.wfSupportsScopes, ");
                sSql.Append(" WORKFLOW.wfCaseAccessType, ");
                sSql.Append(" WFCLASS.wfClsUseParentRadNumber, ");
                sSql.Append(" WFCLASS.wfClsDisplayOrder, ");
                sSql.Append(" WFCLASS.display, ");
                sSql.Append(" WFCLASS.wfClsHelpURL, ");
                sSql.Append(" WORKFLOW.guidworkflow, ");
                sSql.Append(" WFCLASS.guidWFClass ");
                sSql.Append(" FROM WFCLASS, WORKFLOW, TASK ");
                sSql.Append(" WHERE WFCLASS.idWfClass = WORKFLOW.idWfClass ");
                sSql.Append(" AND WORKFLOW.idWorkflow = TASK.idWorkflow ");
                sSql.Append(" AND TASK.idTask = @iTaskId ");

                // The task id is bound as an Int parameter, here with a size of 4, while the other
                // Int bindings in this class pass 0.
                provider.AddParameter("@iTaskId", EDataType.Int, 4, iTaskId);

                return provider.RunQuery(sSql.ToString(), "PROCESSDEFINITION").Tables["PROCESSDEFINITION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Resolves the workflow version and class that own a transition, using a TRANSITION join
        /// shaped like the task lookup above.
        /// </summary>
        public DataTable getProcessDefinitionFromTransition(int iTransitionId)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder sSql = new StringBuilder("SELECT WORKFLOW.idWorkflow, WFCLASS.idWfClass, ");
                sSql.Append(" WFCLASS.wfClsName, WFCLASS.wfClsDisplayName, ");
                sSql.Append(" WFCLASS.wfClsDescription, WFCLASS.wfClsHelpText, WORKFLOW.idGlobalForm, WORKFLOW.idSummaryForm, WORKFLOW.formsVersion,  ");
                sSql.Append(" WORKFLOW.wfCreationDate, WFCLASS.idAllocPrinciple, WFCLASS.idwfAccessType, ");
                sSql.Append(" WORKFLOW.wfActive, ");
                sSql.Append(" WORKFLOW.wfVersion, " + "WORKFLOW.wfEstimatedDuration " + CWorkflowManager.WfManager.IIfExtendedDurationSupported(@", WORKFLOW.wfExtEstimatedDuration,", ",") + "");
                sSql.Append(" WORKFLOW.wfSupportsScopes, ");
                sSql.Append(" WORKFLOW.wfCaseAccessType, ");
                sSql.Append(" WFCLASS.wfClsUseParentRadNumber, ");
                sSql.Append(" WFCLASS.wfClsDisplayOrder, ");
                sSql.Append(" WFCLASS.display, ");
                sSql.Append(" WFCLASS.wfClsHelpURL, ");
                sSql.Append(" WORKFLOW.guidworkflow, ");
                sSql.Append(" WFCLASS.guidWFClass ");
                sSql.Append(" FROM WFCLASS, WORKFLOW, TRANSITION ");
                sSql.Append(" WHERE WFCLASS.idWfClass = WORKFLOW.idWfClass ");
                sSql.Append(" AND WORKFLOW.idWorkflow = TRANSITION.idWorkflow ");
                // AppendFormat writes the transition id into the text, so transition 40 gives "AND
                // TRANSITION.idTransition = 40".
                sSql.AppendFormat(" AND TRANSITION.idTransition = {0} ", iTransitionId);

                return provider.RunQuery(sSql.ToString(), "PROCESSDEFINITION").Tables["PROCESSDEFINITION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns every column of every row in VWBA_APPLICATION, unfiltered. The result's columns
        /// follow whatever that view defines.
        /// </summary>
        public DataTable getApplications()
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder sSql = new StringBuilder("SELECT VWBA_APPLICATION.* ");
                sSql.Append(" FROM VWBA_APPLICATION ");
                
                return provider.RunQuery(sSql.ToString(), "APPLICATION").Tables["APPLICATION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Reads the APPLICATION table directly, not the VWBA_APPLICATION view used by
        /// getApplications, and matches on the integer key.
        /// </summary>
        public DataTable getApplicationById(int idApplication)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder sSql = new StringBuilder("SELECT APPLICATION.* ");
                sSql.Append(" FROM APPLICATION ");
                sSql.Append(" WHERE idApplication = @idApplication ");

                provider.AddParameter("@idApplication", EDataType.Int, 0, idApplication);
                
                return provider.RunQuery(sSql.ToString(), "APPLICATION").Tables["APPLICATION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally 
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        public DataTable getApplicationById(Guid idApplication)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                StringBuilder sSql = new StringBuilder("SELECT APPLICATION.* ");
                sSql.Append(" FROM APPLICATION ");
                sSql.Append(" WHERE guidApplication = @idApplication ");

                provider.AddParameter("@idApplication", EDataType.Guid, 0, idApplication);

                return provider.RunQuery(sSql.ToString(), "APPLICATION").Tables["APPLICATION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets the application data using the idEnt of an entity that belongs to a process
        /// It runs the following query:
        /// select distinct e.guidEnt, ap.guidApplication, ap.appDisplayName from BAWFCLASS_ENTITY BE 
        /// inner join WFCLASS wf on BE.idWfClass = wf.idWfClass
        /// inner join CATEGORY c on c.idCategory = wf.idCategory
        /// inner join APPLICATION ap on ap.idApplication = c.idApplication
        /// inner join ENTITY e on e.idEnt = ap.idEntityPV
        /// where BE.idEnt = @idEnt
        /// </summary>
        /// <param name="idEnt">id of the entity</param>
        public DataTable GetApplicationByProcessEntity(int idEnt)
        {
            // The guidEnt returned is that of the entity linked to the application through
            // idEntityPV, not of the entity passed in. DISTINCT collapses the duplicates that
            // arise when the entity is attached to several classes of the same application,
            // leaving one row per application.
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                
                var sSql = new StringBuilder("select distinct e.guidEnt, ap.guidApplication, ap.appDisplayName ");
                sSql.Append("  from BAWFCLASS_ENTITY BE ");
                sSql.Append("  inner join WFCLASS wf on BE.idWfClass = wf.idWfClass ");
                sSql.Append("  inner join CATEGORY c on c.idCategory = wf.idCategory ");
                sSql.Append("  inner join APPLICATION ap on ap.idApplication = c.idApplication ");
                sSql.Append("  inner join ENTITY e on e.idEnt = ap.idEntityPV ");
                sSql.Append(" where BE.idEnt = @idEnt ");

                provider.AddParameter("@idEnt", EDataType.Int, 0, idEnt);

                // The table is named APPLICATION, like the table from the application lookups,
                // although its columns are only the three selected above.
                return provider.RunQuery(sSql.ToString(), "APPLICATION").Tables["APPLICATION"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message, pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }
        
        /// <summary>
        /// Lists every column of the categories belonging to the application whose appName matches.
        /// An unknown name gives an empty table.
        /// </summary>
        public DataTable getCategories(string sApplicationName)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = new StringBuilder("SELECT VWBA_CATEGORY.* ");
                sSql.Append(" FROM VWBA_CATEGORY, VWBA_APPLICATION ");
                sSql.Append(" WHERE VWBA_CATEGORY.idApplication = VWBA_APPLICATION.idApplication ");
                // AppendFormat is called with no arguments and the text has no placeholders, so it
                // simply appends the predicate. The name is matched through the bound parameter.
                sSql.AppendFormat(" AND VWBA_APPLICATION.appName = @ApplicationName ");

                provider.AddParameter("@ApplicationName", EDataType.VarChar, 26, sApplicationName);
                return provider.RunQuery(sSql.ToString(), "CATEGORY").Tables["CATEGORY"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Lists the classes of a named category together with workflow columns. VWBA_WORKFLOW is
        /// joined without a status filter, so a class appears once per version. For example, a
        /// class with versions 1 and 2 yields two rows that share all the VWBA_WFCLASS columns.
        /// </summary>
        public DataTable getWorkflowClasses(string sCategoryName)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = new StringBuilder("SELECT VWBA_WFCLASS.* , VWBA_WORKFLOW.wfSupportsScopes, VWBA_WORKFLOW.wfCaseAccessType, VWBA_WORKFLOW.idGlobalForm, VWBA_WORKFLOW.idSummaryForm, VWBA_WORKFLOW.formsVersion, VWBA_WORKFLOW.guidworkflow ");
                sSql.Append(" FROM VWBA_WFCLASS, VWBA_CATEGORY, VWBA_WORKFLOW ");
                sSql.Append(" WHERE VWBA_WFCLASS.idCategory = VWBA_CATEGORY.idCategory ");
                sSql.Append(" AND VWBA_WORKFLOW.idWFClass = VWBA_WFCLASS.idWFClass ");
                sSql.AppendFormat(" AND VWBA_CATEGORY.catName = @CategoryName ");
                          
                provider.AddParameter("@CategoryName", EDataType.VarChar, 26, sCategoryName);
                
                return provider.RunQuery(sSql.ToString(), "WFCLASS").Tables["WFCLASS"];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the idWfClass of the class with the given name as the raw scalar from
        /// RunQueryScalar, so callers must test and convert it themselves. When several rows match,
        /// the scalar comes from the first row returned.
        /// </summary>
        public object getProcessDefinitionId(string sProcDefName)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = new StringBuilder("SELECT VWBA_WFCLASS.idWfClass ");
                sSql.Append(" FROM VWBA_WFCLASS ");
                sSql.Append(" WHERE VWBA_WFCLASS.wfClsName = @sProcDefName ");

                provider.AddParameter("@sProcDefName", EDataType.VarChar, 26, sProcDefName);

                return provider.RunQueryScalar(sSql.ToString());
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }        

        /// <summary>
        /// GUID counterpart of getProcessDefinitionId. The using block disposes the provider
        /// whether the query succeeds or throws, which stands in for the try/finally used by the
        /// other methods.
        /// </summary>
        internal Guid? getProcessDefinitionGuid(string sProcDefName)
        {
            using (var provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
            {
                try
                {
                    var sSql = "SELECT guidWfClass " +
                               " FROM VWBA_WFCLASS " +
                               " WHERE wfClsName = @sProcDefName ";

                    provider.AddParameter("@sProcDefName", EDataType.VarChar, 26, sProcDefName);

                    var result = provider.RunQueryScalar(sSql);
                    // A null or database-null scalar, as judged by UtilCommons.IsNull, is turned
                    // into a null Guid? before any conversion is tried.
                    if (UtilCommons.IsNull(result)) return null;

                    // The scalar is converted by parsing its string form, so this works both when
                    // the driver returns a Guid and when it returns the GUID as text.
                    return new Guid(result.ToString());
                }
                catch (ProviderException pe)
                {
                    throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message, pe);
                }
            }
        }

        /// <summary>
        /// Returns the idTestCase values recorded for a case. The result is read with Tables[0], so
        /// it does not depend on the table name passed to RunQuery.
        /// </summary>
        public DataTable getIdTestCases(int idCase)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                StringBuilder sSql = new StringBuilder("SELECT idTestCase ");
                sSql.Append(" FROM BATESTWFCASE ");
                // The case id is written into the text inside single quotes, so case 15 gives
                // "WHERE BATESTWFCASE.idCase = '15'".
                sSql.AppendFormat(" WHERE BATESTWFCASE.idCase = '{0}' " , idCase.ToString());
                                
                return provider.RunQuery(sSql.ToString(), "BATESTWFCASE").Tables[0];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message,pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns the wfActive predicate to append to a query: Active gives "= 1", Inactive gives
        /// "= 0", and any other value gives an empty string, which leaves the query unfiltered.
        /// Each non-empty result starts with a space and AND and names VWBA_WORKFLOW, so it is only
        /// valid appended after an existing WHERE clause in a query whose FROM list includes that
        /// view.
        /// </summary>
        public string getStatusFilter(EStatus status)
        {
            if(status==EStatus.Active)
            {
                return " AND VWBA_WORKFLOW.wfActive = 1"; 
            }
            else if (status == EStatus.Inactive)
            {
                return " AND VWBA_WORKFLOW.wfActive = 0";
            }
            return "";
        }

        /// <summary>
        /// Lists tasks from the active versions of the class with the given GUID, limited to the
        /// fixed list of idTaskType values in the WHERE clause. This query joins the WORKFLOW table
        /// directly and tests W.wfActive itself, so it does not use getStatusFilter.
        /// </summary>
        public DataTable GetTasksByProcess(Guid wfClassGuid)
        {
            IDataProvider provider = null;
            
            try
            {
                
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // Declared const because the whole statement is a concatenation of literals, which
                // the compiler joins into one string. The class GUID is supplied only through the
                // bound parameter.
                const string sSql = "SELECT WC.wfClsName, WC.wfClsDisplayName, T.guidTask, T.idTask, T.tskName, T.tskDisplayName " +
                "FROM TASK T " +
                "INNER JOIN WORKFLOW W ON T.idWorkflow = W.idWorkflow " +
                "INNER JOIN WFCLASS WC ON W.idWFClass = WC.idWfClass " +
                "WHERE WC.guidWFClass = @wfClassGuid AND W.wfActive = 1 AND T.idTaskType IN (2,21,39,43,23,12)";
                
                provider.AddParameter("@wfClassGuid", EDataType.Guid, 0, wfClassGuid);
                return provider.RunQuery(sSql, "TASKS").Tables[0];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message, pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        public DataTable GetTasksByProcess(int wfClassId)
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                var sSql = new StringBuilder("SELECT WC.wfClsName, WC.guidWFClass, WC.wfClsDisplayName, T.guidTask, T.idTask, T.tskName, T.tskDisplayName FROM TASK T ");
                sSql.Append("INNER JOIN WORKFLOW W ON T.idWorkflow = W.idWorkflow ");
                sSql.Append("INNER JOIN WFCLASS WC ON W.idWFClass = WC.idWfClass ");
                sSql.AppendFormat("WHERE {0}W.wfActive = 1 AND T.idTaskType IN (2,21,39,43,23,12)", wfClassId != -1 ? "WC.idWfClass = @idWfClass AND " : "");

                provider.AddParameter("@idWfClass", EDataType.Int, 0, wfClassId);
                // The result is taken by index rather than by the TASKS name, the same as in the
                // GUID overload.
                return provider.RunQuery(sSql.ToString(), "TASKS").Tables[0];
            }
            catch (ProviderException pe)
            {
                throw new DataAccessException(BaseApplicationException.ENumberError.eSQLExecutingQuery, pe.Message, pe);
            }
            finally
            {
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        #region Dispose Members

        /// <summary>
        /// Has an empty body. Every query disposes its own provider before returning, so the
        /// instance holds nothing between calls that would need releasing.
        /// </summary>
        public void Dispose()
        {            
        }

        
        #endregion
}
}
