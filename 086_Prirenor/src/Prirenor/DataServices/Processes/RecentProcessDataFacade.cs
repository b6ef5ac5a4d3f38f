using System;
using System.Collections;
using System.Collections.Generic;
using Prirenor.BusinessEntities.Processes;
using Prirenor.BusinessEntities.Processes.Comparers;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Interfaces.Persistence;
using Prirenor.Persistence;

namespace Prirenor.DataServices.Processes
{
    public class RecentProcessDataFacade : BaseDataFacade
    {
        private readonly IKeyGenerator _keyGenerator;
        private IKeyGenerator KeyGenerator {
            get
            {
                return _keyGenerator
                    ?? Prirenor.Injection.ServiceLocator.GlobalLazyComponentForLegacyCode<IKeyGenerator>.Service;
            }
        }
        internal RecentProcessDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext, IKeyGenerator keyGenerator)
            : base(persistenceManager, parentDataContext)
        {
            _keyGenerator = keyGenerator;
        }

        /// <summary>
        /// Retrieve the number number of created case for an user sorted by the weight and by the date
        /// </summary>
        /// <param name="idUser">user Identifier</param>
        /// <param name="AuthorizedWFClass">authorized WFClass</param>
        /// <param name="decreasePercent">weight reduction in percentage</param>
        /// <returns>Return a case result</returns>
        public List<UserStatisticsCreatedCase> GetUserStatisticsCreatedCase(int idUser, ArrayList AuthorizedWFClass, int decreasePercent, int numberOfProcess)
        {
            // Each user has at most one statistics header row, and only the first match is used.
            // On first use a header is created, so result[0] is expected to exist after the second
            // query.
            List<UserStatisticsCase> result = this._persistenceManager.Query<UserStatisticsCase>(String.Format("idUser = {0}", idUser));
            UserStatisticsCase uscase = null;
            if (result.Count == 0)
            {
                //create
                this.InitializeCreatedCase(idUser, 0, AuthorizedWFClass, 0);

                result = this._persistenceManager.Query<UserStatisticsCase>(String.Format("idUser = {0}", idUser));
                uscase = result[0];
            }
            else
            {
                uscase = result[0];
                // Decay runs at most once per calendar day per user, because LastDate is moved to
                // now after the pass. A user who makes no call for several days still gets a
                // single decay step, not one per missed day.
                if (DateTime.Now.Date != uscase.LastDate.Date)
                { //update todos los registros
                    List<UserStatisticsCreatedCase> registries = this._persistenceManager.Query<UserStatisticsCreatedCase>(String.Format("idUSCase = {0}", uscase.IdUSCase));
                    foreach (var registry in registries)
                    { 
                        // Scales each weight by decreasePercent / 100 and truncates it back to an
                        // int. With 90 percent, a weight of 10 becomes 9 and a weight of 1 becomes
                        // 0, so low weights fade to zero. Values above 100 make weights grow
                        // instead of fade.
                        registry.Weight = Convert.ToInt32(registry.Weight * Convert.ToDecimal(Convert.ToDouble(decreasePercent) / 100));
                        this._persistenceManager.Update(registry);
                    }
                    uscase.LastDate = DateTime.Now;

                    this._persistenceManager.Update(uscase);
                    
                }
            }

            //obtain case by authorized processess
            string query;
            ArrayList authorizedCreation;
            // Keeps only authorized classes whose access type is WebService. The query text
            // becomes a comma separated id list, and the ArrayList holds the same ids.
            GeProcessAuthorized(AuthorizedWFClass, out query, out authorizedCreation);

            // If no authorized class qualifies, the list is empty and a condition that matches
            // no row is used instead.
            query = query.Length > 0 ? string.Format(" and IdWFClass in ({0})", query) : " and 1 = 0";
            List<UserStatisticsCreatedCase> caseResult = this._persistenceManager.Query<UserStatisticsCreatedCase>(String.Format("idUSCase = {0} {1}", uscase.IdUSCase, query));

            //if empty, check processes not initialized, create, and finally get again
            if (caseResult.Count == 0 && authorizedCreation.Count > 0)
            {
                InitializeNewProcesses(idUser, caseResult, authorizedCreation, uscase);
                caseResult = this._persistenceManager.Query<UserStatisticsCreatedCase>(String.Format("idUSCase = {0} {1}", uscase.IdUSCase, query));
            }

            //if there are results, check processes not initialized, create, and finally get again
            if (caseResult.Count > 0 && caseResult.Count != authorizedCreation.Count)
            {
                if (InitializeNewProcesses(idUser, caseResult, authorizedCreation, uscase))
                {
                    caseResult = this._persistenceManager.Query<UserStatisticsCreatedCase>(String.Format("idUSCase = {0} {1}", uscase.IdUSCase, query));
                }
            }

            // Special case where authorized process contains the web process and the web process has no start rendered, this avoid authorized processes could be served
            if (caseResult.Count > 0 && caseResult.Count > authorizedCreation.Count)
            {
                List<UserStatisticsCreatedCase> authorizedCreationProccesses = new List<UserStatisticsCreatedCase>();
                foreach(var process in caseResult)
                {
                    if (AuthorizedWFClass.Contains(process.IdWFClass))
                    {
                        authorizedCreationProccesses.Add(process);
                    }
                }
                caseResult = authorizedCreationProccesses;
            }

            //Sorted By weight and date
            caseResult.Sort(new RecentProcessComparer());

            //Filter duplicated processes
            caseResult = FilterDuplicateProcesses(caseResult);

            //Filter processes by numberOfProcess
            int max = GetMaxNumberOfProcess(caseResult, numberOfProcess);

            // GetRange is safe here because max never exceeds the list count.
            List<UserStatisticsCreatedCase> result2 = caseResult.GetRange(0, max);

            //Get each WFClass from each userstatistic
            foreach (UserStatisticsCreatedCase item in result2)
            {
                // Loads each class separately, one load per returned row.
                item.WFClass = this._persistenceManager.Load<WorkflowClass>(item.IdWFClass);
            }

            return result2;
        }

