using System.Collections.Generic;
using System.Collections;

using Vision.Persistence;
using PrireNor.BusinessEntities.Processes;
using Vision.Defs;
using Vision.Persistence.Parameter;
using PrireNor.BusinessEntities.Processes.Comparers;
using System;
using Vision.DA;
using UserStatisticsCreatedCase = Prirenor.BusinessEntities.Processes.UserStatisticsCreatedCase;

namespace PrireNor.DataServices.Processes
{
    public class RecentProcessDataFacade : BaseDataFacade
    {
        internal RecentProcessDataFacade(IPersistenceManager persistenceManager, CustomDataContext parentDataContext)
            : base(persistenceManager, parentDataContext) { }

        /// <summary>
        /// Gets the user statistics created case.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="AuthorizedWFClass">The authorized WF class.</param>
        /// <param name="decreasePercent">The decrease percent.</param>
        /// <param name="numberOfProcess">The number of process.</param>
        /// <returns></returns>
        public List<UserStatisticsCreatedCase> GetUserStatisticsCreatedCase(int idUser,
                                                                        ArrayList AuthorizedWFClass,
                                                                        int decreasePercent,
                                                                        int numberOfProcess)
        {

            var stat = base._persistenceManager.Query<UserStatisticsCase>(string.Format("idUser = {0}", idUser));
            UserStatisticsCase userStat = null;
            //Initialize
            if (stat.Count == 0)
            {
                // The call creates the user's header row and a zero-weight row for each
                // Created-access process, so the second query always finds the header.
                InitializeCreatedCase(idUser, 0, AuthorizedWFClass, 0);
                stat = base._persistenceManager.Query<UserStatisticsCase>(string.Format("idUser = {0}", idUser));
                userStat = stat[0];
            }
            else
            {
                userStat = stat[0];
                // Fading runs at most once per calendar day, because LastDate is moved to today
                // right after the weights are updated.
                if (DateTime.Now.Date != userStat.LastDate.Date)
                {
                    //Actualiza los pesos 
                    var updateList = base._persistenceManager.Query<UserStatisticsCreatedCase>(string.Format("idUSCase = {0}", userStat.IdUSCase));
                    foreach (UserStatisticsCreatedCase item in updateList)
                    {
                        // Scales each weight by decreasePercent/100 and rounds to an integer, so
                        // decreasePercent 90 turns weight 25 into 22.5, stored as 22. A value of
                        // 100 leaves weights as they are, and 0 clears them.
                        item.Weight = Convert.ToInt32(item.Weight * Convert.ToDecimal(Convert.ToDouble(decreasePercent) / 100));
                        base._persistenceManager.Update(item);
                    }

                    userStat.LastDate = DateTime.Now;
                    base._persistenceManager.Update(userStat);
                }

            }
            //Continue
            string listWFClass = string.Empty;
            //Validates the wfClass Access = Created
            string wFClassCriteria = string.Empty;
            ArrayList listWFClassNotFound = new ArrayList();
            foreach (int id in AuthorizedWFClass)
            {
                WorkflowClass wf = base._persistenceManager.Load<WorkflowClass>(id);
                if (wf.WorkflowAccessType == WorkflowAccessType.Process)
                {
                    listWFClass = listWFClass + id.ToString() + ",";
                    // Despite its name, this list holds the authorized processes that do have
                    // Created access. It is compared against the query counts below.
                    listWFClassNotFound.Add(id);
                }
            }


            if (listWFClass.Length > 0)
            {
                // Drops the trailing comma, so ids 4 and 7 give " and IdWFClass in (4,7)". With no
                // Created-access process there is no filter, and every row of the user is
                // returned.
                listWFClass = listWFClass.Substring(0, listWFClass.Length - 1);
                wFClassCriteria = string.Format(" and IdWFClass in ({0})", listWFClass);
            }


            var caseResult = base._persistenceManager.Query<UserStatisticsCreatedCase>(string.Format("idUSCase = {0} {1}", userStat.IdUSCase, wFClassCriteria));
            // The header exists but has no rows for these processes, so forceCreate adds rows
            // under the existing header instead of returning early.
            if (caseResult.Count == 0 && listWFClassNotFound.Count > 0)
            {
                InitializeCreatedCase(idUser, 0, listWFClassNotFound, 0, true);
                caseResult = base._persistenceManager.Query<UserStatisticsCreatedCase>(string.Format("idUSCase = {0} {1}", userStat.IdUSCase, wFClassCriteria));
            }

            //Initialize wfclass no statistics
            if (caseResult.Count > 0 && caseResult.Count != listWFClassNotFound.Count)
                if (InitializeNewProcesses(idUser, caseResult, listWFClassNotFound, userStat))
                    caseResult = base._persistenceManager.Query<UserStatisticsCreatedCase>(string.Format("idUSCase = {0} {1}", userStat.IdUSCase, wFClassCriteria));



            //Validamos que los procesos que están en la consulta exista en la lista de authorized
            if (caseResult.Count > 0)
                if (caseResult.Count > listWFClassNotFound.Count)
                {
                    List<UserStatisticsCreatedCase> caseResultAux = new List<UserStatisticsCreatedCase>();
                    foreach (UserStatisticsCreatedCase item in caseResult)
                    {
                        if (AuthorizedWFClass.Contains(item.IdWFClass))
                        {
                            caseResultAux.Add(item);
                        }
                    }

                    caseResult = caseResultAux;

                }

            // The comparer decides the shortcut order, with the most-used processes expected
            // first.
            caseResult.Sort(new RecentProcessComparer());
            //Se obtienen cuantos estan maximo en la consulta
            int maxNumberOfProcess = GetMaxNumberOfProcess(caseResult, numberOfProcess);

            // The count is clamped to the list size, so GetRange never goes past the end, even for
            // an empty list.
            var NCaseResult = caseResult.GetRange(0, maxNumberOfProcess);

            //Carga los WFClass
            foreach (UserStatisticsCreatedCase item in NCaseResult)
            {
                // Workflow classes are loaded only for the rows that are returned, not for every
                // row.
                item.WFClass = base._persistenceManager.Load<Prirenor.BusinessEntities.Processes.WorkflowClass>(item.IdWFClass);
            }

            return NCaseResult;
        }

