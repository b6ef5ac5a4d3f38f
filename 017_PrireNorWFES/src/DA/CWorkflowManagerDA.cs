using ServiceLocator = Prirenor.Injection.ServiceLocator;
namespace PrireNor.WFES.DA
{
    using System;

    using Prirenor.DA;
    using Prirenor.DA.Exceptions;

    /// <summary>
    /// Class that resolves all the SQL that has do de deal with the database
    /// </summary>
    public class CWorkflowManagerDA
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CWorkflowManagerDA"/> class.
        /// </summary>
        public CWorkflowManagerDA()
        {
        }

        #endregion Constructor

        /// <summary>
        /// Cleans the test data.
        /// </summary>
        /// <param name="iCaseId">The i case id.</param>
        /// <returns><c>true</c> if the case belongs to a test case and its data was removed, <c>false</c> otherwise.</returns>
        /// <exception cref="PrireNor.WFES.ExceptionManagement.DA.DataAccessException"></exception>
        public static bool cleanTestData(int iCaseId)
        {
            bool result = false;
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // The case id is formatted into the SQL text rather than bound as a parameter;
                // being an int, it can only add digits and a sign. DISTINCT lets a case linked
                // several times still yield one idTestCase.
                object oIdTestCaseInProgress = provider.RunQueryScalar(string.Format(@"SELECT DISTINCT idTestCase FROM BATESTWFCASE WHERE idCase = {0}", iCaseId));

                // A case with no row in BATESTWFCASE returns null, and one with a null idTestCase
                // returns DBNull; in either case nothing is deleted and the method returns false.
                if (null != oIdTestCaseInProgress && DBNull.Value != oIdTestCaseInProgress)
                {
                    //It's required to drop first all records that have reference with ContactHistoryId field on Assignation Service table
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Log.Loggers.Assignation.
                        AssignationLogService>.Service.DeleteAssignationLogIdCase(iCaseId);

                    // Rows that point at a case or work item are deleted before WORKITEM,
                    // WORKITEMCL, WFCASECL and WFCASE, which are removed last; moving a parent
                    // delete earlier can break references the dependent rows still hold.
                    provider.RunQuery(string.Format(@"DELETE FROM ASYNCHWORKITEM WHERE idCase = {0}", iCaseId));
                    provider.RunQuery(string.Format(@"DELETE FROM CASESTATELOG WHERE idCase = {0}", iCaseId));
                    // Child rows keyed by work item are found through WORKITEM, so they must go
                    // before WORKITEM itself is deleted.
                    provider.RunQuery(string.Format(@"DELETE FROM CURRENTASSIGNEE WHERE idWorkItem IN (SELECT WORKITEM.idWorkItem FROM WORKITEM WHERE WORKITEM.idCase = {0})", iCaseId));
                    //It's required to drop first all records that have reference with ExtendedLogParent field on Extended Log Service table
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Log.Loggers.Extended.
                        ExtendedLogService>.Service.DeleteExtendedLogIdCase(iCaseId);

                    provider.RunQuery(string.Format(@"DELETE FROM ROLLBACKSTACK WHERE idCase = {0}", iCaseId));
                    provider.RunQuery(string.Format(@"DELETE FROM SPLITEXITCOUNTER WHERE idWorkItem IN (SELECT WORKITEM.idWorkItem FROM WORKITEM WHERE WORKITEM.idCase = {0})", iCaseId));
                    provider.RunQuery(string.Format(@"DELETE FROM SUBPROCMULTIINSTCOUNT WHERE idCase = {0}", iCaseId));
                    //It's required to drop first all records that have reference with TransitionLogParent field on Transition Log Service table
                    Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<PrireNor.Log.Loggers.Assignation.
                        TransitionLogService>.Service.DeleteTransitionLogIdCase(iCaseId);

                    provider.RunQuery(string.Format(@"DELETE FROM WFCASEABORTREASON WHERE idCase = {0}", iCaseId));
                    // Work item state logs can belong to rows in WORKITEM or in WORKITEMCL, so
                    // both tables are searched before either is emptied.
                    provider.RunQuery(string.Format(@"DELETE FROM WISTATELOG WHERE idWorkItem IN (SELECT WORKITEM.idWorkItem FROM WORKITEM WHERE WORKITEM.idCase = {0})", iCaseId));
                    provider.RunQuery(string.Format(@"DELETE FROM WISTATELOG WHERE idWorkItem IN (SELECT WORKITEMCL.idWorkItem FROM WORKITEMCL WHERE WORKITEMCL.idCase = {0})", iCaseId));
                    provider.RunQuery(string.Format(@"DELETE FROM WORKITEMSTACK WHERE idCase = {0}", iCaseId));
                    provider.RunQuery(string.Format(@"DELETE FROM WORKITEM WHERE idCase = {0}", iCaseId));
                    provider.RunQuery(string.Format(@"DELETE FROM WORKITEMCL WHERE idCase = {0}", iCaseId));
                    provider.RunQuery(string.Format(@"DELETE FROM WFCASECL WHERE idCase = {0}", iCaseId));
                    provider.RunQuery(string.Format(@"DELETE FROM WFCASE WHERE idCase = {0}", iCaseId));
                    // Each delete runs as its own statement with no shared transaction here, so a
                    // failure part way leaves the earlier deletes in place.
                    result = true;
                }

                return result;
            }
            catch (ProviderException ex)
            {
                // Every provider failure, including the deletes, is reported with the select query
                // error number.
                throw new ExceptionManagement.DA.DataAccessException(
                    Defs.BaseApplicationException.ENumberError.select_query_exception, ex.Message, ex);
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
        /// Get current value of deleteTemporaryUploadFiles
        /// </summary>
        /// <returns>Boolean value of the flag</returns>
        public bool VerifyDeleteTemoraryFilesFlag()
        {
            // The setting is stored as '1'/'0' (DisableDeleteTemporaryFilesFlag writes '0') or as true/false.
            string value = PrireNor.EntityManager.Util.PrirenorInfoUtil.GetDeleteTemporaryFiles();
            return value == "1" || (bool.TryParse(value, out bool flag) && flag);
        }

        /// <summary>
        /// Set value false for column deleteTemporaryUploadFiles
        /// </summary>
        public void DisableDeleteTemporaryFilesFlag()
        {
            IDataProvider provider = null;

            try
            {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);

                // Stores '0' as text; this is the value the delete temporary files setting is
                // switched off with. No other row is changed.
                provider.RunQuery(@"UPDATE BIZAGIINFO SET BAVALUE = '0' WHERE BAINFO = 'DeleteTemporaryFiles'");
            }
            catch (ProviderException ex)
            {
                throw new ExceptionManagement.DA.DataAccessException(
                    Defs.BaseApplicationException.ENumberError.select_query_exception, ex.Message, ex);
            }
            finally
            {
                // Free resources
                if (provider != null)
                {
                    provider.Dispose();
                }
            }
        }

