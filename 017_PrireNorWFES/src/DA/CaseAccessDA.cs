using System;
using System.Collections.Generic;
using System.Data;
using System.Web;

using Prirenor.BusinessEntities.Processes;
using Prirenor.DataServices;
using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.Injection;
using Prirenor.Injection.Attributes;
using PrireNor.Authentication.Service;
using PrireNor.Defs;
using PrireNor.Organization;
using PrireNor.WFES.ExceptionManagement.WFE;
using EDataType = Prirenor.DA.Defs.EDataType;
using CConfiguration = Prirenor.DA.CConfiguration;
using ServiceLocator = Prirenor.Injection.ServiceLocator;



namespace PrireNor.WFES.DA {
    /// <summary>
    /// Esta clase realiza el acceso a datos de algunas de las operaciones que administran el case access.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = Prirenor.Injection.Attributes.LifetimeScopeType.Transient)]
    public class CaseAccessDA : ICaseAccessDA, IDisposable {
        /// <summary>
        /// Consulta que obtiene el contexto del case de acuerdo al radicado
        /// </summary>
        private const String caseQueryContextByRadnumber = @"SELECT VWBA_WFE_WFCASE_ALL.idcase       AS IdCase,
                                                                    VWBA_WFE_WFCASE_ALL.CaseGUID     AS GuidCase, 
                                                                    VWBA_WFE_WFCASE_ALL.idcaseaccess AS IdCaseAccess,
                                                                    VWBA_WFE_WFCASE_ALL.CaseClosed   AS CaseClosed,
                                                                    vwba_workflow.idworkflow     AS IdWorkflow, 
                                                                    vwba_workflow.guidworkflow   AS guidWorkflow, 
                                                                    vwba_wfclass.idwfclass       AS IdWfClass, 
                                                                    vwba_wfclass.guidwfclass     AS GuidWFClass, 
                                                                    category.idcategory          AS IdCategory, 
                                                                    category.guidcategory        AS GuidCategory, 
                                                                    application.idapplication    AS IdApplication, 
                                                                    application.guidapplication  AS GuidApplication                                                                    
                                                             FROM   VWBA_WFE_WFCASE_ALL 
                                                                    LEFT JOIN vwba_workflow 
                                                                            ON VWBA_WFE_WFCASE_ALL.idworkflow = vwba_workflow.idworkflow 
                                                                    LEFT JOIN vwba_wfclass 
                                                                            ON vwba_workflow.idwfclass = vwba_wfclass.idwfclass 
                                                                    LEFT JOIN category 
                                                                            ON vwba_wfclass.idcategory = category.idcategory 
                                                                    LEFT JOIN application 
                                                                            ON category.idapplication = application.idapplication 
                                                             WHERE  VWBA_WFE_WFCASE_ALL.radnumber = @RadNumber 
                                                                    AND VWBA_WFE_WFCASE_ALL.idparentcase IS NULL";

        /// <summary>
        /// Consulta que obtiene el contexto del case de acuerdo al idCase.
        /// </summary>
        private const String caseQueryContextByIdCase = @"SELECT vwba_wfe_wfcase.idcase       AS IdCase, 
                                                                 vwba_wfe_wfcase.CaseGUID     AS GuidCase, 
                                                                 vwba_wfe_wfcase.idcaseaccess AS IdCaseAccess, 
                                                                 vwba_wfe_wfcase.idParentCase as idParentCase,
                                                                 vwba_wfe_wfcase.guidAdhocProcess as guidAdhocProcess,
                                                                 vwba_workflow.idworkflow     AS IdWorkflow, 
                                                                 vwba_workflow.guidworkflow   AS guidWorkflow, 
                                                                 vwba_wfclass.idwfclass       AS IdWfClass, 
                                                                 vwba_wfclass.guidwfclass     AS GuidWFClass, 
                                                                 vwba_wfclass.idwfAccessType  AS idwfAccessType, 
                                                                 vwba_workflow.wfCaseAccessType AS idAccessTypeWorkflow,
                                                                 category.idcategory          AS IdCategory, 
                                                                 category.guidcategory        AS GuidCategory, 
                                                                 application.idapplication    AS IdApplication, 
                                                                 application.guidapplication  AS GuidApplication,
                                                                 vwba_wfe_wfcase.guidAdhocProcess AS guidAdhocProcess,
                                                                 vwba_wfe_wfcase.guidPlan AS GuidPlan
                                                          FROM   vwba_wfe_wfcase_ALL vwba_wfe_wfcase
                                                          LEFT JOIN vwba_workflow 
                                                                  ON vwba_wfe_wfcase.idworkflow = vwba_workflow.idworkflow 
                                                          LEFT JOIN vwba_wfclass 
                                                                  ON vwba_workflow.idwfclass = vwba_wfclass.idwfclass 
                                                          LEFT JOIN category 
                                                                  ON vwba_wfclass.idcategory = category.idcategory 
                                                          LEFT JOIN application 
                                                                  ON category.idapplication = application.idapplication 
                                                          WHERE  vwba_wfe_wfcase.idcase = @IdCase";