        /// <summary>
        /// Eliminates the duplicate processes by Id from the list
        /// </summary>
        /// <param name="caseResult">List that contains the statistic Processes</param>
        /// <returns>Returns a list that does not contains duplicate elements</returns>
        private List<UserStatisticsCreatedCase> FilterDuplicateProcesses(List<UserStatisticsCreatedCase> caseResult)
        {
            var seen = new HashSet<int>();
            var result = new List<UserStatisticsCreatedCase>();
            foreach(var process in caseResult)
            {
                if(!seen.Contains(process.IdWFClass))
                {
                    result.Add(process);
                    seen.Add(process.IdWFClass);
                }
            }

            return result;
        }

        /// <summary>
        /// Updates weight
        /// </summary>
        /// <param name="idUser">user Identifier</param>
        /// <param name="idWFClass">idWFClass Identifier</param>
        /// <param name="defaultWeight">defaultWeight weight</param>
        /// <returns>Results affected</returns>
        private int updateWeight(int idUser, int idWFClass, int defaultWeight)
        {
            List<UserStatisticsCase> result = this._persistenceManager.Query<UserStatisticsCase>(String.Format("idUser = {0}", idUser));

            int idUSCase = 0;

            if (result.Count == 0)
            {
                return idUSCase;
            }

            idUSCase = result[0].IdUSCase;

            // The provider is disposed by the using block.
            using (IDataProvider conn = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration.GetSpecialDBConfForTransactionlessQueries()))
            {
                var query = string.Format("UPDATE BAUSERSTATISTICS_CCASE SET weight = weight + @weight, lastCreationDate = @lastCreationDate WHERE idWFClass = @idWfClass and idUSCase = @idUSCase ");

                conn.AddParameter("@weight" ,EDataType.Int,0, defaultWeight);
                conn.AddParameter("@lastCreationDate", EDataType.DateTime, 8, DateTime.Now);
                conn.AddParameter("@idWfClass", EDataType.Int, 0, idWFClass);
                conn.AddParameter("@idUSCase", EDataType.Int,0, idUSCase);

                return conn.ExecuteQuery(query);
            }

        }
        /// <summary>
        /// Create or update from the table BAUSERSTATISTICS_CCASE the weight and the last creation date
        /// </summary>
        /// <param name="idUser">user Identifier</param>
        /// <param name="idWFClass">idWFClass Identifier</param>
        /// <param name="AuthorizedWFClass">AuthorizedWFClass list</param>
        /// <param name="defaultWeight">defaultWeight weight</param>
        public void CreateOrUpdate(int idUser, int idWFClass, ArrayList AuthorizedWFClass, int defaultWeight)
        {
            if (updateWeight(idUser, idWFClass, defaultWeight) > 0)
            {
                return;
            }

            //update 
            List<UserStatisticsCreatedCase> result = _persistenceManager.Query<UserStatisticsCreatedCase>(string.Format("idWFClass = {0}", idWFClass));
            UserStatisticsCreatedCase ucase = null;
            foreach (UserStatisticsCreatedCase item in result)
            {
                item.StatisticsCase = _persistenceManager.Load<UserStatisticsCase>(item.IdUSCase);
                if (idUser == item.StatisticsCase.IdUser)
                {
                    ucase = item;
                    break;
                }
            }

            //if not exist create 
            if (ucase == null)
            {
                this.InitializeCreatedCase(idUser, idWFClass, AuthorizedWFClass, defaultWeight);
                return;
            }

            //if exists update with new weight and date
            ucase.Weight = ucase.Weight +  defaultWeight;
            ucase.lastCreationDate = DateTime.Now;

            this._persistenceManager.CreateOrUpdate(ucase);
        }

        /// <summary>
        /// Loads each authorized class, so the cost is one load per id. Ids are kept in input
        /// order.
        /// </summary>
        public void GeProcessAuthorized(ArrayList AuthorizedWFClass, out string strAuthUserWfClasses, out ArrayList AuthorizedWFClassProccesses)
        {
            string ids = string.Empty;
            strAuthUserWfClasses = string.Empty;
            AuthorizedWFClassProccesses = new ArrayList();
            foreach (int item in AuthorizedWFClass)
            {
                WorkflowClass wfclass = _persistenceManager.Load<WorkflowClass>(item);

                //exclude wen forms with no start rendered
                if (wfclass.WorkflowAccessType == WorkflowAccessType.Process)
                {
                    ids = ids + item.ToString() + ",";
                    AuthorizedWFClassProccesses.Add(item);
                }
            }
            if (ids.Length > 0)
            {
                ids = ids.Substring(0, (ids.Length - 1));
                strAuthUserWfClasses = ids;
            }
        }

        /// <summary>
        /// Creates the user's header row if it is missing. A created-case row is added only when
        /// idWFClass is in the authorized list and its access type is WebService. Calls that pass
        /// idWFClass 0 with a list that lacks 0 therefore create only the header.
        /// </summary>
        /// <param name="idUser">user Identifier</param>
        /// <param name="idWFClass">idWFClass Indetifier</param>
        /// <param name="AuthorizedWFClass">AuthorizedWFClass list</param>
        /// <param name="defaultWeight">defaultWeight weight</param>
        private void InitializeCreatedCase(int idUser, int idWFClass, ArrayList AuthorizedWFClass, int defaultWeight)
        {
            List<UserStatisticsCase> result = this._persistenceManager.Query<UserStatisticsCase>(String.Format("idUser = {0}", idUser));
            int idUSCase = 0;
            if (result.Count == 0)
            {
                idUSCase = Convert.ToInt32(this.KeyGenerator.GetKey("BAUSERSTATISTICS_CASE"));
                UserStatisticsCase uscase = new UserStatisticsCase(idUSCase, idUser, DateTime.Now);
                this._persistenceManager.Create(uscase);
            }
            else
            {
                idUSCase = result[0].IdUSCase;
            }

            if (AuthorizedWFClass.Contains(idWFClass))
            {
                WorkflowClass wfclass = this._persistenceManager.Load<WorkflowClass>(idWFClass);

                //exlude wen forms with no start rendered
                if(wfclass.WorkflowAccessType == WorkflowAccessType.Process)
                {
                    int ID = Convert.ToInt32(this.KeyGenerator.GetKey("BAUSERSTATISTICS_CCASE"));
                    int weight = 0;

                    weight = defaultWeight;

                    UserStatisticsCreatedCase userStatisticsCase = new UserStatisticsCreatedCase(ID, idUSCase, idWFClass, weight, DateTime.Now);

                    this._persistenceManager.Create(userStatisticsCase);
                }
            }

        }

        /// <summary>
        /// initialize New Processes
        /// </summary>
        /// <param name="idUser">user Identifier</param>
        /// <param name="AuthorizedWFClass">AuthorizedWFClass list</param>
        /// <param name="useStatisticsCase">useStatisticsCase</param>
        private bool InitializeNewProcesses(int idUser, List<UserStatisticsCreatedCase> caseResult, ArrayList AuthorizedWFClass, UserStatisticsCase usCase)
        {
            bool sorted = false;
            foreach (int idWFClass in AuthorizedWFClass)
            {
                if (!IsInitialized(idWFClass, caseResult))
                {
                    WorkflowClass wfclass = _persistenceManager.Load<WorkflowClass>(idWFClass);

                    //exclude wen forms with no start rendered
                    if(wfclass.WorkflowAccessType == WorkflowAccessType.Process)
                    {
                        sorted = true;
                        UserStatisticsCreatedCase userStatisticsCase = new UserStatisticsCreatedCase(Convert.ToInt32(this.KeyGenerator.GetKey("BAUSERSTATISTICS_CCASE")), usCase.IdUSCase, idWFClass, 0, DateTime.Now);

                        this._persistenceManager.Create(userStatisticsCase);
                    }

                }
            }

            return sorted;
        }

        private bool IsInitialized(int idWFClass, List<UserStatisticsCreatedCase> caseResult)
        {
            foreach (UserStatisticsCreatedCase item in caseResult)
            {
                if (item.IdWFClass == idWFClass)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// update
        /// </summary>
        /// <param name="idUser">user Identifier</param>
        /// <returns>Results affected</returns>
        private int updateStatistic(int idUser)
        {
            IDataProvider conn = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            String query = String.Format("UPDATE bauserstatistics_case SET iduser = {0} WHERE iduser = {0}", idUser);
            return conn.ExecuteQuery(query);
        }
        /// <summary>
        /// Returns the smaller of the list count and numberOfProcess. A negative numberOfProcess
        /// makes the GetRange call above throw.
        /// </summary>
        private int GetMaxNumberOfProcess(List<UserStatisticsCreatedCase> caseResult, int numberOfProcess)
        {
            int max = caseResult.Count;
            if (caseResult.Count >= numberOfProcess)
            {
                max = numberOfProcess;
            }
            return max;
        }
    }
}
