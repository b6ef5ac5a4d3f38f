/*
 * Declares one schema descriptor for each data table, as nested classes of the partial
 * DataDbSchema group. Each constructor passes four values to its base class: a numeric id, an
 * upper-case table name, a mixed-case name and TableContentType.Data. Descriptors deriving from
 * AppTableWithSinglePk or AppTableWithIdentity also pass the name of their key column, while those
 * deriving from plain AppTable pass none. Every descriptor exposes a readonly Columns object whose
 * readonly string fields hold column names exactly as spelled, so callers refer to a column by
 * field instead of retyping the literal. All constructors are internal, so descriptors can only be
 * created within this assembly, and since AppTables and DataDbSchema are partial, other
 * declarations may add members to them.
 */
using Vision.DA.AppTablesSchema;

namespace Vision.DA
{
	public partial class AppTables
	{
		public partial class DataDbSchema : ITableGroup
		{
			/// <summary>
			/// Descriptor for the WFCASE table, id 89, keyed on idCase. The key string passed to
			/// the base constructor is the same text as the IdCase field below, so both must be
			/// changed together or they will disagree.
			/// </summary>
			public class WfCaseDbSchema : AppTableWithSinglePk
			{
				/// <summary>
				/// Created once, when the descriptor is constructed. Being readonly, this reference
				/// cannot be swapped later, and every field inside TableColumns is readonly as
				/// well.
				/// </summary>
				public readonly TableColumns Columns = new TableColumns();
				internal WfCaseDbSchema() : base(89, "WFCASE", "WfCase", TableContentType.Data, "idCase") {}
				/// <summary>
				/// Column names for WFCASE. Each value is the literal column name, so editing a
				/// value changes the name used by every caller that reads the field.
				/// </summary>
				public class TableColumns
				{ 
					public readonly string IdCase = "idCase";
					public readonly string CasCreationDate = "casCreationDate";
					public readonly string CasSolutionDate = "casSolutionDate";
					public readonly string CasEstimatedSolutionDate = "casEstimatedSolutionDate";
					public readonly string Priority = "priority";
					public readonly string Severity = "severity";
					public readonly string IdWorkflow = "idWorkflow";
					public readonly string IdCreatorUser = "idCreatorUser";
					public readonly string IdCaseManager = "idCaseManager";
					public readonly string IdCaseState = "idCaseState";
					public readonly string IdParentCase = "idParentCase";
					public readonly string IdParentTask = "idParentTask";
					public readonly string IdSubProcType = "idSubProcType";
					public readonly string RadNumber = "radNumber";
					public readonly string IdParentWorkItem = "idParentWorkItem";
					public readonly string CasExtEstimatedSolutionDate = "casExtEstimatedSolutionDate";
					public readonly string IdCasePath = "idCasePath";
					public readonly string AncestorPath = "ancestorPath";
					/// <summary>
					/// Starts with a capital letter, unlike most values in this class. CaseGUID and
					/// HasCaseNumber are cased the same way, and each value is used exactly as
					/// written.
					/// </summary>
					public readonly string CaseClosed = "CaseClosed";
					public readonly string Amount = "amount";
					public readonly string IdOrg = "idOrg";
					public readonly string Duration = "duration";
					public readonly string IdCaseAccess = "idCaseAccess";
					public readonly string CaseGUID = "CaseGUID";
					public readonly string HasCaseNumber = "HasCaseNumber";
					public readonly string CaseArchived = "caseArchived";
				}
			}
			/// <summary>
			/// Descriptor for WFCASECL, id 90, also keyed on idCase. Its columns repeat
			/// WfCaseDbSchema's field for field, with the same names in the same order. A column
			/// added to one class is not picked up by the other unless it is declared in both.
			/// </summary>
			public class WfCaseClDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal WfCaseClDbSchema() : base(90, "WFCASECL", "WfCaseCl", TableContentType.Data, "idCase") {}
				public class TableColumns
				{ 
					public readonly string IdCase = "idCase";
					public readonly string CasCreationDate = "casCreationDate";
					public readonly string CasSolutionDate = "casSolutionDate";
					public readonly string CasEstimatedSolutionDate = "casEstimatedSolutionDate";
					public readonly string Priority = "priority";
					public readonly string Severity = "severity";
					public readonly string IdWorkflow = "idWorkflow";
					public readonly string IdCreatorUser = "idCreatorUser";
					public readonly string IdCaseManager = "idCaseManager";
					public readonly string IdCaseState = "idCaseState";
					public readonly string IdParentCase = "idParentCase";
					public readonly string IdParentTask = "idParentTask";
					public readonly string IdSubProcType = "idSubProcType";
					public readonly string RadNumber = "radNumber";
					public readonly string IdParentWorkItem = "idParentWorkItem";
					public readonly string CasExtEstimatedSolutionDate = "casExtEstimatedSolutionDate";
					public readonly string IdCasePath = "idCasePath";
					public readonly string AncestorPath = "ancestorPath";
					public readonly string CaseClosed = "CaseClosed";
					public readonly string Amount = "amount";
					public readonly string IdOrg = "idOrg";
					public readonly string Duration = "duration";
					public readonly string IdCaseAccess = "idCaseAccess";
					public readonly string CaseGUID = "CaseGUID";
					public readonly string HasCaseNumber = "HasCaseNumber";
					public readonly string CaseArchived = "caseArchived";
				}
			}
			/// <summary>
			/// Descriptor for WFUSER, id 91, keyed on idUser. Other tables in this group refer to
			/// that same column name through their own IdUser fields.
			/// </summary>
			public class WfUserDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal WfUserDbSchema() : base(91, "WFUSER", "WfUser", TableContentType.Data, "idUser") {}
				/// <summary>
				/// Column names for WFUSER. As elsewhere, each field's value is the column text,
				/// cased as written.
				/// </summary>
				public class TableColumns
				{ 
					public readonly string IdUser = "idUser";
					public readonly string FullName = "fullName";
					public readonly string UserName = "userName";
					public readonly string Domain = "domain";
					public readonly string IdArea = "idArea";
					public readonly string IdLocation = "idLocation";
					public readonly string Enabled = "enabled";
					public readonly string IdBossUser = "idBossUser";
					public readonly string EnabledForAssignation = "enabledForAssignation";
					public readonly string NotifByEmail = "notifByEmail";
					public readonly string NotifByMessenger = "notifByMessenger";
					public readonly string NotifByCell = "notifByCell";
					public readonly string ContactEmail = "contactEmail";
					public readonly string ContactMessenger = "contactMessenger";
					public readonly string ContactCell = "contactCell";
					public readonly string WfClassAccessCacheExpiry = "wfClassAccessCacheExpiry";
					public readonly string IdWorkingTimeSchema = "idWorkingTimeSchema";
					public readonly string IdDelegate = "idDelegate";
					/// <summary>
					/// Unlike its neighbours, this value starts with a capital letter; it is used
					/// verbatim.
					/// </summary>
					public readonly string DelegateEnabled = "DelegateEnabled";
					public readonly string IdTimeZone = "idTimeZone";
					public readonly string Language = "language";
					public readonly string CreatedCasesSkipAssigRules = "createdCasesSkipAssigRules";
					public readonly string UserPicture = "userPicture";
					public readonly string OfflineForms = "offlineForms";
					public readonly string GuidUser = "guidUser";
					public readonly string OvertimeCost = "overtimeCost";
					public readonly string NormalCost = "normalCost";
				}
			}
			/// <summary>
			/// Descriptor for WORKITEM, id 93, keyed on idWorkItem. Its IdCase column carries the
			/// same name as the WfCase key.
			/// </summary>
			public class WorkItemDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal WorkItemDbSchema() : base(93, "WORKITEM", "WorkItem", TableContentType.Data, "idWorkItem") {}
				public class TableColumns
				{ 
					public readonly string IdWorkItem = "idWorkItem";
					public readonly string IdCase = "idCase";
					public readonly string IdTask = "idTask";
					public readonly string IdWorkItemState = "idWorkItemState";
					public readonly string WiEntryDate = "wiEntryDate";
					public readonly string WiDuration = "wiDuration";
					public readonly string WiEstimatedSolutionDate = "wiEstimatedSolutionDate";
					public readonly string IdParentWorkItem = "idParentWorkItem";
					public readonly string WiSubProcMICurrCount = "wiSubProcMICurrCount";
					public readonly string WiSubProcMICountToWaitFor = "wiSubProcMICountToWaitFor";
					public readonly string IdDeferredByWorkItem = "idDeferredByWorkItem";
					public readonly string WiExtDuration = "wiExtDuration";
					public readonly string WiExtEstimatedSolutionDate = "wiExtEstimatedSolutionDate";
					public readonly string WiClosed = "wiClosed";
					public readonly string WiSolutionDate = "wiSolutionDate";
					public readonly string IdWorkItemScope = "idWorkItemScope";
					public readonly string WiMultiInstanceEnded = "wiMultiInstanceEnded";
					public readonly string WiParentMIId = "wiParentMIId";
					public readonly string GuidWorkitem = "guidWorkitem";
				}
			}
			/// <summary>
			/// Descriptor for WORKITEMCL, id 94, keyed on idWorkItem. It has the same set of column
			/// names as WorkItemDbSchema. The only difference is that WiSolutionDate is declared
			/// right after IdParentWorkItem here, rather than after WiClosed.
			/// </summary>
			public class WorkItemClDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal WorkItemClDbSchema() : base(94, "WORKITEMCL", "WorkItemCl", TableContentType.Data, "idWorkItem") {}
				public class TableColumns
				{ 
					public readonly string IdWorkItem = "idWorkItem";
					public readonly string IdCase = "idCase";
					public readonly string IdTask = "idTask";
					public readonly string IdWorkItemState = "idWorkItemState";
					public readonly string WiEntryDate = "wiEntryDate";
					public readonly string WiDuration = "wiDuration";
					public readonly string WiEstimatedSolutionDate = "wiEstimatedSolutionDate";
					public readonly string IdParentWorkItem = "idParentWorkItem";
					public readonly string WiSolutionDate = "wiSolutionDate";
					public readonly string WiSubProcMICurrCount = "wiSubProcMICurrCount";
					public readonly string WiSubProcMICountToWaitFor = "wiSubProcMICountToWaitFor";
					public readonly string IdDeferredByWorkItem = "idDeferredByWorkItem";
					public readonly string WiExtDuration = "wiExtDuration";
					public readonly string WiExtEstimatedSolutionDate = "wiExtEstimatedSolutionDate";
					public readonly string WiClosed = "wiClosed";
					public readonly string IdWorkItemScope = "idWorkItemScope";
					public readonly string WiMultiInstanceEnded = "wiMultiInstanceEnded";
					public readonly string WiParentMIId = "wiParentMIId";
					public readonly string GuidWorkitem = "guidWorkitem";
				}
			}
			/// <summary>
			/// Descriptor for WORKITEMSTACK, id 95. It derives from AppTableWithIdentity rather
			/// than AppTableWithSinglePk and names idWIStack as its key column.
			/// </summary>
			public class WorkItemStackDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal WorkItemStackDbSchema() : base(95, "WORKITEMSTACK", "WorkItemStack", TableContentType.Data, "idWIStack") {}
				public class TableColumns
				{ 
					public readonly string IdWIStack = "idWIStack";
					public readonly string IdCase = "idCase";
					public readonly string IdWorkItem = "idWorkItem";
					public readonly string WisEntryDate = "wisEntryDate";
					public readonly string Counter = "counter";
				}
			}
			/// <summary>
			/// Descriptor for WFCASEABORTREASON, id 127. It uses idCase itself as its key column
			/// rather than a separate id, and it declares only one other column.
			/// </summary>
			public class WfCaseAbortReasonDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal WfCaseAbortReasonDbSchema() : base(127, "WFCASEABORTREASON", "WfCaseAbortReason", TableContentType.Data, "idCase") {}
				public class TableColumns
				{ 
					public readonly string IdCase = "idCase";
					public readonly string AbortReason = "abortReason";
				}
			}
			/// <summary>
			/// Descriptor for SUBPROCMULTIINSTCOUNT, id 128. It derives from plain AppTable, so its
			/// constructor passes no key column name.
			/// </summary>
			public class SubProcMultiInstCountDbSchema : AppTable
			{
				public readonly TableColumns Columns = new TableColumns();
				internal SubProcMultiInstCountDbSchema() : base(128, "SUBPROCMULTIINSTCOUNT", "SubProcMultiInstCount", TableContentType.Data) {}
				/// <summary>
				/// Columns for SUBPROCMULTIINSTCOUNT. IdCase and IdTask carry the same names as the
				/// matching columns in WorkItem.
				/// </summary>
				public class TableColumns
				{ 
					public readonly string IdCase = "idCase";
					public readonly string IdTask = "idTask";
					public readonly string IdKey = "idKey";
					public readonly string SpCreated = "spCreated";
					public readonly string SpOrder = "spOrder";
				}
			}
			/// <summary>
			/// Descriptor for ROLLBACKSTACK, id 130, keyed on idRollbackStack. It holds case, work
			/// item and user id columns whose names match those in the tables above.
			/// </summary>
			public class RollbackStackDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal RollbackStackDbSchema() : base(130, "ROLLBACKSTACK", "RollbackStack", TableContentType.Data, "idRollbackStack") {}
				public class TableColumns
				{ 
					public readonly string IdRollbackStack = "idRollbackStack";
					public readonly string IdCase = "idCase";
					public readonly string IdWorkItem = "idWorkItem";
					public readonly string IdUser = "idUser";
				}
			}
			/// <summary>
			/// Descriptor for USERPOSITION, id 154. It derives from plain AppTable with no key
			/// column and lists just two columns.
			/// </summary>
			public class UserPositionDbSchema : AppTable
			{
				public readonly TableColumns Columns = new TableColumns();
				internal UserPositionDbSchema() : base(154, "USERPOSITION", "UserPosition", TableContentType.Data) {}
				public class TableColumns
				{ 
					public readonly string IdUser = "idUser";
					public readonly string IdPosition = "idPosition";
				}
			}
			/// <summary>
			/// Descriptor for USERASSIGNCOUNT, id 157, keyed on idUser.
			/// </summary>
			public class UserAssignCountDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal UserAssignCountDbSchema() : base(157, "USERASSIGNCOUNT", "UserAssignCount", TableContentType.Data, "idUser") {}
				public class TableColumns
				{ 
					public readonly string IdUser = "idUser";
					/// <summary>
					/// Both the field name and its value are UserAssignCount, the same text as the
					/// mixed-case table name passed to the base constructor.
					/// </summary>
					public readonly string UserAssignCount = "UserAssignCount";
				}
			}
			/// <summary>
			/// Descriptor for ASYNCHWORKITEM, id 213, keyed on idAsynchWorkitem.
			/// </summary>
			public class AsynchWorkitemDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal AsynchWorkitemDbSchema() : base(213, "ASYNCHWORKITEM", "AsynchWorkitem", TableContentType.Data, "idAsynchWorkitem") {}
				public class TableColumns
				{ 
					public readonly string IdAsynchWorkitem = "idAsynchWorkitem";
					/// <summary>
					/// The value is idWorkitem with a lower-case i in item, which differs in case
					/// from idWorkItem in WorkItemDbSchema. The string is used as written.
					/// </summary>
					public readonly string IdWorkitem = "idWorkitem";
					public readonly string AwCurrentRetries = "awCurrentRetries";
					public readonly string AwEnabled = "awEnabled";
					public readonly string AwCreationDate = "awCreationDate";
					public readonly string AwLastProcessDate = "awLastProcessDate";
					public readonly string AwState = "awState";
					public readonly string AwProcessing = "awProcessing";
					public readonly string IdCase = "idCase";
					public readonly string IdTask = "idTask";
					public readonly string IdWorkItemScope = "idWorkItemScope";
					public readonly string BAsynchSubProcess = "bAsynchSubProcess";
					public readonly string AwSubProcessContext = "awSubProcessContext";
					public readonly string IdWFClass = "idWFClass";
					public readonly string AwCaseCreationContext = "awCaseCreationContext";
					public readonly string IdWorkflow = "idWorkflow";
				}
			}
			/// <summary>
			/// Descriptor for ASYNCHWIRETRY, id 214, keyed on idAsynchWIRetry. Its IdAsynchWorkitem
			/// column has the same name as the AsynchWorkitem key.
			/// </summary>
			public class AsynchWIRetryDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal AsynchWIRetryDbSchema() : base(214, "ASYNCHWIRETRY", "AsynchWIRetry", TableContentType.Data, "idAsynchWIRetry") {}
				public class TableColumns
				{ 
					public readonly string IdAsynchWIRetry = "idAsynchWIRetry";
					public readonly string IdAsynchWorkitem = "idAsynchWorkitem";
					public readonly string AwrMessage = "awrMessage";
					public readonly string AwrRetryDate = "awrRetryDate";
				}
			}
			/// <summary>
			/// Descriptor for CUSTOMJOBDATA, id 223. It derives from AppTableWithIdentity and names
			/// idJobData as its key column.
			/// </summary>
			public class CustomJobDataDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal CustomJobDataDbSchema() : base(223, "CUSTOMJOBDATA", "CustomJobData", TableContentType.Data, "idJobData") {}
				public class TableColumns
				{ 
					public readonly string IdJobData = "idJobData";
					public readonly string IdJob = "idJob";
					public readonly string JobNextRunTime = "jobNextRunTime";
				}
			}
			/// <summary>
			/// Descriptor for BAUSERGROUPUSER, id 227, with identity key idBAUserGroupUser. It
			/// holds group, user and include columns.
			/// </summary>
			public class BAUserGroupUserDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAUserGroupUserDbSchema() : base(227, "BAUSERGROUPUSER", "BAUserGroupUser", TableContentType.Data, "idBAUserGroupUser") {}
				public class TableColumns
				{ 
					public readonly string IdBAUserGroupUser = "idBAUserGroupUser";
					public readonly string IdBAUserGroup = "idBAUserGroup";
					public readonly string IdUser = "idUser";
					public readonly string UserGroupUserInclude = "userGroupUserInclude";
				}
			}
			/// <summary>
			/// Descriptor for WFCASEUSER, id 228. It derives from plain AppTable with no key column
			/// and pairs idCase with idUser.
			/// </summary>
			public class WfCaseUserDbSchema : AppTable
			{
				public readonly TableColumns Columns = new TableColumns();
				internal WfCaseUserDbSchema() : base(228, "WFCASEUSER", "WfCaseUser", TableContentType.Data) {}
				public class TableColumns
				{ 
					public readonly string IdCase = "idCase";
					public readonly string IdUser = "idUser";
				}
			}
			/// <summary>
			/// Descriptor for USERAUTH, id 237, with identity key idUserAuth. Its columns are keyed
			/// to a user by idUser.
			/// </summary>
			public class UserAuthDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal UserAuthDbSchema() : base(237, "USERAUTH", "UserAuth", TableContentType.Data, "idUserAuth") {}
				/// <summary>
				/// Column names only; nothing in this class reads or writes the values stored in
				/// these columns.
				/// </summary>
				public class TableColumns
				{ 
					public readonly string IdUserAuth = "idUserAuth";
					public readonly string IdUser = "idUser";
					public readonly string Password = "password";
					public readonly string SecretQuestion = "secretQuestion";
					public readonly string SecretAnswer = "secretAnswer";
					public readonly string Locked = "locked";
					public readonly string Expired = "expired";
					public readonly string LastLogonDate = "lastLogonDate";
					public readonly string LastChangePasswordDate = "lastChangePasswordDate";
					public readonly string FailedLoginAttempts = "failedLoginAttempts";
				}
			}
			/// <summary>
			/// Descriptor for USERPENDINGREQUEST, id 238, with identity key idUserPendingRequest.
			/// </summary>
			public class UserPendingRequestDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal UserPendingRequestDbSchema() : base(238, "USERPENDINGREQUEST", "UserPendingRequest", TableContentType.Data, "idUserPendingRequest") {}
				public class TableColumns
				{ 
					public readonly string IdUserPendingRequest = "idUserPendingRequest";
					public readonly string IdUser = "idUser";
					public readonly string RequestDate = "requestDate";
					public readonly string RequestObservation = "requestObservation";
					public readonly string RequestAttended = "requestAttended";
					public readonly string SolutionDate = "solutionDate";
				}
			}
			/// <summary>
			/// Descriptor for BIZSEQUENCEVALUE, id 240, with identity key idSequenceValue. It also
			/// holds idSequence and sequenceCurrentValue columns.
			/// </summary>
			public class BizSequenceValueDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BizSequenceValueDbSchema() : base(240, "BIZSEQUENCEVALUE", "BizSequenceValue", TableContentType.Data, "idSequenceValue") {}
				public class TableColumns
				{ 
					public readonly string IdSequenceValue = "idSequenceValue";
					public readonly string IdSequence = "idSequence";
					public readonly string SequenceCurrentValue = "sequenceCurrentValue";
				}
			}
			/// <summary>
			/// Descriptor for BATESTWFCASE, id 264, with identity key idBaTestWfCase. It links
			/// idCase to idTestCase.
			/// </summary>
			public class BaTestWfCaseDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BaTestWfCaseDbSchema() : base(264, "BATESTWFCASE", "BaTestWfCase", TableContentType.Data, "idBaTestWfCase") {}
				public class TableColumns
				{ 
					public readonly string IdBaTestWfCase = "idBaTestWfCase";
					public readonly string IdCase = "idCase";
					public readonly string IdTestCase = "idTestCase";
				}
			}
			/// <summary>
			/// Descriptor for BAFILEUPLOAD, id 281, keyed on idFileUpload.
			/// </summary>
			public class BAFileUploadDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAFileUploadDbSchema() : base(281, "BAFILEUPLOAD", "BAFileUpload", TableContentType.Data, "idFileUpload") {}
				public class TableColumns
				{ 
					public readonly string IdFileUpload = "idFileUpload";
					public readonly string FuIdParent = "fuIdParent";
					public readonly string IdAttrib = "idAttrib";
					public readonly string FuFileName = "fuFileName";
					public readonly string EcmFileId = "ecmFileId";
					public readonly string IdCheckoutWorkitem = "idCheckoutWorkitem";
				}
			}
			/// <summary>
			/// Descriptor for BAFILECONT, id 282, keyed on idFileCont. Its IdFileUpload column has
			/// the same name as the BAFileUpload key.
			/// </summary>
			public class BAFileContDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAFileContDbSchema() : base(282, "BAFILECONT", "BAFileCont", TableContentType.Data, "idFileCont") {}
				public class TableColumns
				{ 
					public readonly string IdFileCont = "idFileCont";
					public readonly string IdFileUpload = "idFileUpload";
					public readonly string FcContent = "fcContent";
				}
			}
			/// <summary>
			/// Descriptor for BAWICLOSED, id 283, keyed on idWIClosed.
			/// </summary>
			public class BAWIClosedDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAWIClosedDbSchema() : base(283, "BAWICLOSED", "BAWIClosed", TableContentType.Data, "idWIClosed") {}
				public class TableColumns
				{ 
					public readonly string IdWIClosed = "idWIClosed";
					public readonly string IdWorkItem = "idWorkItem";
					/// <summary>
					/// The value is idParentWorkitem with a lower-case i in item, which differs in
					/// case from idParentWorkItem in WorkItemDbSchema.
					/// </summary>
					public readonly string IdParentWorkitem = "idParentWorkitem";
				}
			}
			/// <summary>
			/// Descriptor for BASCOPE, id 286, keyed on idScope.
			/// </summary>
			public class BAScopeDbSchema : AppTableWithSinglePk
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAScopeDbSchema() : base(286, "BASCOPE", "BAScope", TableContentType.Data, "idScope") {}
				public class TableColumns
				{ 
					public readonly string IdScope = "idScope";
					public readonly string SpeScopeType = "speScopeType";
					public readonly string SpeContent = "speContent";
					public readonly string IdCase = "idCase";
					/// <summary>
					/// This value and DISABLED below are all upper-case, while the other values in
					/// this class are camel case. Each string is used exactly as written.
					/// </summary>
					public readonly string SpeScopeVer = "SPESCOPEVER";
					public readonly string Disabled = "DISABLED";
				}
			}
			/// <summary>
			/// Descriptor for BAWPQUERY, id 289, with identity key idBAWPQuery. The IdParentQuery
			/// column names a second query id.
			/// </summary>
			public class BAWPQueryDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAWPQueryDbSchema() : base(289, "BAWPQUERY", "BAWPQuery", TableContentType.Data, "idBAWPQuery") {}
				public class TableColumns
				{ 
					public readonly string IdBAWPQuery = "idBAWPQuery";
					public readonly string IdParentQuery = "idParentQuery";
					public readonly string IdApplication = "idApplication";
					public readonly string WPQueryName = "WPQueryName";
					public readonly string IdUser = "idUser";
					public readonly string WPQueryCurrentCases = "WPQueryCurrentCases";
					public readonly string WPQueryOpenCases = "WPQueryOpenCases";
					public readonly string WPQueryMonths = "WPQueryMonths";
					public readonly string IdSystemQuery = "idSystemQuery";
					public readonly string Deleted = "deleted";
					public readonly string WPQueryDays = "WPQueryDays";
				}
			}
			/// <summary>
			/// Descriptor for BAWPQUERYBUSINESSDATA, id 290, with identity key
			/// idBAWPQueryBusinessData. Its IdBAWPQuery column has the same name as the BAWPQuery
			/// key.
			/// </summary>
			public class BAWPQueryBusinessDataDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAWPQueryBusinessDataDbSchema() : base(290, "BAWPQUERYBUSINESSDATA", "BAWPQueryBusinessData", TableContentType.Data, "idBAWPQueryBusinessData") {}
				public class TableColumns
				{ 
					public readonly string IdBAWPQueryBusinessData = "idBAWPQueryBusinessData";
					public readonly string IdBAWPQuery = "idBAWPQuery";
					public readonly string IdBADefinition = "idBADefinition";
					public readonly string CustomValue = "CustomValue";
				}
			}
			/// <summary>
			/// Descriptor for BAWPQUERYPROCESSDATA, id 291, with identity key
			/// idBAWPQueryProcessData. Like BAWPQueryBusinessData, it carries an IdBAWPQuery
			/// column.
			/// </summary>
			public class BAWPQueryProcessDataDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAWPQueryProcessDataDbSchema() : base(291, "BAWPQUERYPROCESSDATA", "BAWPQueryProcessData", TableContentType.Data, "idBAWPQueryProcessData") {}
				public class TableColumns
				{ 
					public readonly string IdBAWPQueryProcessData = "idBAWPQueryProcessData";
					public readonly string IdBAWPQuery = "idBAWPQuery";
					public readonly string InternalName = "internalName";
					public readonly string IdApplication = "idApplication";
					public readonly string IdWfClass = "idWfClass";
					public readonly string IdCategory = "idCategory";
					public readonly string CustomData = "CustomData";
				}
			}
			/// <summary>
			/// Descriptor for BAWPFOLDER, id 292, with identity key idBAWPFolder.
			/// IdBAWPParentFolder names a second folder id alongside the key.
			/// </summary>
			public class BAWPFolderDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAWPFolderDbSchema() : base(292, "BAWPFOLDER", "BAWPFolder", TableContentType.Data, "idBAWPFolder") {}
				public class TableColumns
				{ 
					public readonly string IdBAWPFolder = "idBAWPFolder";
					public readonly string IdBAWPParentFolder = "idBAWPParentFolder";
					public readonly string WPFolderName = "WPFolderName";
					public readonly string IdUser = "idUser";
				}
			}
			/// <summary>
			/// Descriptor for BAWPFOLDERCASE, id 293, with identity key idBAWPFolderCase. It pairs
			/// the BAWPFolder key name with idCase.
			/// </summary>
			public class BAWPFolderCaseDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal BAWPFolderCaseDbSchema() : base(293, "BAWPFOLDERCASE", "BAWPFolderCase", TableContentType.Data, "idBAWPFolderCase") {}
				public class TableColumns
				{ 
					public readonly string IdBAWPFolderCase = "idBAWPFolderCase";
					public readonly string IdBAWPFolder = "idBAWPFolder";
					public readonly string IdCase = "idCase";
				}
			}
			/// <summary>
			/// Descriptor for DWKPI, id 294, with identity key idKpi.
			/// </summary>
			public class DWKpiDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal DWKpiDbSchema() : base(294, "DWKPI", "DWKpi", TableContentType.Data, "idKpi") {}
				public class TableColumns
				{ 
					public readonly string IdKpi = "idKpi";
					public readonly string IdUser = "idUser";
					public readonly string KpiDisplayName = "kpiDisplayName";
				}
			}
			/// <summary>
			/// Descriptor for DWKPICONTEXT, id 295, with identity key idKpiContext. Its IdKpi
			/// column has the same name as the DWKpi key.
			/// </summary>
			public class DWKpiContextDbSchema : AppTableWithIdentity
			{
				public readonly TableColumns Columns = new TableColumns();
				internal DWKpiContextDbSchema() : base(295, "DWKPICONTEXT", "DWKpiContext", TableContentType.Data, "idKpiContext") {}
				public class TableColumns
				{ 
					public readonly string IdKpiContext = "idKpiContext";
					public readonly string IdKpi = "idKpi";
					public readonly string IdMeasureQualifier = "idMeasureQualifier";
					public readonly string KctDisplayName = "kctDisplayName";
					public readonly string KctFilters = "kctFilters";
					public readonly string KctTimeFilter = "kctTimeFilter";
					/// <summary>
					/// The underscore in the field name mirrors the column text, as it does for
					/// Kct_cdOffset below.
					/// </summary>
					public readonly string Kct_cdLevel = "kct_cdLevel";
					public readonly string Kct_cdOffset = "kct_cdOffset";
					public readonly string KctUsesCustomQualifier = "kctUsesCustomQualifier";
				}
			}
		}
	}
}
