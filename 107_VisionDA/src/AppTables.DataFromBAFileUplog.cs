/*
 * Describes database tables as schema objects and exposes each table's column names as readonly
 * strings. Each nested class passes its base constructor five values: a numeric code, an
 * upper-case table name, a mixed-case table name, a content type and, for identity or single-key
 * tables, its key column. Callers reach the column strings through the class's Columns instance
 * instead of writing the literals themselves. Data tables sit in DataDbSchema and are marked Data.
 * Log tables sit in LogDbSchema, which builds one instance of each in its field initializers and
 * reports Log as the group's content type.
 */
namespace Vision.DA
{
    using Vision.DA.AppTablesSchema;

    public partial class AppTables
    {
        public partial class DataDbSchema : ITableGroup
        {
            public partial class BAFileUplogDbSchema : AppTableWithSinglePk
            {
                /// <summary>
                /// Unlike every other TableColumns class in this file, these column strings are all
                /// upper case. IdFileUpload here holds "IDFILEUPLOAD", while AsyncEcmJob's member
                /// of the same name holds "idFileUpload". The two strings are not equal under an
                /// ordinal comparison, so code that matches names case-sensitively must use the
                /// exact spelling each class gives.
                /// </summary>
                public class TableColumns
                {
                    public readonly string IdBaFileUpLog = "IDBAFILEUPLOG";
                    public readonly string IdFileUpload = "IDFILEUPLOAD";
                    public readonly string FulLog = "FULLOG";
                    public readonly string FulDisabled = "FULDISABLED";
                    public readonly string FulIdScope = "FULIDSCOPE";
                }
            }

            /// <summary>
            /// This is an identity table whose last constructor argument, "idUserDimension", is the
            /// same string as the IdUserDimension column below. That holds for every keyed table in
            /// this file. If one is renamed without the other, the base is given a key column that
            /// this class no longer lists.
            /// </summary>
            public class GrUserDimensionDbSchema : AppTableWithIdentity
            {
                /// <summary>
                /// Each schema instance builds its own TableColumns. The names are readonly
                /// instance fields, not constants, so callers must go through this field to read
                /// them. For example, schema.Columns.IdUser yields "idUser".
                /// </summary>
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// The constructor is internal, so only this assembly can create the descriptor. In
                /// every declaration in this file the second argument is the third written in upper
                /// case: "GrUserDimension" becomes "GRUSERDIMENSION". The numeric first argument is
                /// passed to the base unchanged.
                /// </summary>
                internal GrUserDimensionDbSchema() : base(0x1bf, "GRUSERDIMENSION", "GrUserDimension", TableContentType.Data, "idUserDimension")
                {
                }

                /// <summary>
                /// Columns are listed by member name in alphabetical order. The string value of
                /// each member may differ in case from its member name.
                /// </summary>
                public class TableColumns
                {
                    public readonly string DimDescription = "dimDescription";
                    public readonly string DimDisplayName = "dimDisplayName";
                    public readonly string DimName = "dimName";
                    public readonly string IdUser = "idUser";
                    public readonly string IdUserDimension = "idUserDimension";
                    public readonly string IdWfClass = "idWfClass";
                    public readonly string SrcEntityPath = "srcEntityPath";
                }
            }

            /// <summary>
            /// This table is passed TableContentType.Data and placed in DataDbSchema, even though
            /// its name contains "Log". The content type comes only from this constructor argument,
            /// never from the name.
            /// </summary>
            public class BADplTemplateImportLogDataDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BADplTemplateImportLogDataDbSchema() : base(0x1c3, "BADPLTEMPLATEIMPORTLOGDATA", "BADplTemplateImportLogData", TableContentType.Data, "idTemplateImportLogData")
                {
                }

                public class TableColumns
                {
                    /// <summary>
                    /// IdTemplateImportLog is a different column from the key
                    /// IdTemplateImportLogData. Only the latter is passed to the base as this
                    /// table's key.
                    /// </summary>
                    public readonly string IdTemplateImportLog = "idTemplateImportLog";
                    public readonly string IdTemplateImportLogData = "idTemplateImportLogData";
                    public readonly string TilContent = "tilContent";
                }
            }

