/*
 * Describes the tables of the data-content group. DataDbSchema reports TableContentType.Data and
 * holds one schema object per table, each created by a field initializer when the group itself is
 * constructed. Each nested schema passes its base class a numeric id, an upper-case table name, a
 * display name, the content type and, for identity or single-key tables, the primary key column
 * name. Each schema also exposes a Columns object whose readonly strings are the exact column
 * names, so a caller reaches a name through group field, then Columns, then column field; for
 * example group.Alarm.Columns.IdAlarm gives "idAlarm".
 */
using Vision.DA.AppTablesSchema;

namespace Vision.DA
{
	/// <summary>
	/// Contains all table schema classes.
	/// </summary>
	public partial class AppTables
	{
		public partial class DataDbSchema : ITableGroup
		{
			/// <summary>
			/// The value is fixed at Data for the whole group, and every nested schema below also
			/// passes TableContentType.Data to its base constructor, so the group value and the
			/// per-table values agree.
			/// </summary>
			public TableContentType ContentType { get { return TableContentType.Data; } }

			/// <summary>
			/// These are plain public fields, not readonly, and each is filled once by its own
			/// initializer in declaration order. Where a schema's constructor is declared internal,
			/// only code inside this assembly can create further instances of it.
			/// </summary>
			public AlarmDbSchema Alarm = new AlarmDbSchema();
			public AlarmRecipientDbSchema AlarmRecipient = new AlarmRecipientDbSchema();
			public BAFarmNodeDbSchema BAFarmNode = new BAFarmNodeDbSchema();
			public CaseManagerDbSchema CaseManager = new CaseManagerDbSchema();
			public CurrentAssigneeDbSchema CurrentAssignee = new CurrentAssigneeDbSchema();
			public JobDbSchema Job = new JobDbSchema();
			public JobScheduleDbSchema JobSchedule = new JobScheduleDbSchema();
			public JobStepDbSchema JobStep = new JobStepDbSchema();
			public SplitExitCounterDbSchema SplitExitCounter = new SplitExitCounterDbSchema();
			public StoredQueryDbSchema StoredQuery = new StoredQueryDbSchema();
			public StoredQueryValueDbSchema StoredQueryValue = new StoredQueryValueDbSchema();
			public UserCacheDbSchema UserCache = new UserCacheDbSchema();
			public UserRoleDbSchema UserRole = new UserRoleDbSchema();
			public UserSkillDbSchema UserSkill = new UserSkillDbSchema();
			public VisualAccessDbSchema VisualAccess = new VisualAccessDbSchema();
			public WfCaseDbSchema WfCase = new WfCaseDbSchema();
			public WfCaseClDbSchema WfCaseCl = new WfCaseClDbSchema();
			public WfUserDbSchema WfUser = new WfUserDbSchema();
			public WorkItemDbSchema WorkItem = new WorkItemDbSchema();
			public WorkItemClDbSchema WorkItemCl = new WorkItemClDbSchema();
			public WorkItemStackDbSchema WorkItemStack = new WorkItemStackDbSchema();
			public WfCaseAbortReasonDbSchema WfCaseAbortReason = new WfCaseAbortReasonDbSchema();
			public SubProcMultiInstCountDbSchema SubProcMultiInstCount = new SubProcMultiInstCountDbSchema();
			public RollbackStackDbSchema RollbackStack = new RollbackStackDbSchema();
			public UserPositionDbSchema UserPosition = new UserPositionDbSchema();
			public UserAssignCountDbSchema UserAssignCount = new UserAssignCountDbSchema();
			public AsynchWorkitemDbSchema AsynchWorkitem = new AsynchWorkitemDbSchema();
			public AsynchWIRetryDbSchema AsynchWIRetry = new AsynchWIRetryDbSchema();
			public CustomJobDataDbSchema CustomJobData = new CustomJobDataDbSchema();
			public BAUserGroupUserDbSchema BAUserGroupUser = new BAUserGroupUserDbSchema();
			public WfCaseUserDbSchema WfCaseUser = new WfCaseUserDbSchema();
			public UserAuthDbSchema UserAuth = new UserAuthDbSchema();
			public UserPendingRequestDbSchema UserPendingRequest = new UserPendingRequestDbSchema();
			public BizSequenceValueDbSchema BizSequenceValue = new BizSequenceValueDbSchema();
			public BaTestWfCaseDbSchema BaTestWfCase = new BaTestWfCaseDbSchema();
			public BAFileUploadDbSchema BAFileUpload = new BAFileUploadDbSchema();
			public BAFileContDbSchema BAFileCont = new BAFileContDbSchema();
			public BAWIClosedDbSchema BAWIClosed = new BAWIClosedDbSchema();
			public BAScopeDbSchema BAScope = new BAScopeDbSchema();
			public BAWPQueryDbSchema BAWPQuery = new BAWPQueryDbSchema();
			public BAWPQueryBusinessDataDbSchema BAWPQueryBusinessData = new BAWPQueryBusinessDataDbSchema();
			public BAWPQueryProcessDataDbSchema BAWPQueryProcessData = new BAWPQueryProcessDataDbSchema();
			public BAWPFolderDbSchema BAWPFolder = new BAWPFolderDbSchema();
			public BAWPFolderCaseDbSchema BAWPFolderCase = new BAWPFolderCaseDbSchema();
			public DWKpiDbSchema DWKpi = new DWKpiDbSchema();
			public DWKpiContextDbSchema DWKpiContext = new DWKpiContextDbSchema();
			public BAGACubeDbSchema BAGACube = new BAGACubeDbSchema();
			public BAGADimensionDbSchema BAGADimension = new BAGADimensionDbSchema();
			public BAGAMeasureDbSchema BAGAMeasure = new BAGAMeasureDbSchema();
			public BAGAMeasureAggregateDbSchema BAGAMeasureAggregate = new BAGAMeasureAggregateDbSchema();
			public BAGADimensionFilterDbSchema BAGADimensionFilter = new BAGADimensionFilterDbSchema();
			public StoredQueryUserDbSchema StoredQueryUser = new StoredQueryUserDbSchema();
			public StoredQueryGroupDbSchema StoredQueryGroup = new StoredQueryGroupDbSchema();
			public BARepDataDbSchema BARepData = new BARepDataDbSchema();
			public BADplProdBaselineDataDbSchema BADplProdBaselineData = new BADplProdBaselineDataDbSchema();
			public BADplDevBaselineDataDbSchema BADplDevBaselineData = new BADplDevBaselineDataDbSchema();
			public BADplProdToDevRebaseDataDbSchema BADplProdToDevRebaseData = new BADplProdToDevRebaseDataDbSchema();
			public BADplProdToDevMergeDataDbSchema BADplProdToDevMergeData = new BADplProdToDevMergeDataDbSchema();
			public BADplyPackageDataDbSchema BADplyPackageData = new BADplyPackageDataDbSchema();
			public BADplDevToProdDeliverDataDbSchema BADplDevToProdDeliverData = new BADplDevToProdDeliverDataDbSchema();
			public BADplyDataBlobsDbSchema BADplyDataBlobs = new BADplyDataBlobsDbSchema();
			public DWUserSemaphoreDbSchema DWUserSemaphore = new DWUserSemaphoreDbSchema();
			public WorkingTimeUserDataDbSchema WorkingTimeUserData = new WorkingTimeUserDataDbSchema();
			public SecuentialAssigDbSchema SecuentialAssig = new SecuentialAssigDbSchema();
			public BADependenciesCacheDbSchema BADependenciesCache = new BADependenciesCacheDbSchema();
			public BADependenciesCacheDetailDbSchema BADependenciesCacheDetail = new BADependenciesCacheDetailDbSchema();
			public UserOrgDbSchema UserOrg = new UserOrgDbSchema();
			public JobRunningDbSchema JobRunning = new JobRunningDbSchema();
			public CustomJobRunningDbSchema CustomJobRunning = new CustomJobRunningDbSchema();
			public AsynchWorkitemRunningDbSchema AsynchWorkitemRunning = new AsynchWorkitemRunningDbSchema();
			public BAUsersActivityDbSchema BAUsersActivity = new BAUsersActivityDbSchema();
			public BAUserDefaultWfClassDbSchema BAUserDefaultWfClass = new BAUserDefaultWfClassDbSchema();
			public BAReturnURLDbSchema BAReturnURL = new BAReturnURLDbSchema();
			public FormMDDbSchema FormMD = new FormMDDbSchema();
			public AsyncStateDbSchema AsyncState = new AsyncStateDbSchema();
			public BAGeneratorTableDbSchema BAGeneratorTable = new BAGeneratorTableDbSchema();
			public BAScopeLogDbSchema BAScopeLog = new BAScopeLogDbSchema();
			public BATraceDbSchema BATrace = new BATraceDbSchema();
			public BAScheduleDataDbSchema BAScheduleData = new BAScheduleDataDbSchema();
			public BAMacroWizardDbSchema BAMacroWizard = new BAMacroWizardDbSchema();
			public GrUserQueryDbSchema GrUserQuery = new GrUserQueryDbSchema();
			public GrCustomPhaseDbSchema GrCustomPhase = new GrCustomPhaseDbSchema();
			public GrPhaseInstanceDbSchema GrPhaseInstance = new GrPhaseInstanceDbSchema();
			public BAFileUplogDbSchema BAFileUplog = new BAFileUplogDbSchema();
			public GrUserDimensionDbSchema GrUserDimension = new GrUserDimensionDbSchema();
			public BADplTemplateImportLogDataDbSchema BADplTemplateImportLogData = new BADplTemplateImportLogDataDbSchema();
			public BACaseAccessOpenDbSchema BACaseAccessOpen = new BACaseAccessOpenDbSchema();
			public BACaseAccessDbSchema BACaseAccess = new BACaseAccessDbSchema();
			public GrCounterDbSchema GrCounter = new GrCounterDbSchema();
			public BaRenderCacheDbSchema BaRenderCache = new BaRenderCacheDbSchema();
			public BaUserStatistics_CaseDbSchema BaUserStatistics_Case = new BaUserStatistics_CaseDbSchema();
			public BaUserStatistics_CCaseDbSchema BaUserStatistics_CCase = new BaUserStatistics_CCaseDbSchema();
			public BaCacheSyncDbSchema BaCacheSync = new BaCacheSyncDbSchema();
			public CaseCommentsDbSchema CaseComments = new CaseCommentsDbSchema();
			public AsyncEcmJobDbSchema AsyncEcmJob = new AsyncEcmJobDbSchema();
			public BaRenderDataDbSchema BaRenderData = new BaRenderDataDbSchema();
			public BaOffLineChangesetDbSchema BaOffLineChangeset = new BaOffLineChangesetDbSchema();
			public BaOffRenderDbSchema BaOffRender = new BaOffRenderDbSchema();
			public BaOffAccessDbSchema BaOffAccess = new BaOffAccessDbSchema();
			public StoredQueryFormDbSchema StoredQueryForm = new StoredQueryFormDbSchema();
			public StoredQueryFormUserDbSchema StoredQueryFormUser = new StoredQueryFormUserDbSchema();
			public StoredQueryFormGroupDbSchema StoredQueryFormGroup = new StoredQueryFormGroupDbSchema();
			public BaEmailIntegrationDataDbSchema BaEmailIntegrationData = new BaEmailIntegrationDataDbSchema();
			public BaAssertionSamlRequestDbSchema BaAssertionSamlRequest = new BaAssertionSamlRequestDbSchema();
			public BaAssertionSessionHandlerDbSchema BaAssertionSessionHandler = new BaAssertionSessionHandlerDbSchema();
			public BaOauthAuthorizationCodeDbSchema BaOauthAuthorizationCode = new BaOauthAuthorizationCodeDbSchema();
			public BaOAuthTokenDbSchema BaOAuthToken = new BaOAuthTokenDbSchema();