        /// <summary>
        /// Updates the weight.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idWFClass">The id W F class.</param>
        /// <param name="defaultWeight">The default weight.</param>
        /// <returns></returns>
        private int updateWeight(int idUser, int idWFClass, int defaultWeight)
        {
            var stat = base._persistenceManager.Query<UserStatisticsCase>(string.Format("idUser = {0}", idUser));
            int value = 0;
            // Returns 0 when the user has no statistics, and CreateOrUpdate then creates them.
            if (stat.Count == 0)
                return value;

            int idUSCase = stat[0].IdUSCase;

            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            // Adds to the weight in one SQL statement instead of reading and writing it back, so
            // two concurrent increments do not lose one.
            string sql = string.Format("update BAUSERSTATISTICS_CCASE set weight = weight + @weight where idWFClass = @idWfClass and idUSCase = @idUSCase "); 
            dataProvider.AddParameter("@weight", EDataType.Int, 0, defaultWeight);
            dataProvider.AddParameter("@idWfClass", EDataType.Int, 0, idWFClass);
            dataProvider.AddParameter("@idUSCase", EDataType.Int, 0, idUSCase);

            // Returns the number of rows affected. A result of 0 means there is no row for this
            // process and user, so the caller falls back to creating it.
            return dataProvider.ExecuteQuery(sql);
        }

        /// <summary>
        /// Adds the weight to the user's statistic for the process, creating the statistics when missing.
        /// </summary>
        /// <param name="idUser"></param>
        /// <param name="idWFClass"></param>
        /// <param name="AuthorizedWFClass"></param>
        /// <param name="defaultWeight"></param>
        public void CreateOrUpdate(int idUser,
                                    int idWFClass,
                                    ArrayList AuthorizedWFClass,
                                    int defaultWeight)
        {
            // The in-place increment is the common path, and the object-based lookup below only
            // runs when no row was updated.
            if (updateWeight(idUser, idWFClass, defaultWeight) > 0)
                return;

            //Creacion

            //Initialize
            var caseResult = base._persistenceManager.Query<UserStatisticsCreatedCase>(string.Format("idWFClass = {0}", idWFClass));
            UserStatisticsCreatedCase ucc = null;

            foreach (UserStatisticsCreatedCase item in caseResult)
            {
                item.StatisticsCase = base._persistenceManager.Load<Prirenor.BusinessEntities.Processes.UserStatisticsCase>(item.IdUSCase);
                if (idUser == item.StatisticsCase.IdUser)
                {
                    ucc = item;
                    break;
                }

            }

            if (ucc == null)
            {
                // Creating the header also gives this process its starting weight of
                // defaultWeight. If the header already exists, forceCreate is false and nothing is
                // written.
                InitializeCreatedCase(idUser, idWFClass, AuthorizedWFClass, defaultWeight);
                return;
            }

            ucc.Weight = ucc.Weight + defaultWeight;
            base._persistenceManager.CreateOrUpdate(ucc);
        }

        /// <summary>
        /// Initializes the created case.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idWFClass">The id W F class.</param>
        /// <param name="AuthorizedWFClass">The authorized WF class.</param>
        /// <param name="defaultWeight">The default weight.</param>
        private void InitializeCreatedCase(int idUser,
                                            int idWFClass,
                                            ArrayList AuthorizedWFClass,
                                            int defaultWeight)
        {
            InitializeCreatedCase(idUser, idWFClass, AuthorizedWFClass, defaultWeight, false);
        }