        /// <summary>
        /// Consulta que obtiene la lista de los usuarios que tienen acceso al case.
        /// </summary>
        private const String caseQueryGetUsersAuthorizedByIdcase = @"SELECT 
                                                                    IDUSER 
                                                                    FROM BACASEACCESS BCA 
                                                                    INNER JOIN VWBA_WFE_WFCASE_ALL WFC ON WFC.IDCASEACCESS = BCA.IDCASEACCESS
                                                                    WHERE WFC.IDCASE =  @idCase
                                                                    UNION 
                                                                    SELECT 
                                                                    IDUSER 
                                                                    FROM BACASEACCESSOPEN BCA 
                                                                    INNER JOIN VWBA_WFE_WFCASE_ALL WFC ON WFC.IDCASEACCESS = BCA.IDCASEACCESS
                                                                    WHERE WFC.IDCASE  =  @idCase";

        /// <summary>
        /// Consulta que obtiene la lista de los usuarios que tienen acceso al caso filtrado con case access id.
        /// </summary>
        private const String caseQueryGetUsersAuthorizedByIdcaseAccess = @"SELECT 
                                                                           IDUSER 
                                                                           FROM BACASEACCESS BCA                                                                     
                                                                           WHERE  BCA.IDCASEACCESS =  @idCaseAccess
                                                                           UNION 
                                                                           SELECT 
                                                                           IDUSER 
                                                                           FROM BACASEACCESSOPEN BCA                                                                     
                                                                           WHERE  BCA.IDCASEACCESS =  @idCaseAccess";

        /// <summary>
        /// The {IDUSERS} placeholder is filled by ProcessValidateUsers with a comma-separated list
        /// of ints, or with -1 when the list is empty, because an empty IN () is not valid SQL.
        /// </summary>
        private const string queryValidateUsers = @"SELECT idUser FROM WFUSER WHERE idUser IN({IDUSERS})";

        /// <summary>
        /// Both tables are cleared in one batch, so a case access keeps no rows in either table;
        /// the open table is emptied first.
        /// </summary>
        private const string queryClearCasePermissions = @"BEGIN 
                                                                DELETE FROM BACASEACCESSOPEN WHERE idCaseAccess = @idCaseAccess;
                                                                DELETE FROM BACASEACCESS WHERE idCaseAccess = @idCaseAccess;
                                                           END;";

        /// <summary>
        /// {IDUSERS} and {IDCASE} are replaced as text by ProcessRevokeQuery before execution; only
        /// ints are put in, so the values come from int formatting and never from free text.
        /// </summary>
        private const string queryRevoke = @"BEGIN
	                                            DELETE
	                                            FROM  BACASEACCESS  
	                                            WHERE 
		                                            IDUSER IN  ({IDUSERS}) 
		                                            AND IDCASEACCESS IN (
							                                            SELECT 
							                                            IDCASEACCESS 
							                                            FROM  VWBA_WFE_WFCASE_ALL WFC
							                                            WHERE WFC.IDCASE  = {IDCASE}
							                                            );