        /// <summary>
        /// Gets Id WFClass by name
        /// </summary>
        /// <param name="name">Name type of Process</param>
        /// <returns>Id type Id Process</returns>
        public int GetIdWFClassByName(string name)
        {
            IDataProvider provider = null;
            int id;
            try {
                provider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
                // The name is bound as a parameter, so quotes or other SQL characters in it stay
                // part of the value.
                provider.AddParameter("@wfclassName", name);
                object idNum = provider.RunQueryScalar("SELECT idWfClass FROM VWBA_WFCLASS WHERE wfClsName = @wfclassName");
                // An unknown name gives 0, so callers cannot tell a missing process type from id
                // 0. If more than one row matches, only the first value returned is used.
                id = idNum != null ? Convert.ToInt32(idNum) : 0;
                 }
            catch (ProviderException ex)
            {
                throw new ExceptionManagement.DA.DataAccessException(
                    Defs.BaseApplicationException.ENumberError.select_query_exception, ex.Message, ex);
            }
            finally
            {
                // Free resources
                if (provider != null)
                {
                    provider.Dispose();
                }
            }

            // Reached only when the try block completes, because the catch always rethrows, so id
            // is always assigned here.
            return id;
        }

        /// <summary>
        /// Release all resources
        /// </summary>
        public void Dispose()
        {
            // Nothing to do
        }
    }
}