        /// <summary>
        /// Initializes the created case.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="idWFClass">The id W F class.</param>
        /// <param name="AuthorizedWFClass">The authorized WF class.</param>
        /// <param name="defaultWeight">The default weight.</param>
        /// <param name="forceCreate">If set to <c>true</c> [force create].</param>
        private void InitializeCreatedCase(int idUser,
                                            int idWFClass,
                                            ArrayList AuthorizedWFClass,
                                            int defaultWeight,
                                            bool forceCreate)
        {

            //Actualiza el idUser en caso de que sea modificado el usuario que esta en el sistema
            //La idea es que las estadisticas permanezcan.
            updateStatistic(idUser);



            //Find for user statistic
            var stat = base._persistenceManager.Query<UserStatisticsCase>(string.Format("idUser = {0}", idUser));

            int idUsCase = 0;

            //Create newStatistic
            if (stat.Count == 0)
            {
                idUsCase = CKeyGenerator.GetKey("BAUSERSTATISTICS_CASE");
                UserStatisticsCase newStat = new UserStatisticsCase(idUsCase, idUser, System.DateTime.Now);
                base._persistenceManager.Create(newStat);
            }
            else if (forceCreate)
            {
                idUsCase = stat[0].IdUSCase;
            }
            else
            {
                return;//No crea 
            }


            //Begin initialized
            foreach (int id in AuthorizedWFClass)
            {
                var wf = base._persistenceManager.Load<WorkflowClass>(id);
                // Only processes that cases can be started from (Created access) get rows. Other
                // authorized ids are skipped.
                if (wf.WorkflowAccessType == WorkflowAccessType.Process)
                {
                    int idUsCaseUser = CKeyGenerator.GetKey("BAUSERSTATISTICS_CCASE");

                    int weight = 0;
                    // Only the process being recorded starts with defaultWeight, and all other
                    // processes start at 0.
                    if (id == idWFClass) //Procces
                    {
                        weight = defaultWeight;
                    }

                    UserStatisticsCreatedCase userStat = new UserStatisticsCreatedCase(idUsCaseUser,
                                                                                        idUsCase,
                                                                                        id,
                                                                                        weight, DateTime.Now);

                    base._persistenceManager.Create(userStat);
                }
            }

        }


        /// <summary>
        /// Initializes the new processes.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <param name="caseResult">The case result.</param>
        /// <param name="AuthorizedWFClass">The authorized WF class.</param>
        /// <param name="usCase">The us case.</param>
        private bool InitializeNewProcesses(int idUser,
                                            List<UserStatisticsCreatedCase> caseResult,
                                            ArrayList AuthorizedWFClass,
                                            UserStatisticsCase usCase)
        {
            bool sw = false;

            //Begin initialized
            foreach (int id in AuthorizedWFClass)
            {
                // Adds a zero-weight row only for processes that have no row in caseResult. The
                // return value tells the caller whether to re-query.
                if (!IsInitialized(id, caseResult))
                {
                    var wf = base._persistenceManager.Load<WorkflowClass>(id);
                    if (wf.WorkflowAccessType == WorkflowAccessType.Process)
                    {
                        sw = true;
                        int idUsCaseUser = CKeyGenerator.GetKey("BAUSERSTATISTICS_CCASE");
                        UserStatisticsCreatedCase userStat = new UserStatisticsCreatedCase(idUsCaseUser,
                                                                                            usCase.IdUSCase,
                                                                                            id, 0, DateTime.Now);

                        base._persistenceManager.Create(userStat);
                    }
                }
            }

            return sw;
        }

        /// <summary>
        /// Determines whether the specified id W F class is initialized.
        /// </summary>
        /// <param name="idWFClass">The id W F class.</param>
        /// <param name="caseResult">The case result.</param>
        /// <returns>
        ///   <c>true</c> if the specified id W F class is initialized; otherwise, <c>false</c>.
        /// </returns>
        private bool IsInitialized(int idWFClass,
                                    List<UserStatisticsCreatedCase> caseResult)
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
        /// Updates the statistic.
        /// </summary>
        /// <param name="idUser">The id user.</param>
        /// <returns></returns>
        private int updateStatistic(int idUser)
        {
            IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration);
            string sql = string.Format("update bauserstatistics_case set iduser = {0} where iduser = {0}", idUser);
            return dataProvider.ExecuteQuery(sql);

        }

        /// <summary>
        /// Gets the max number of process.
        /// </summary>
        /// <param name="caseResult">The case result.</param>
        /// <param name="numberOfProcess">The number of process.</param>
        /// <returns></returns>
        private int GetMaxNumberOfProcess(List<UserStatisticsCreatedCase> caseResult,
                                                int numberOfProcess)
        {
            int maxNumberOfProcess = caseResult.Count;
            // Returns the smaller of the row count and numberOfProcess: 3 rows with a limit of 5
            // gives 3. A negative numberOfProcess is passed through unchanged.
            if (caseResult.Count >= numberOfProcess)
            {
                maxNumberOfProcess = numberOfProcess;
            }

            return maxNumberOfProcess;
        }
    }
}