	                                            DELETE
	                                            FROM  BACASEACCESSOPEN  
	                                            WHERE 
		                                            IDUSER IN  ({IDUSERS}) 
		                                            AND IDCASEACCESS IN (
							                                            SELECT 
							                                            IDCASEACCESS 
							                                            FROM  VWBA_WFE_WFCASE_ALL WFC
							                                            WHERE WFC.IDCASE  = {IDCASE}
							                                            );
                                            END;";

        #region ICaseAccessDA Members

        /// <summary>
        /// Método que otorga los permisos a un usuario sobre un case
        /// </summary>
        /// <param name="idCaseAccess">id del caseaccess</param>
        /// <param name="idUser">id del usuario</param>
        public void GrantCaseAccess(int idCaseAccess, int idUser) {
            // The user is checked first so that a missing user raises CaseAccessException instead
            // of leaving a row that points at no user.
            if (UserExists(idUser)) {
                // A grant that already exists fails on the primary key; that error is swallowed,
                // which makes a repeated grant a no-op, while any other error is still thrown.
                ExecuteAndIgnorePKViolatedError("BACASEACCESS_PK", () => {
                                                                       var caseAccess = new CaseAccess { IdCaseAccess = idCaseAccess, IdUser = idUser };
                                                                       DataContext.Processes.CreateOrUpdateCaseAccess(caseAccess);
                                                                   });

                // The open table is handled on its own, so a row that already exists in one table
                // does not stop the insert into the other.
                ExecuteAndIgnorePKViolatedError("BACASEACCESSOPEN_PK", () => {
                                                                           var caseAccessOpen = new CaseAccessOpen { IdCaseAccess = idCaseAccess, IdUser = idUser };
                                                                           DataContext.Processes.CreateOrUpdateCaseAccessOpen(caseAccessOpen);
                                                                       });
            } else {
                throw new CaseAccessException(BaseApplicationException.ENumberError.ERR_USER_NOT_EXIST_CASEACCESS, String.Format("User {0} does not exist", idUser));
            }
        }

        /// <summary>
        /// Método que otorga los permisos a multiples usuarios sobre un case
        /// </summary>
        /// <param name="idCaseAccess">Id del caseaccess</param>
        /// <param name="users">lista de usuarios a los que se les concede permisos</param>
        public void GrantCaseAccess(int idCaseAccess, List<int> users) {
            // Unlike the single-user overload, this one does no user check and uses plain inserts;
            // a duplicate row for one user is ignored, while any other failure is thrown.
            foreach (int user in users) {
                // Each table is handled on its own, so a row that already exists in one table
                // does not stop the insert into the other.
                ExecuteAndIgnorePKViolatedError("BACASEACCESSOPEN_PK", () => this.CreateCaseAccessOpen(idCaseAccess, user));
                ExecuteAndIgnorePKViolatedError("BACASEACCESS_PK", () => this.CreateCaseAccess(idCaseAccess, user));
            }
        }

        /// <summary>
        /// Crea el case access open de los usuarios
        /// </summary>
        /// <param name="idCaseAccess">id del caseaccess</param>
        /// <param name="idUser">id del usuario</param>
        private void CreateCaseAccessOpen(int idCaseAccess, int idUser) {
            // Uses the parameterless factory overload, not the DefaultConfiguration overload used
            // by the other queries.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider()) {
                String query = "INSERT INTO BACaseAccessOpen (idCaseAccess, idUser) VALUES (@idCaseAccess, @idUser) ";
                dataProvider.AddParameter("idCaseAccess", EDataType.Int, 4, idCaseAccess);
                dataProvider.AddParameter("idUser", EDataType.Int, 4, idUser);
                dataProvider.ExecuteQuery(query);
            }
        }