            /// <summary>
            /// This table derives from plain AppTable and passes no key column, unlike the identity
            /// and single-key tables around it. Its two column strings are identical to those of
            /// BACaseAccess below.
            /// </summary>
            public class BACaseAccessOpenDbSchema : AppTable
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// This constructor takes four arguments, one fewer than the keyed tables, because
                /// AppTable receives no key column name.
                /// </summary>
                internal BACaseAccessOpenDbSchema() : base(0x1ca, "BACASEACCESSOPEN", "BACaseAccessOpen", TableContentType.Data)
                {
                }

                public class TableColumns
                {
                    public readonly string IdCaseAccess = "idCaseAccess";
                    public readonly string IdUser = "idUser";
                }
            }

            /// <summary>
            /// This table has the same column set as BACaseAccessOpen and is also built without a
            /// key column. The two differ only in their numeric code and their table names.
            /// </summary>
            public class BACaseAccessDbSchema : AppTable
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BACaseAccessDbSchema() : base(0x1cb, "BACASEACCESS", "BACaseAccess", TableContentType.Data)
                {
                }

                public class TableColumns
                {
                    public readonly string IdCaseAccess = "idCaseAccess";
                    public readonly string IdUser = "idUser";
                }
            }

            /// <summary>
            /// This is an identity table keyed by "idCounter". Its IdTask and IdUser columns use
            /// the same strings as the columns of those names in the log tables below.
            /// </summary>
            public class GrCounterDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal GrCounterDbSchema() : base(0x1cd, "GRCOUNTER", "GrCounter", TableContentType.Data, "idCounter")
                {
                }

                public class TableColumns
                {
                    public readonly string CounterDescription = "counterDescription";
                    public readonly string CounterDisplayName = "counterDisplayName";
                    public readonly string CounterName = "counterName";
                    public readonly string IdCounter = "idCounter";
                    public readonly string IdTask = "idTask";
                    public readonly string IdUser = "idUser";
                }
            }

            /// <summary>
            /// The Data and IdLanguage members here hold the same strings ("data", "idLanguage") as
            /// the members of the same name in BaRenderData.
            /// </summary>
            public class BaRenderCacheDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaRenderCacheDbSchema() : base(0x1d1, "BARENDERCACHE", "BaRenderCache", TableContentType.Data, "idRenderCache")
                {
                }

                public class TableColumns
                {
                    public readonly string Data = "data";
                    public readonly string GuidForm = "guidForm";
                    public readonly string IdLanguage = "idLanguage";
                    public readonly string IdRenderCache = "idRenderCache";
                }
            }

            /// <summary>
            /// This table uses AppTableWithSinglePk rather than AppTableWithIdentity. Both take the
            /// key column as the last argument, here "idUSCase". BaUserStatistics_CCase lists that
            /// same string as one of its own columns.
            /// </summary>
            public class BaUserStatistics_CaseDbSchema : AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaUserStatistics_CaseDbSchema() : base(0x1d2, "BAUSERSTATISTICS_CASE", "BaUserStatistics_Case", TableContentType.Data, "idUSCase")
                {
                }

                public class TableColumns
                {
                    public readonly string IdUser = "idUser";
                    public readonly string IdUSCase = "idUSCase";
                    public readonly string LastDate = "lastDate";
                }
            }

            /// <summary>
            /// The key is "idUSCC". IdUSCase holds the same string as BaUserStatistics_Case's key
            /// column, so the rows here carry a value in the other table's key column.
            /// </summary>
            public class BaUserStatistics_CCaseDbSchema : AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaUserStatistics_CCaseDbSchema() : base(0x1d3, "BAUSERSTATISTICS_CCASE", "BaUserStatistics_CCase", TableContentType.Data, "idUSCC")
                {
                }

                public class TableColumns
                {
                    public readonly string IdUSCase = "idUSCase";
                    public readonly string IdUSCC = "idUSCC";
                    public readonly string IdWFClass = "idWFClass";
                    public readonly string Weight = "weight";
                }
            }

            /// <summary>
            /// These column strings are all lower case ("cscommand", "cskey", "csprefix"), while
            /// the member names capitalise the first letter. When writing SQL by hand, use the
            /// string value, not the member name.
            /// </summary>
            public class BaCacheSyncDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaCacheSyncDbSchema() : base(0x1d4, "BACACHESYNC", "BaCacheSync", TableContentType.Data, "idBACacheSync")
                {
                }

                public class TableColumns
                {
                    public readonly string Cscommand = "cscommand";
                    public readonly string Cskey = "cskey";
                    public readonly string Csprefix = "csprefix";
                    public readonly string Deleted = "deleted";
                    public readonly string IdBACacheSync = "idBACacheSync";
                }
            }

            /// <summary>
            /// This is a single-key table keyed by "idCaseComment". The comments themselves are
            /// held in the one column named "jsonComments".
            /// </summary>
            public class CaseCommentsDbSchema : AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                internal CaseCommentsDbSchema() : base(0x1d6, "CASECOMMENTS", "CaseComments", TableContentType.Data, "idCaseComment")
                {
                }

                public class TableColumns
                {
                    public readonly string IdCaseComment = "idCaseComment";
                    public readonly string JsonComments = "jsonComments";
                    public readonly string RadNumber = "radNumber";
                }
            }

            /// <summary>
            /// This single-key table is keyed by "idAsyncECMJob" and has the longest column list in
            /// the data group. Its IdFileUpload string differs in case from the one in
            /// BAFileUplogDbSchema.
            /// </summary>
            public class AsyncEcmJobDbSchema : AppTableWithSinglePk
            {
                public readonly TableColumns Columns = new TableColumns();

                internal AsyncEcmJobDbSchema() : base(0x1d8, "ASYNCECMJOB", "AsyncEcmJob", TableContentType.Data, "idAsyncECMJob")
                {
                }

                public class TableColumns
                {
                    public readonly string ContentMetadata = "contentMetadata";
                    public readonly string CreationDate = "creationDate";
                    public readonly string CurrentRetries = "currentRetries";
                    public readonly string FailureMessage = "failureMessage";
                    public readonly string FileName = "fileName";
                    public readonly string IdAsyncECMJob = "idAsyncECMJob";
                    public readonly string IdFileUpload = "idFileUpload";
                    public readonly string LastProcessingDate = "lastProcessingDate";
                    public readonly string ParentEntityId = "parentEntityId";
                    public readonly string ParentEntityName = "parentEntityName";
                    public readonly string Pending = "pending";
                    public readonly string RunningState = "runningState";
                }
            }

            /// <summary>
            /// This is an identity table keyed by "idBaRenderData". BaOffRender lists that same
            /// string among its columns.
            /// </summary>
            public class BaRenderDataDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaRenderDataDbSchema() : base(0x1da, "BARENDERDATA", "BaRenderData", TableContentType.Data, "idBaRenderData")
                {
                }

                public class TableColumns
                {
                    public readonly string Active = "active";
                    public readonly string Crc = "crc";
                    public readonly string Data = "data";
                    public readonly string FrmTimestamp = "frmTimestamp";
                    public readonly string IdBaRenderData = "idBaRenderData";
                    public readonly string IdForm = "idForm";
                    public readonly string IdLanguage = "idLanguage";
                    public readonly string IdUser = "idUser";
                    public readonly string IdWFClass = "idWFClass";
                    public readonly string IdWorkFlow = "idWorkFlow";
                }
            }

            /// <summary>
            /// The class name spells "OffLine", but the key string is "idBaOfflineChangeSet".
            /// BaOffRender and BaOffAccess use that exact key string as a column, so the spelling
            /// must stay identical across all three classes.
            /// </summary>
            public class BaOffLineChangesetDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaOffLineChangesetDbSchema() : base(0x1db, "BAOFFLINECHANGESET", "BaOffLineChangeset", TableContentType.Data, "idBaOfflineChangeSet")
                {
                }

                public class TableColumns
                {
                    public readonly string Active = "active";
                    public readonly string ChangeSet = "changeSet";
                    public readonly string ChangeSetType = "changeSetType";
                    public readonly string IdBaOfflineChangeSet = "idBaOfflineChangeSet";
                    public readonly string IdUser = "idUser";
                }
            }

            /// <summary>
            /// The only columns here are the table's own key and the key strings of
            /// BaOffLineChangeset and BaRenderData. A row therefore holds one value for each of
            /// those two keys.
            /// </summary>
            public class BaOffRenderDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaOffRenderDbSchema() : base(0x1dc, "BAOFFRENDER", "BaOffRender", TableContentType.Data, "idBaOffRender")
                {
                }

                public class TableColumns
                {
                    public readonly string IdBaOffRender = "idBaOffRender";
                    public readonly string IdBaOfflineChangeSet = "idBaOfflineChangeSet";
                    public readonly string IdBaRenderData = "idBaRenderData";
                }
            }

            /// <summary>
            /// The key string "idBAOffAccess" capitalises "BA", while its IdBaOfflineChangeSet
            /// column uses "Ba". Case differs even within one table, so copy each string exactly.
            /// </summary>
            public class BaOffAccessDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaOffAccessDbSchema() : base(0x1dd, "BAOFFACCESS", "BaOffAccess", TableContentType.Data, "idBAOffAccess")
                {
                }

                public class TableColumns
                {
                    public readonly string Active = "active";
                    public readonly string IdBAOffAccess = "idBAOffAccess";
                    public readonly string IdBaOfflineChangeSet = "idBaOfflineChangeSet";
                    public readonly string IdWFClass = "idWFClass";
                    public readonly string IdWorkFlow = "idWorkFlow";
                    public readonly string TimeStamp = "timeStamp";
                }
            }

            /// <summary>
            /// This identity table is keyed by "idStoredQueryForm". StoredQueryFormUser and
            /// StoredQueryFormGroup both list that string as a column.
            /// </summary>
            public class StoredQueryFormDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal StoredQueryFormDbSchema() : base(0x1df, "STOREDQUERYFORM", "StoredQueryForm", TableContentType.Data, "idStoredQueryForm")
                {
                }

                public class TableColumns
                {
                    public readonly string DefinitionQueryForm = "definitionQueryForm";
                    public readonly string IdStoredQueryForm = "idStoredQueryForm";
                    public readonly string IdUser = "idUser";
                    public readonly string QueryFormGuid = "queryFormGuid";
                }
            }

            /// <summary>
            /// The columns are the table's own key, the IdStoredQueryForm string from
            /// StoredQueryForm, and the same "idUser" string used by the other tables in this file.
            /// </summary>
            public class StoredQueryFormUserDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// The numeric code is written in decimal here, while its neighbours use
                /// hexadecimal. The base receives an int either way, so the notation does not
                /// change the value.
                /// </summary>
                internal StoredQueryFormUserDbSchema() : base(480, "STOREDQUERYFORMUSER", "StoredQueryFormUser", TableContentType.Data, "idStoredQueryFormUser")
                {
                }

                public class TableColumns
                {
                    public readonly string IdStoredQueryForm = "idStoredQueryForm";
                    public readonly string IdStoredQueryFormUser = "idStoredQueryFormUser";
                    public readonly string IdUser = "idUser";
                }
            }

            /// <summary>
            /// Its IdStoredQueryForm column holds the same string as StoredQueryForm's key.
            /// IdBAUserGroup names a column whose key table is not declared in this file.
            /// </summary>
            public class StoredQueryFormGroupDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal StoredQueryFormGroupDbSchema() : base(0x1e1, "STOREDQUERYFORMGROUP", "StoredQueryFormGroup", TableContentType.Data, "idStoredQueryFormGroup")
                {
                }

                public class TableColumns
                {
                    public readonly string IdBAUserGroup = "idBAUserGroup";
                    public readonly string IdStoredQueryForm = "idStoredQueryForm";
                    public readonly string IdStoredQueryFormGroup = "idStoredQueryFormGroup";
                }
            }

            /// <summary>
            /// The key column "idEmail" is distinct from MailId ("mailId"). Both appear in the
            /// column list, so code that looks up a row by key must use IdEmail.
            /// </summary>
            public class BaEmailIntegrationDataDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaEmailIntegrationDataDbSchema() : base(0x1e2, "BAEMAILINTEGRATIONDATA", "BaEmailIntegrationData", TableContentType.Data, "idEmail")
                {
                }

                public class TableColumns
                {
                    public readonly string Body = "body";
                    public readonly string FromAddress = "fromAddress";
                    public readonly string IdEmail = "idEmail";
                    public readonly string MailId = "mailId";
                    public readonly string ProcessingTries = "processingTries";
                    public readonly string ReadDate = "readDate";
                    public readonly string Status = "status";
                    public readonly string Subject = "subject";
                }
            }

            /// <summary>
            /// This is an identity table keyed by "idAssertionSamlRequest". The string
            /// SamlRequestId ("samlRequestId") is a separate column, not the key.
            /// </summary>
            public class BaAssertionSamlRequestDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaAssertionSamlRequestDbSchema() : base(0x1e3, "BAASSERTIONSAMLREQUEST", "BaAssertionSamlRequest", TableContentType.Data, "idAssertionSamlRequest")
                {
                }

                public class TableColumns
                {
                    public readonly string CreationTime = "creationTime";
                    public readonly string EntityId = "entityId";
                    public readonly string ExpirationTime = "expirationTime";
                    public readonly string IdAssertionSamlRequest = "idAssertionSamlRequest";
                    public readonly string SamlRequestId = "samlRequestId";
                }
            }

            /// <summary>
            /// IdSamlRequest holds "idSamlRequest". That string matches neither
            /// BaAssertionSamlRequest's key "idAssertionSamlRequest" nor its "samlRequestId"
            /// column.
            /// </summary>
            public class BaAssertionSessionHandlerDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaAssertionSessionHandlerDbSchema() : base(0x1e4, "BAASSERTIONSESSIONHANDLER", "BaAssertionSessionHandler", TableContentType.Data, "idAssertionSessionHandler")
                {
                }

                public class TableColumns
                {
                    /// <summary>
                    /// The AssertionId string "assertionId" is also used as a column name by both
                    /// OAuth tables below.
                    /// </summary>
                    public readonly string Assertion = "assertion";
                    public readonly string AssertionId = "assertionId";
                    public readonly string CreationTime = "creationTime";
                    public readonly string EntityId = "entityId";
                    public readonly string ExpirationTimeAssertion = "expirationTimeAssertion";
                    public readonly string HttpSessionId = "httpSessionId";
                    public readonly string IdAssertionSessionHandler = "idAssertionSessionHandler";
                    public readonly string IdSamlRequest = "idSamlRequest";
                    public readonly string LogoutVerificationCode = "logoutVerificationCode";
                    public readonly string RelayState = "relayState";
                    public readonly string Request = "request";
                    public readonly string SessionIndex = "sessionIndex";
                    public readonly string Username = "username";
                }
            }

            /// <summary>
            /// The class name spells "Oauth", while the next class spells "OAuth". The key string
            /// here is "idOAuthAuthorizationCode", so the case in a class name does not predict the
            /// case in its column strings.
            /// </summary>
            public class BaOauthAuthorizationCodeDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaOauthAuthorizationCodeDbSchema() : base(0x1e5, "BAOAUTHAUTHORIZATIONCODE", "BaOauthAuthorizationCode", TableContentType.Data, "idOAuthAuthorizationCode")
                {
                }

                public class TableColumns
                {
                    public readonly string AssertionId = "assertionId";
                    public readonly string AuthorizationCode = "authorizationCode";
                    public readonly string ClientId = "clientId";
                    public readonly string CreationTime = "creationTime";
                    public readonly string ExpirationTime = "expirationTime";
                    public readonly string IdOAuthAuthorizationCode = "idOAuthAuthorizationCode";
                    public readonly string RedirectUri = "redirectUri";
                    public readonly string ResponseType = "responseType";
                    public readonly string Scope = "scope";
                    public readonly string State = "state";
                }
            }

            /// <summary>
            /// This identity table is keyed by "idOAuthToken". Its AssertionId, ClientId,
            /// RedirectUri, Scope and State strings are identical to the same-named columns of
            /// BaOauthAuthorizationCode.
            /// </summary>
            public class BaOAuthTokenDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal BaOAuthTokenDbSchema() : base(0x1e6, "BAOAUTHTOKEN", "BaOAuthToken", TableContentType.Data, "idOAuthToken")
                {
                }

                public class TableColumns
                {
                    public readonly string AccessToken = "accessToken";
                    public readonly string AssertionId = "assertionId";
                    public readonly string ClientId = "clientId";
                    public readonly string CreationTime = "creationTime";
                    public readonly string ExpirationTime = "expirationTime";
                    public readonly string GrantType = "grantType";
                    public readonly string IdOAuthToken = "idOAuthToken";
                    public readonly string RedirectUri = "redirectUri";
                    public readonly string RefreshToken = "refreshToken";
                    public readonly string Scope = "scope";
                    public readonly string State = "state";
                    public readonly string TokenType = "tokenType";
                }
            }
        }

        public partial class LogDbSchema : ITableGroup
        {
            /// <summary>
            /// The whole group is fixed to TableContentType.Log. Each log table defined in this
            /// class also passes Log to its base, so the group's type and its tables' types agree.
            /// This code has no check that keeps them in step when a table is added.
            /// </summary>
            public TableContentType ContentType
            {
                get
                {
                    return TableContentType.Log;
                }
            }

            /// <summary>
            /// Field initializers build one instance of each listed table, in declaration order,
            /// whenever a LogDbSchema is constructed. The fields are public and not readonly, so
            /// any caller holding the group can replace an instance after construction.
            /// </summary>
            public AlarmJobLogDbSchema AlarmJobLog = new AlarmJobLogDbSchema();
            public AlarmJobRecipientLogDbSchema AlarmJobRecipientLog = new AlarmJobRecipientLogDbSchema();
            public AssignationLogDbSchema AssignationLog = new AssignationLogDbSchema();
            public AttribCharLogDbSchema AttribCharLog = new AttribCharLogDbSchema();
            public AttribLogDbSchema AttribLog = new AttribLogDbSchema();
            public CaseStateLogDbSchema CaseStateLog = new CaseStateLogDbSchema();
            public EntityLogDbSchema EntityLog = new EntityLogDbSchema();
            public RuleLogDbSchema RuleLog = new RuleLogDbSchema();
            public TransitionLogDbSchema TransitionLog = new TransitionLogDbSchema();
            public WIStateLogDbSchema WIStateLog = new WIStateLogDbSchema();
            public JobLogDbSchema JobLog = new JobLogDbSchema();
            public ReassignLogDbSchema ReassignLog = new ReassignLogDbSchema();
            public CustomJobLogDbSchema CustomJobLog = new CustomJobLogDbSchema();
            public AuthLogDbSchema AuthLog = new AuthLogDbSchema();
            public BAEntityFormLogDbSchema BAEntityFormLog = new BAEntityFormLogDbSchema();
            public BAExtendedLogDbSchema BAExtendedLog = new BAExtendedLogDbSchema();
            public BAXPathLogDbSchema BAXPathLog = new BAXPathLogDbSchema();
            public BARepLogDbSchema BARepLog = new BARepLogDbSchema();
            public FactLogDbSchema FactLog = new FactLogDbSchema();
            public BAPolicyChangesDbSchema BAPolicyChanges = new BAPolicyChangesDbSchema();
            public BAScheduleLogDbSchema BAScheduleLog = new BAScheduleLogDbSchema();
            public BAAuditLogDbSchema BAAuditLog = new BAAuditLogDbSchema();
            public BAUserAccessLogDbSchema BAUserAccessLog = new BAUserAccessLogDbSchema();
            public BABizRuleAuditLogDbSchema BABizRuleAuditLog = new BABizRuleAuditLogDbSchema();
            public BAWfCaseLogDbSchema BAWfCaseLog = new BAWfCaseLogDbSchema();

            /// <summary>
            /// This identity table is keyed by "idAlarmJobLog". AlarmJobRecipientLog lists that
            /// same string as a column.
            /// </summary>
            public class AlarmJobLogDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                /// <summary>
                /// Like the data tables, this table passes its key column as the last argument. It
                /// passes TableContentType.Log to match the group's ContentType.
                /// </summary>
                internal AlarmJobLogDbSchema() : base(0x60, "ALARMJOBLOG", "AlarmJobLog", TableContentType.Log, "idAlarmJobLog")
                {
                }

                public class TableColumns
                {
                    public readonly string IdAlarm = "idAlarm";
                    public readonly string IdAlarmJobLog = "idAlarmJobLog";
                    public readonly string IdCase = "idCase";
                    public readonly string IdJob = "idJob";
                    public readonly string IdJobLog = "idJobLog";
                    public readonly string IdTask = "idTask";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string IdWorkItem = "idWorkItem";
                    public readonly string RegisterDate = "registerDate";
                }
            }

            /// <summary>
            /// The columns are the table's own key, AlarmJobLog's key string and "idUser". A
            /// recipient row therefore carries a value in AlarmJobLog's key column.
            /// </summary>
            public class AlarmJobRecipientLogDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal AlarmJobRecipientLogDbSchema() : base(0x61, "ALARMJOBRECIPIENTLOG", "AlarmJobRecipientLog", TableContentType.Log, "idAlarmJobRecipientLog")
                {
                }

                public class TableColumns
                {
                    public readonly string IdAlarmJobLog = "idAlarmJobLog";
                    public readonly string IdAlarmJobRecipientLog = "idAlarmJobRecipientLog";
                    public readonly string IdUser = "idUser";
                }
            }

            /// <summary>
            /// The key string "idAssigLog" is shorter than both the class name and the member name
            /// IdAssigLog suggests. Pass the string, not a name rebuilt from the class name.
            /// </summary>
            public class AssignationLogDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal AssignationLogDbSchema() : base(0x62, "ASSIGNATIONLOG", "AssignationLog", TableContentType.Log, "idAssigLog")
                {
                }

                public class TableColumns
                {
                    public readonly string AlEntryDate = "alEntryDate";
                    public readonly string IdAssigLog = "idAssigLog";
                    public readonly string IdAssignationLogType = "idAssignationLogType";
                    public readonly string IdCase = "idCase";
                    public readonly string IdTask = "idTask";
                    public readonly string IdUser = "idUser";
                    public readonly string IdWorkflow = "idWorkflow";
                    public readonly string IdWorkItem = "idWorkItem";
                }
            }

            /// <summary>
            /// IdEntityLog holds the same string as EntityLog's key "idEntityLog". The value column
            /// is "aclNewValue".
            /// </summary>
            public class AttribCharLogDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal AttribCharLogDbSchema() : base(0x63, "ATTRIBCHARLOG", "AttribCharLog", TableContentType.Log, "idAttribCharLog")
                {
                }

                public class TableColumns
                {
                    public readonly string AclNewValue = "aclNewValue";
                    public readonly string IdAttrib = "idAttrib";
                    public readonly string IdAttribCharLog = "idAttribCharLog";
                    public readonly string IdEntityLog = "idEntityLog";
                }
            }

            /// <summary>
            /// This table has the same layout as AttribCharLog, except that its value column is
            /// "alNewValue" instead of "aclNewValue". Its numeric code is written in decimal, which
            /// does not change the value passed.
            /// </summary>
            public class AttribLogDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal AttribLogDbSchema() : base(100, "ATTRIBLOG", "AttribLog", TableContentType.Log, "idAttribLog")
                {
                }

                public class TableColumns
                {
                    public readonly string AlNewValue = "alNewValue";
                    public readonly string IdAttrib = "idAttrib";
                    public readonly string IdAttribLog = "idAttribLog";
                    public readonly string IdEntityLog = "idEntityLog";
                }
            }

            /// <summary>
            /// This identity table is keyed by "idCaseStateLog". Its IdCase, IdState and IdUser
            /// strings are plain column names that this class does not treat as keys.
            /// </summary>
            public class CaseStateLogDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal CaseStateLogDbSchema() : base(0x66, "CASESTATELOG", "CaseStateLog", TableContentType.Log, "idCaseStateLog")
                {
                }

                public class TableColumns
                {
                    public readonly string CslEntryDate = "cslEntryDate";
                    public readonly string Duration = "duration";
                    public readonly string IdCase = "idCase";
                    public readonly string IdCaseStateLog = "idCaseStateLog";
                    public readonly string IdState = "idState";
                    public readonly string IdUser = "idUser";
                }
            }

            /// <summary>
            /// This table is keyed by "idEntityLog", the same string that AttribLog and
            /// AttribCharLog list as their IdEntityLog column.
            /// </summary>
            public class EntityLogDbSchema : AppTableWithIdentity
            {
                public readonly TableColumns Columns = new TableColumns();

                internal EntityLogDbSchema() : base(0x67, "ENTITYLOG", "EntityLog", TableContentType.Log, "idEntityLog")
                {
                }

                public class TableColumns
                {
                    public readonly string ElEntryDate = "elEntryDate";
                    public readonly string ElNewDisabled = "elNewDisabled";
                    public readonly string IdEnt = "idEnt";
                    public readonly string IdEntityLog = "idEntityLog";
                    public readonly string IdEntLogOpType = "idEntLogOpType";
                    public readonly string IdSurrogateKey = "idSurrogateKey";
                    public readonly string IdUser = "idUser";
                    public readonly string IdWorkItem = "idWorkItem";
                }
            }
        }
    }
}