			#region Table Schema (nested) classes

			/// <summary>
			/// The Alarm table derives from AppTableWithIdentity and so names a primary key column,
			/// idAlarm, which is also the first entry in its TableColumns.
			/// </summary>
			public class AlarmDbSchema : AppTableWithIdentity
			{
				/// <summary>
				/// One TableColumns object is created per schema instance; the column names are
				/// instance fields, so they are read through this object rather than statically.
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// Named arguments hand id 1, table name "ALARM", display name, content type and
				/// key column to the base; the constructor body is empty, so all table metadata is
				/// held by the base.
				/// </summary>
				internal AlarmDbSchema()
					: base(id: 1, name: "ALARM", displayName: "Alarm",
						contentType: TableContentType.Data, primaryKeyColumnName: "idAlarm")
				{ }

				/// <summary>
				/// Each field is a readonly string set to the column name as stored, so a field
				/// name and its literal can differ in case, as IdAlarm and "idAlarm" do.
				/// </summary>
				public class TableColumns
				{
					public readonly string IdAlarm = "idAlarm";
					public readonly string IdAlarmSendMode = "idAlarmSendMode";
					public readonly string IdTask = "idTask";
					public readonly string IdWorkflow = "idWorkflow";
					public readonly string IdRule = "idRule";
					public readonly string IdAlarmRecurMode = "idAlarmRecurMode";
					public readonly string IdLapseMode = "idLapseMode";
					public readonly string AlarmTime = "alarmTime";
					public readonly string RecurrTime = "recurrTime";
					public readonly string SendToCurrAssignee = "sendToCurrAssignee";
					public readonly string IdRecurrSchType = "idRecurrSchType";
				}
			}