        /// <summary>
        /// Crea el case access de los usuarios
        /// </summary>
        /// <param name="idCaseAccess">id del caseaccess</param>
        /// <param name="idUser">id del usuario</param>
        private void CreateCaseAccess(int idCaseAccess, int idUser) {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider()) {
                String query = "INSERT INTO BACaseAccess (idCaseAccess, idUser) VALUES (@idCaseAccess, @idUser) ";
                dataProvider.AddParameter("idCaseAccess", EDataType.Int, 4, idCaseAccess);
                dataProvider.AddParameter("idUser", EDataType.Int, 4, idUser);
                dataProvider.ExecuteQuery(query);
            }
        }

        /// <summary>
        /// Método que revoca el permiso a un usuario sobre un case
        /// </summary>
        /// <param name="idCaseAccess">id caseaccess</param>
        /// <param name="idUser">id del usuario</param>
        public void RevokeCaseAccess(int idCaseAccess, int idUser) {
            // Rows are deleted only when found, so revoking access the user never had is not an
            // error, but an unknown user still throws.
            if (UserExists(idUser)) {
                var caseAccess = DataContext.Processes.GetCaseAccess(idCaseAccess, idUser);

                if (caseAccess != null) {
                    DataContext.Processes.DeleteCaseAccess(caseAccess);
                }

                var caseAccessOpen = DataContext.Processes.GetCaseAccessOpen(idCaseAccess, idUser);

                if (caseAccessOpen != null) {
                    DataContext.Processes.DeleteCaseAccessOpen(caseAccessOpen);
                }
            } else {
                throw new CaseAccessException(BaseApplicationException.ENumberError.ERR_USER_NOT_EXIST_CASEACCESS, String.Format("User {0} does not exist", idUser));
            }
        }

        /// <summary>
        /// Método que revoca el permiso a un usuario sobre un case
        /// </summary>
        /// <param name="idCase">id del caso</param>
        /// <param name="usersList">lista de usuarios a los que les revocaran los permisos</param>
        public void RevokeCaseAccess(int idCase, List<int> usersList) {
            // The @idCase parameter is added, but the query text has the case id inlined in place
            // of {IDCASE}.
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration)) {
                dataProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);
                // With an empty list the IN becomes (-1), so nothing is deleted.
                string query = this.ProcessRevokeQuery(queryRevoke, idCase, usersList);
                dataProvider.ExecuteQuery(query);
            }
        }

        /// <summary>
        /// Obtiene los usuarios existentes de una lista definida
        /// </summary>
        /// <param name="usersToValidate">lista de usuarios a validar</param>
        /// <returns>lista de usuarios existentes</returns>
        public DataTable ValidateUsers(List<int> usersToValidate) {
            // Returns only the ids from the list that exist in WFUSER; duplicates in the input do
            // not repeat in the result.
            DataTable result = null;
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration)) {
                var query = this.ProcessValidateUsers(queryValidateUsers, usersToValidate);
                result = dataProvider.RunQuery(query, "USERS").Tables["USERS"];
            }

            return result;
        }

        /// <summary>
        /// Actualiza la consulta sql para obtener los usuarios existentes
        /// </summary>
        /// <param name="query">consulta inicial</param>
        /// <param name="usersToValidate">usuarios a validar</param>
        /// <returns>consulta actualizda</returns>
        private string ProcessValidateUsers(string query, List<int> usersToValidate) {
            // Example: [3, 7] gives "IN(3, 7)"; [] gives "IN(-1)", which matches no user.
            if (usersToValidate.Count > 0) {
                query = query.Replace("{IDUSERS}", string.Join(", ", usersToValidate));
            } else {
                //if list is empty, replace {IDUSERS} to -1 to return 0 results
                query = query.Replace("{IDUSERS}", "-1");
            }
            return query;
        }

        /// <summary>
        /// Elimina la relacion de permisos de un caseAccess dado
        /// </summary>
        /// <param name="idCaseAccess">id del caseaccess</param>
        public void ClearCasePermissions(int idCaseAccess) {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration)) {
                dataProvider.AddParameter("@idCaseAccess", EDataType.Int, 4, idCaseAccess);
                dataProvider.ExecuteQuery(queryClearCasePermissions);
            }
        }

        /// <summary>
        /// Actualiza la consulta SQL que revocara los permisos sobre un case
        /// </summary>
        /// <param name="query">consulta inicial</param>
        /// <param name="idCase">id del case</param>
        /// <param name="usersList">usuarios a remover</param>
        /// <returns>query actualizado</returns>
        private string ProcessRevokeQuery(string query, int idCase, List<int> usersList) {
            // Example: idCase 42 and users [5, 9] give "WFC.IDCASE = 42" and "IDUSER IN (5, 9)".
            query = query.Replace("{IDCASE}", idCase.ToString());
            if (usersList.Count > 0) {
                query = query.Replace("{IDUSERS}", string.Join(", ", usersList));
            } else {
                //if list is empty, replace {IDUSERS} to -1 to return 0 results
                query = query.Replace("{IDUSERS}", "-1");
            }
            return query;
        }

        /// <summary>
        /// Método que realiza la obtención de un id caseaccess de un caso determinado.
        /// </summary>
        /// <param name="idCase">Contiene el id del caso del caso.</param>
        /// <returns>Retorna null si no se ha definido o que se ha realizado un garbage collection.</returns>
        public int? GetIdCaseAccess(int idCase) {
            // A result of -1 is treated as a missing case; null is passed back to the caller as
            // is.
            try {
                var idCaseAccess = DataContext.Processes.GetIdCaseAccess(idCase);
                if (idCaseAccess.HasValue && idCaseAccess.Value == -1) {
                    throw new Exception(string.Format("The case {0} does not exist.", idCase));
                }
                return idCaseAccess;
            } catch (Exception ex) {
                // Every failure, the -1 case included, is wrapped in a single CaseAccessException
                // and the inner exception is kept.
                throw new CaseAccessException(BaseApplicationException.ENumberError.ERR_CASE_GETACCESS, string.Format("The case {0} does not exist or is closed.", idCase), ex);
            }
        }

        /// <summary>
        /// Determina si el usuario del contexto actual tiene acceso de lectura al caso
        /// </summary>
        /// <param name="idCaseAccess"> id del id case access en el cual se obtendran la lista de usuarios del contexto</param>
        /// <param name="idUser"> id del usuario</param>
        /// <returns> True o false dependiendo del resultado</returns>
        public bool IsAccessGranted(int? idCaseAccess, int idUser) {
            // If the current identity is administrator, the acces is granted in every case.
            ICredential credential = ServiceLocator.GlobalLazyComponentForLegacyCode<IAuthenticationService>.Service.GetCurrentCredential(HttpContext.Current);
            // An administrator is granted access before any lookup, so the result for that role
            // does not depend on the case or on idUser.
            if (credential != null && credential.IsInRole("BAAdministrator")) { return true; }

            // A null idCaseAccess means no access for users who are not administrators. Only
            // BACASEACCESS is checked here, not BACASEACCESSOPEN.
            return idCaseAccess.HasValue && idCaseAccess.HasValue && DataContext.Processes.GetCaseAccess(idCaseAccess.Value, idUser) != null;
        }

        /// <summary>
        /// Determina si el usuario del contexto actual tiene acceso de lectura al caso
        /// </summary>
        /// <param name="guid">Id univoco del caso.</param>
        /// <param name="idUser">id del usuario</param>
        /// <returns>True o false dependiendo del resultado</returns>
        public bool IsAccessGranted(Guid guid, int idUser) {
            // An empty Guid returns false without going to the database.
            return guid != Guid.Empty && DataContext.Processes.GetCaseAccess(guid, idUser) != null;
        }

        /// <summary>
        /// Obtiene los usuarios que tienen acceso a un caso determinado.
        /// </summary>
        /// <param name="idCase">id del caso donde se obtendran la lista de usuarios</param>
        /// <returns>Retorna la lista de los usuarios que tienen acceso.</returns>
        public DataTable GetCaseAccessUsers(int idCase) {
            DataTable result = null;
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration)) {
                dataProvider.AddParameter("@idCase", EDataType.Int, 4, idCase);
                // The UNION merges both tables and removes duplicates, so a user present in both
                // appears once.
                result = dataProvider.RunQuery(caseQueryGetUsersAuthorizedByIdcase, "CASEQUERYCONTEXT").Tables["CASEQUERYCONTEXT"];
            }

            return result;
        }

        /// <summary>
        /// Get all users associated to case by CaseAccess id
        /// </summary>
        /// <param name="idCaseAccess">id case access</param>
        /// <returns>datatable with the associated users</returns>
        public DataTable GetCaseAccessUsersByidCaseAccess(int idCaseAccess) {
            DataTable result = null;
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration)) {
                dataProvider.AddParameter("@idCaseAccess", EDataType.Int, 4, idCaseAccess);
                result = dataProvider.RunQuery(caseQueryGetUsersAuthorizedByIdcaseAccess, "CASEQUERYCONTEXT").Tables["CASEQUERYCONTEXT"];
            }

            return result;
        }

        /// <summary>
        /// Determina si el usuario existe
        /// </summary>
        /// <param name="idUser">id del usuario</param>
        /// <returns>true en caso que el usuario exista, false en otro caso</returns>
        public bool UserExists(int idUser) {
            // The manager is disposed after the lookup; a null user means the user does not exist.
            using (CUserManager manager = new CUserManager()) {
                return manager.getUser(idUser) != null;
            }
        }

        /// <summary>
        /// Obtiene el contexto del case a partir del numero de radicado
        /// </summary>
        /// <param name="radNumber">número de radicado</param>
        /// <returns>contexto del case</returns>
        public DataTable GetCaseContextByRadNumber(string radNumber) {
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration)) {
                // On Oracle the session is switched to binary sort and compare before the lookup,
                // so the string match on the radicado number behaves the same on every provider.
                // These settings apply to this provider's session only.
                if (dataProvider.ProviderType == EProviderType.Oracle) {
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_SORT=BINARY");
                    dataProvider.ExecuteQuery("ALTER SESSION SET NLS_COMP=BINARY");
                }
                dataProvider.AddParameter("@RadNumber", EDataType.Text, 200, radNumber);
                // Only root cases match (idparentcase IS NULL). The LEFT JOINs keep the case even
                // when its workflow, class, category or application is missing; those columns are
                // then null.
                return dataProvider.RunQuery(caseQueryContextByRadnumber, "CASEQUERYCONTEXT").Tables["CASEQUERYCONTEXT"];
            }
        }

        /// <summary>
        /// Obtiene el contexto del caso a partir del idCase
        /// </summary>
        /// <param name="idCase">id del case</param>
        /// <returns>contexto del case</returns>
        public DataTable GetCaseContextByIdCase(int idCase) {
            DataTable result = null;
            using (IDataProvider dataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration)) {
                // The id is passed with a size of 200 rather than the 4 used for ints elsewhere.
                dataProvider.AddParameter("@idCase", EDataType.Int, 200, idCase);
                result = dataProvider.RunQuery(caseQueryContextByIdCase, "CASEQUERYCONTEXT").Tables["CASEQUERYCONTEXT"];
            }

            return result;
        }

        /// <summary>
        /// Ejecuta una accion y procesa la excepcion
        /// </summary>
        /// <param name="action">accion ejecutada impacta en la bd</param>
        private void ExecuteAndIgnorePKViolatedError(string pkName, Action action) {
            try {
                action();
            } catch (Exception ex) {
                // A PK violation is recognised only by finding the constraint name in the message
                // text, case-insensitively; every other exception is thrown again.
                if (!this.IsPKViolatedException(pkName, ex)) {
                    throw ex;
                }
            }
        }

        private bool IsPKViolatedException(string pkName, Exception ex) {
            // An empty or null message is never treated as a PK violation.
            if (!string.IsNullOrEmpty(ex.Message) && ex.Message.IndexOf(pkName, StringComparison.InvariantCultureIgnoreCase) != -1) {
                return true;
            }
            return false;
        }

        #endregion

        #region IDisposable Members

        public void Dispose() {
        }

        #endregion
    }
}