			/// <summary>
			/// Recipient rows point to an alarm through the IdAlarm column; the same set of role,
			/// skill, position, area, location, rule and include columns is repeated by CaseManager
			/// and VisualAccess below.
			/// </summary>
			public class AlarmRecipientDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// Id 2 follows Alarm's id 1, and the primary key column passed here matches the
				/// IdAlarmRecipient field's literal.
				/// </summary>
				internal AlarmRecipientDbSchema()
					: base(id: 2, name: "ALARMRECIPIENT", displayName: "AlarmRecipient",
						contentType: TableContentType.Data, primaryKeyColumnName: "idAlarmRecipient")
				{ }

				public class TableColumns
				{
					public readonly string IdAlarmRecipient = "idAlarmRecipient";
					public readonly string IdAlarm = "idAlarm";
					public readonly string IdRole = "idRole";
					public readonly string IdSkill = "idSkill";
					public readonly string IdPosition = "idPosition";
					public readonly string IdArea = "idArea";
					public readonly string IdLocation = "idLocation";
					public readonly string IdRule = "idRule";
					public readonly string Include = "include";
				}
			}
			/// <summary>
			/// This table is declared between the tables with ids 2 and 75 but carries id 421, so
			/// the order of declaration does not follow the numeric ids.
			/// </summary>
			public class BAFarmNodeDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal BAFarmNodeDbSchema()
					: base(id: 421, name: "BAFARMNODE", displayName: "BAFarmNode",
						contentType: TableContentType.Data, primaryKeyColumnName: "IdBAFarmNode")
				{ }

				public class TableColumns
				{
					/// <summary>
					/// These literals start with an upper-case letter, unlike most column names in
					/// this group, and the key name passed to the base constructor above uses the
					/// same "IdBAFarmNode" casing.
					/// </summary>
					public readonly string IdBAFarmNode = "IdBAFarmNode";
					public readonly string NodeIdentifier = "NodeIdentifier";
					public readonly string IsMasterNode = "IsMasterNode";
					public readonly string LicenseKey = "LicenseKey";
					public readonly string ClusterKey = "ClusterKey";
					public readonly string ClusterManagerKey = "ClusterManagerKey";
				}
			}

			/// <summary>
			/// Shares its trailing columns with AlarmRecipient, differing only in its key and
			/// IdCaseManRule. Because the field names are identical, code matching on those names
			/// must use the Columns object of the intended schema.
			/// </summary>
			public class CaseManagerDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal CaseManagerDbSchema()
					: base(id: 75, name: "CASEMANAGER", displayName: "CaseManager",
						contentType: TableContentType.Data, primaryKeyColumnName: "idCaseManager")
				{ }

				public class TableColumns
				{
					public readonly string IdCaseManager = "idCaseManager";
					public readonly string IdCaseManRule = "idCaseManRule";
					public readonly string IdRole = "idRole";
					public readonly string IdSkill = "idSkill";
					public readonly string IdPosition = "idPosition";
					public readonly string IdArea = "idArea";
					public readonly string IdLocation = "idLocation";
					public readonly string IdRule = "idRule";
					public readonly string Include = "include";
				}
			}

			/// <summary>
			/// Derives from plain AppTable and passes no primary key column name, unlike the
			/// identity tables around it.
			/// </summary>
			public class CurrentAssigneeDbSchema : AppTable
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// The positional arguments map, in order, to id 76, table name, display name and
				/// content type, matching the parameter names used in the named-argument calls
				/// elsewhere.
				/// </summary>
				internal CurrentAssigneeDbSchema()
					: base(76, "CURRENTASSIGNEE", "CurrentAssignee",
						TableContentType.Data)
				{ }

				/// <summary>
				/// With no key declared, these four names are all the schema exposes. Deleted is
				/// written in mixed case here, while Job's Deleted literal is entirely upper case.
				/// </summary>
				public class TableColumns
				{
					public readonly string IdWorkItem = "idWorkItem";
					public readonly string IdUser = "idUser";
					public readonly string Deleted = "Deleted";
					public readonly string IdTaskType = "idTaskType";
				}
			}

			/// <summary>
			/// The key idJob is also named by JobSchedule and JobStep, whose TableColumns each hold
			/// an IdJob field with the same literal "idJob".
			/// </summary>
			public class JobDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal JobDbSchema()
					: base(id: 77, name: "JOB", displayName: "Job",
						contentType: TableContentType.Data, primaryKeyColumnName: "idJob")
				{ }

				public class TableColumns
				{
					public readonly string IdJob = "idJob";
					public readonly string JobName = "jobName";
					public readonly string JobDescription = "jobDescription";
					public readonly string JobType = "jobType";
					public readonly string JobCreationDate = "jobCreationDate";
					public readonly string JobEnabled = "jobEnabled";
					public readonly string IdCreatorUser = "idCreatorUser";
					public readonly string IdSuccessRule = "idSuccessRule";
					public readonly string IdFailureRule = "idFailureRule";
					public readonly string JobNextRunTime = "jobNextRunTime";
					public readonly string IdCase = "idCase";
					public readonly string IdWorkItem = "idWorkItem";
					/// <summary>
					/// The field returns the exact text "DELETED", which differs in case from
					/// CurrentAssignee's "Deleted" literal.
					/// </summary>
					public readonly string Deleted = "DELETED";
				}
			}

			/// <summary>
			/// Id 78 sits between Job (77) and JobStep (79); the key column is idJobSchedule, and
			/// the IdJob field ties rows back to the Job table's key name.
			/// </summary>
			public class JobScheduleDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal JobScheduleDbSchema()
					: base(id: 78, name: "JOBSCHEDULE", displayName: "JobSchedule",
						contentType: TableContentType.Data, primaryKeyColumnName: "idJobSchedule")
				{ }

				public class TableColumns
				{
					public readonly string IdJobSchedule = "idJobSchedule";
					public readonly string IdJob = "idJob";
					public readonly string SchName = "schName";
					public readonly string SchRecurring = "schRecurring";
					public readonly string SchOccurs = "schOccurs";
					public readonly string SchStartDate = "schStartDate";
					public readonly string SchEndDate = "schEndDate";
					public readonly string IdSchType = "idSchType";
					public readonly string SchTypeValue = "schTypeValue";
					public readonly string SchWeeklyMask = "schWeeklyMask";
					public readonly string SchMonthlyFrequency = "schMonthlyFrequency";
					public readonly string IdMonthlyWeekday = "idMonthlyWeekday";
					public readonly string IdJobSchFrequency = "idJobSchFrequency";
					public readonly string SchFrequencyTime = "schFrequencyTime";
				}
			}

			/// <summary>
			/// Each step row carries IdJob and a JsOrder column; the schema only names these
			/// columns and applies no ordering itself.
			/// </summary>
			public class JobStepDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal JobStepDbSchema()
					: base(id: 79, name: "JOBSTEP", displayName: "JobStep",
						contentType: TableContentType.Data, primaryKeyColumnName: "idJobStep")
				{ }

				public class TableColumns
				{
					public readonly string IdJobStep = "idJobStep";
					public readonly string IdJob = "idJob";
					public readonly string JsOrder = "jsOrder";
					public readonly string JsName = "jsName";
					public readonly string JsDescription = "jsDescription";
					public readonly string IdRule = "idRule";
					public readonly string JsCode = "jsCode";
					public readonly string IdRunAsUser = "idRunAsUser";
					public readonly string OnStepSuccess = "OnStepSuccess";
					public readonly string OnStepFailure = "OnStepFailure";
				}
			}

			/// <summary>
			/// Derives from AppTableWithSinglePk rather than AppTableWithIdentity, yet still passes
			/// a primary key column name, here idWorkItem.
			/// </summary>
			public class SplitExitCounterDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// The key idWorkItem is one of only two columns, the other being exitCount, and it
				/// is the same literal used as a plain column by CurrentAssignee and Job.
				/// </summary>
				internal SplitExitCounterDbSchema()
					: base(id: 80, name: "SPLITEXITCOUNTER", displayName: "SplitExitCounter",
						contentType: TableContentType.Data, primaryKeyColumnName: "idWorkItem")
				{ }

				public class TableColumns
				{
					public readonly string IdWorkItem = "idWorkItem";
					public readonly string ExitCount = "exitCount";
				}
			}

			/// <summary>
			/// The key idStoredQuery is also named by StoredQueryValue's IdStoredQuery field, with
			/// the same literal.
			/// </summary>
			public class StoredQueryDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal StoredQueryDbSchema()
					: base(id: 81, name: "STOREDQUERY", displayName: "StoredQuery",
						contentType: TableContentType.Data, primaryKeyColumnName: "idStoredQuery")
				{ }

				public class TableColumns
				{
					public readonly string IdStoredQuery = "idStoredQuery";
					public readonly string SqName = "sqName";
					public readonly string SqDescription = "sqDescription";
					public readonly string IdUser = "idUser";
					public readonly string IdQueryForm = "idQueryForm";
					public readonly string SqSearchAllUsers = "sqSearchAllUsers";
					public readonly string SqProcessState = "sqProcessState";
				}
			}

			/// <summary>
			/// Id 82 directly follows StoredQuery's 81, and each value row refers back to its query
			/// through the IdStoredQuery column.
			/// </summary>
			public class StoredQueryValueDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal StoredQueryValueDbSchema()
					: base(id: 82, name: "STOREDQUERYVALUE", displayName: "StoredQueryValue",
						contentType: TableContentType.Data, primaryKeyColumnName: "idStoredQueryValue")
				{ }

				public class TableColumns
				{
					public readonly string IdStoredQueryValue = "idStoredQueryValue";
					public readonly string IdStoredQuery = "idStoredQuery";
					public readonly string IdRender = "idRender";
					public readonly string SqvValue = "sqvValue";
					public readonly string IdRuleforValue = "idRuleforValue";
					public readonly string SqvOutputOrder = "sqvOutputOrder";
					public readonly string SqvSortOrder = "sqvSortOrder";
					public readonly string SqvInclude = "sqvInclude";
				}
			}

			/// <summary>
			/// The key column idUserCache is passed to the base even though its field is declared
			/// last in TableColumns; the key is chosen by the constructor argument, not by field
			/// position.
			/// </summary>
			public class UserCacheDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal UserCacheDbSchema()
					: base(id: 83, name: "USERCACHE", displayName: "UserCache",
						contentType: TableContentType.Data, primaryKeyColumnName: "idUserCache")
				{ }

				public class TableColumns
				{
					public readonly string IdUser = "idUser";
					public readonly string IdEnt = "idEnt";
					public readonly string IdRender = "idRender";
					public readonly string Cache = "Cache";
					public readonly string IdUserCache = "idUserCache";
				}
			}

			/// <summary>
			/// A two-column table on plain AppTable with id 85 and no key name passed.
			/// </summary>
			public class UserRoleDbSchema : AppTable
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// Mixes positional id and name with named displayName and contentType; C# accepts
				/// this because the positional arguments come first and stay in their declared
				/// positions.
				/// </summary>
				internal UserRoleDbSchema()
					: base(85, "USERROLE", displayName: "UserRole",
						contentType: TableContentType.Data)
				{ }

				public class TableColumns
				{
					public readonly string IdUser = "idUser";
					public readonly string IdRole = "idRole";
				}
			}

			/// <summary>
			/// Same shape as UserRole, with idSkill in place of idRole, and likewise has no key
			/// name passed to its base.
			/// </summary>
			public class UserSkillDbSchema : AppTable
			{
				public readonly TableColumns Columns = new TableColumns();

				/// <summary>
				/// All four arguments are positional: 86, "USERSKILL", "UserSkill" and
				/// TableContentType.Data.
				/// </summary>
				internal UserSkillDbSchema()
					: base(86, "USERSKILL", "UserSkill",
						TableContentType.Data)
				{ }

				public class TableColumns
				{
					public readonly string IdUser = "idUser";
					public readonly string IdSkill = "idSkill";
				}
			}

			/// <summary>
			/// An identity table with id 88 whose column list repeats the role, skill, position,
			/// area, location, rule and include set found in AlarmRecipient and CaseManager, headed
			/// by idwfClass instead of an alarm or rule id.
			/// </summary>
			public class VisualAccessDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();

				internal VisualAccessDbSchema()
					: base(id: 88, name: "VISUALACCESS", displayName: "VisualAccess",
						contentType: TableContentType.Data, primaryKeyColumnName: "idVisualAccess")
				{ }

				public class TableColumns
				{
					public readonly string IdVisualAccess = "idVisualAccess";
					/// <summary>
					/// The field keeps the literal's lower-case "wf", so the field name has to be
					/// typed as IdwfClass when it is referenced.
					/// </summary>
					public readonly string IdwfClass = "idwfClass";
					public readonly string IdRole = "idRole";
					public readonly string IdSkill = "idSkill";
					public readonly string IdPosition = "idPosition";
					public readonly string IdArea = "idArea";
					public readonly string IdLocation = "idLocation";
					public readonly string IdRule = "idRule";
					public readonly string Include = "include";
				}
			}

			#endregion
		}
	}
}
