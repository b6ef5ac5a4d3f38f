using System;
using Prirenor.DA.Defs;
using Prirenor.Metadata;

namespace PrireNor.Defs
{
	#region Enums

	/// <summary>
	/// Enumeration for the channel a request was received
	/// </summary>
	public enum EChannel
	{
		/// <summary>
		/// Website interface
		/// </summary>
		WebSite = 1,

		/// <summary>
		/// SOA interface
		/// </summary>
		SOA = 2,

		/// <summary>
		/// Scheduler
		/// </summary>
		Scheduler = 3
	}

	/// <summary>
	/// Enumerator that defines the different phases of a complex task
	/// </summary>
	public enum EPhaseType
	{
		/// <summary>
		/// Phase of Radication
		/// </summary>
		Radication = 1,

		/// <summary>
		/// Phase of Flow
		/// </summary>
		Flow = 2,

		// The phases 017 also names (complete, end, SaaS).
		Complete = 3,
		End = 4,
		SaaS = 5
	}

	/// <summary>
	/// Different ways of assigning the tasks
	/// </summary>
	public enum EAssignationMethod
	{
		/// <summary>
		/// All users can see the task and the first one taking it will be the assigned person
		/// </summary>
		Everyone_TakenByUser = 1,

		/// <summary>
		/// Has no description of its own; the assigning order comes from the implementation.
		/// </summary>
		Secuential = 2,

		/// <summary>
		/// Tasks will be assigned to the user with less tasks in his worklists
		/// </summary>
		Load = 3,

		/// <summary>
		/// Tasks will be always created unassigned and the workflow administrator will have to assign it
		/// </summary>
		Manual = 4,

		/// <summary>
		/// Tasks will be assigned to the first user on the worklist group that takes the task
		/// </summary>
		First_Taker = 5
	}

	/// <summary>
	/// How many users in the worklist we have to assign the task to
	/// </summary>
	public enum EAssigneeOperator
	{
		/// <summary>
		/// Amount of users
		/// </summary>
		And = 1,

		/// <summary>
		/// One of the amount of users
		/// </summary>
		Or = 2
	}

	/// <summary>
	/// Different execution modes of Prirenor
	/// </summary>
	public enum EExecMode
	{
		/// <summary>
		/// Not the same list as EEnvironment; the two numberings differ, so do not cast one enum to
		/// the other.
		/// </summary>
		DevelopmentOnline = 1,
		DevelopmentOffline = 2,
		TestUnit = 3,
		TestIntegration = 4,
		Staging = 5,
		Production = 6
	}

	/// <summary>
	/// Execution environment of an action
	/// </summary>
	public enum EExecSide
	{
		/// <summary>
		/// Applies to the server
		/// </summary>
		ServerSide = 1,

		/// <summary>
		/// Applies to the client
		/// </summary>
		ClientSide = 2
	}

	/// <summary>
	/// Enumerator for Prirenor Database build version
	/// </summary>
	public enum EPrireNorDBBuild
	{
		/// <summary>
		/// Values are stored build numbers, not a sequence; they grow but have gaps, so compare
		/// only against named members.
		/// </summary>
		R1 = 0,
		R2 = 1,
		R3 = 2,
		R4 = 26,
		R5 = 38,
		R6 = 48,
		R7 = 53,
		R8 = 70,
		R8_5 = 80,
		R8_6 = 93,
		/// <summary>
		/// Written in hex, but still ordinary build numbers above R8_6.
		/// </summary>
		R9_0 = 0x000000A5,
		R9_1 = 0x000001FD
	}

	/// <summary>
	/// Enumerator for Prirenor Database Version - Service Pack
	/// </summary>
	public enum EPrireNorDBBuildSP
	{
		/// <summary>
		/// Service pack number equals the member's value, 0 to 10.
		/// </summary>
		SP0 = 0,
		SP1 = 1,
		SP2 = 2,
		SP3 = 3,
		SP4 = 4,
		SP5 = 5,
		SP6 = 6,
		SP7 = 7,
		SP8 = 8,
		SP9 = 9,
        SP10 = 10
	}

	/// <summary>
	/// Enumerator used when the mode of a cycle time element has been selected
	/// </summary>
	public enum EDateOffsetType
	{
		/// <summary>
		/// The Rounded members come after their plain forms; All and None are at the end.
		/// </summary>
		Days = 1,
		Weeks = 2,
		Months = 3,
		Quarters = 4,
		Years = 5,
		RoundedWeeks = 6,
		RoundedMonths = 7,
		RoundedQuarters = 8,
		RoundedYears = 9,
		All = 10,
		None = 11,
		// Offsets of older saved analysis queries (087's AnalysisQueriesHelper)
		Today,
		Custom,
		YearsAgo,
		MonthsAgo,
		DaysAgo,
		StartOfLastYear
	}

	/// <summary>
	/// Enumerros for the policy rules applied when inserting or editing a user.
	/// </summary>
	public enum EInvalidPolicy
	{
		/// <summary>
		/// Minimum password length for the current user.
		/// </summary>
		MinimumPasswordLength = 0,

		/// <summary>
		/// Maximum password length for the current user.
		/// </summary>
		MaximumPasswordLength = 1
	,

		/// <summary>
		/// Validates at least 1 letter on the userpassword.
		/// </summary>
		MustHaveLetters = 2,

		/// <summary>
		/// Validate at least 1 number on the userPassword.
		/// </summary>
		MustHaveNumbers = 3,

		/// <summary>
		/// Any error on the process will be assigned to this type.
		/// </summary>
		Other = 4,

		/// <summary>
		/// Validates if users password has any secuences. Like 1234 or abcd.
		/// </summary>
		VerifyPasswordSecuences = 5,

		/// <summary>
		/// Validates if the password was not used before.
		/// </summary>
		EnforcePasswordHistory = 6,

		/// <summary>
		/// Validates if the password has been used lately.
		/// </summary>
		MinimumPasswordAge = 7,

		/// <summary>
		/// Validates if the password contains at least one lowercase letter.
		/// </summary>
		MustHaveLowercaseLetters = 8,

		/// <summary>
		/// Validates if the password contains at least one uppercase letter.
		/// </summary>
		MustHaveUppercaseLetters = 9,

		/// <summary>
		/// Validates if the password contains at least one non-alphanumeric character.
		/// </summary>
		MustHaveEspecialCharacters = 10,

		/// <summary>
		/// Validates if the password contains part of user data like Display name,
		/// </summary>
		PasswordContainPartOfName = 11,

		/// <summary>
		/// Invalid policy are policy set by developer when User has not permission to change a password.
		/// </summary>
		InvalidPolicy = 12
	}

	/// <summary>
	/// Enumerates the operators for the interface calls
	/// </summary>
	public enum EInterfaceOperator
	{
		/// <summary>
		/// Operator equals
		/// </summary>
		Equals = 1,

		/// <summary>
		/// Operator different
		/// </summary>
		Different = 2,

		/// <summary>
		/// Operator less than
		/// </summary>
		LessThan = 3,

		/// <summary>
		/// Operator greather than
		/// </summary>
		GreaterThan = 4
	}

	/// <summary>
	/// Enumerator for the types of interfaces
	/// </summary>
	public enum EInterfaceType
	{
		/// <summary>
		/// Service oriented arqcitecture interface
		/// </summary>
		SOA = 1,

		/// <summary>
		/// Uses a component
		/// </summary>
		Component = 2
	}

	/// <summary>
	/// Enumerator for the different actions available for the interfaces data mappings
	/// </summary>
	public enum EInterfaceAction
	{
		/// <summary>
		/// Allows to throw an exception
		/// </summary>
		ThrowEx = 1,

		/// <summary>
		/// Allows make a transition
		/// </summary>
		Transition = 2
	}

	/// <summary>
	/// Enumerator for the direction of the variables mapped on an Interface
	/// </summary>
	public enum EInterfaceParamDirection
	{
		/// <summary>
		/// input variables
		/// </summary>
		Input = 1,

		/// <summary>
		/// output variables
		/// </summary>
		Output = 2,

		/// <summary>
		/// Values 1 to 6 are stored; add new directions after Both.
		/// </summary>
		InputHeader = 3,
		OutputHeader = 4,
		QueryParam = 5,
		Both = 6,
		// Directions 017's interfaces read (InterfaceInstanceMetadataConverter, InterfaceManager)
		InStorage,
		Unknow
	}

	/// <summary>
	/// Enumerator that represents the importance of a task and gives a way to prioritize the task management.
	/// </summary>
	public enum EPriority
	{
		/// <summary>
		/// A lower number means a higher priority: High is 1 and Low is 5.
		/// </summary>
		High = 1,
		AboveNormal = 2,
		Normal = 3,
		BelowNormal = 4,
		Low = 5
	}

	/// <summary>
	/// Enumerator that defines the different types of messages templates.
	/// </summary>
	public enum EMessageTemplateType
	{
		/// <summary>
		/// Default template
		/// </summary>
		Default = 1,

		/// <summary>
		/// Asignation template
		/// </summary>
		Asignation = 2,

		/// <summary>
		/// Alarm template
		/// </summary>
		Alarm = 3,

		/// <summary>
		/// Scaling template
		/// </summary>
		Scaling = 4
	}

	/// <summary>
	/// Enumerators for notificacion services
	/// </summary>
	public enum ENotificationMethod
	{
		/// <summary>
		/// Email notification method 
		/// </summary>
		Email = 1,

		/// <summary>
		/// Messenger notification method.
		/// </summary>
		Messenger = 2,

		/// <summary>
		/// Cell phone notification method.
		/// </summary>
		Cell = 3
	}

	/// <summary>
	/// Indecate the alarm operator on work basket
	/// </summary>
	public enum EAlarmLapseMode
	{
		/// <summary>
		/// alarm will appear before expiration date
		/// </summary>
		BeforeExpiration = 1,

		/// <summary>
		/// alarm will appear on the expiration date
		/// </summary>
		OnExpiration = 2,

		/// <summary>
		/// alarm will appear after expiration date
		/// </summary>
		AfterExpiration = 3,

		/// <summary>
		/// alarm will appear before extended expiration date
		/// </summary>
		BeforeExtendedExpiration = 4,

		/// <summary>
		/// alarm will appear on extended expiration date
		/// </summary>
		OnExtendedExpiration = 5,

		/// <summary>
		/// alarm will appear after extended expiration date
		/// </summary>
		AfterExtendedExpiration = 6
	}

	/// <summary>
	/// None is 3, not 0, so a default(EAlarmRecurrMode) matches no member.
	/// </summary>
	public enum EAlarmRecurrMode
	{
		EachRecurrTime = 1,
		EachTaskOrProcessTime = 2,
		None = 3
	}

	/// <summary>
	/// Type of case access
	/// </summary>
	public enum ECaseAccessType
	{
		/// <summary>
		/// Starts at 1, so default(ECaseAccessType) matches no member.
		/// </summary>
		Public = 1,
		CaseAccess = 2,
		SharedWithParent = 3,
		// Access by the roles of the user (017 CWorkItem)
		RoleBasedAccess
	}

	/// <summary>
	/// Starts at 1 with no zero member; a default value matches no principle.
	/// </summary>
	public enum EAllocationPrinciple
	{
		/// <summary>
		/// First in First Out
		/// </summary>
		FIFO = 1,

		/// <summary>
		/// Last In First Out
		/// </summary>
		LIFO = 2,

		/// <summary>
		/// Shortest Process Time
		/// </summary>
		SPT = 3,

		/// <summary>
		/// Longest Process Time
		/// </summary>
		LPT = 4,

		/// <summary>
		/// Shortest Remainning Process Time
		/// </summary>
		SRPT = 5,

		/// <summary>
		/// Longest Remainning Process Time
		/// </summary>
		LRPT = 6,

		/// <summary>
		/// Earline Due Date
		/// </summary>
		EDD = 7,

		// Allocation to everyone and by user, as 017 names them.
		Everyone = 8,
		APLLOCATION_PRINCIPLE_BY_USER = 9
	}

	/// <summary>
	/// None is 0, so a default value means no action.
	/// </summary>
	public enum CaseAdminAction
	{
		None = 0,
		Reassign = 1,
		Abort = 2
	}

	/// <summary>
	/// Zero is OK, so a default value reads as success.
	/// </summary>
	public enum EAddFolderStatus
	{
		OK = 0,
		AlreayAdded = 1,
		Error = 2
	}

	/// <summary>
	/// Bit flags; each base event must stay a separate power of two so they can be combined.
	/// </summary>
	[Flags]
	public enum EAllowedTaskEvents
	{
		None = 0,
		OnEnter = 1,
		OnSave = 2,
		OnExit = 4,
		OnTimer = 8,
		OnBackExit = 16,
		OnBackEnter = 32,
		OnTerminate = 64,
		OnCommit = 128,
		OnRollBack = 256,
		/// <summary>
		/// The three combined sets are unions of the bits above, so changing a base value changes
		/// them too.
		/// </summary>
		AutomaticEvents = OnEnter | OnExit,
		ManualEvents = OnEnter | OnSave | OnExit | OnTimer,
		AutomaticTaskEvents = OnEnter | OnExit | OnCommit | OnRollBack
	}

	/// <summary>
	/// NoNeeded is -1 so it never clashes with a real point starting at 0.
	/// </summary>
	public enum EAuthorizationPoints
	{
		NoNeeded = -1,
		ProcessAnalyzer = 0,
		CockPit = 1,
		UserAdmin = 2,
		EntityAdmin = 3,
		CaseAdmin = 4,
		AlarmAdmin = 5,
		EncryptionAdmin = 6,
		StateLog = 7,
		PrintableVersion = 8,
		SupervisorView = 9,
		UserPendingRequests = 10,
		AuthenticationLogQuery = 11
	}

	/// <summary>
	/// True is 1 and False 2; default of 0 matches neither, and this does not follow bool's 0 and
	/// 1.
	/// </summary>
	public enum EBooleanDimensionMember
	{
		True = 1,
		False = 2
	}

	/// <summary>
	/// Names start with Onl for online or His for historical reports; values are stored, so add at
	/// the end.
	/// </summary>
	public enum EChartReport
	{
		None = 0,
		Onl_Wfl_GeneralAccomplishment = 1,
		Onl_Wfl_AccompPie = 2,
		Onl_Wfl_OverdueHistogram = 3,
		Onl_Tsk_BasicMeasures = 4,
		Onl_Tsk_AccompPie = 5,
		Onl_Tsk_OverdueHistogram = 6,
		His_Wfl_Duration = 7,
		His_Wfl_CycleTimeSummary = 8,
		His_Wfl_ActivitySummary = 9,
		His_Wfl_AccompPie = 10,
		His_Wfl_DurationHistogram = 11,
		His_Wfl_Activity = 12,
		His_Wfl_ActivationTrend = 13,
		His_Wfl_ActivationRank = 14,
		His_Tsk_BasicMeasures = 15,
		His_Tsk_ActivationPaths = 16,
		His_Sw_CycleTimeSummary = 17,
		His_Sw_LevelOfService = 18,
		His_Count_Summary = 19,
		His_Count_Instances = 20,
		His_Sw_CycleTimeSummary_Single = 21,
		His_Sw_LevelOfService_Single = 22,
		His_Sw_DurationHistogram_Single = 23,
		His_Sw_DurationTrend_Single = 24,
		His_Sw_ActivationClosingTrend_Single = 25,
		His_Count_Summary_Single = 26,
		His_Count_ActivationTrend_Single = 27,
		His_Count_Absolute_Summary = 28,
		His_Count_Absolute_Instances = 29,
		His_Count_Absolute_Summary_Single = 30,
		His_Count_Absolute_ActivationTrend_Single = 31,
		Onl_Res_WorkInProgress = 32,
		Onl_Res_WorkInProgressByUser = 33,
		Onl_Res_WorkInProgressByUserMyTeam = 34,
		// The default report of the web services' case analysis (072 QueryHandlerController)
		CasesByProcess = 35
	}

	public enum EChartReportSet
	{
		BAMProcess = 1,
		BAMTask = 2,
		AnalyticsProcess = 3,
		AnalyticsTask = 4,
		AnalyticsSensor = 5,
		ResourceBAM = 6,
		// The default report set of the web services' case analysis (072 QueryHandlerController)
		Apex4GeneralReports = 7
	}

	public enum EChartResultType
	{
		HTML = 0,
		FusionChart = 1,
		Plugin = 2
	}

	public enum EDAType
	{
		Text = 1,
		StoredProcedure = 2
	}

	/// <summary>
	/// Stored as a byte; keep values under 256.
	/// </summary>
	public enum EDisplayFormulaType : byte
	{
		Editable = 1,
		Visible = 2,
		Required = 3,
		Validation = 4
	}

	/// <summary>
	/// Stored as a byte; UseFormula means the state comes from a formula, not a fixed choice.
	/// </summary>
	public enum EDisplayTristate : byte
	{
		False = 0,
		True = 1,
		UseFormula = 2
	}

	/// <summary>
	/// Numbering differs from EExecMode; for example Production is 8 here and 6 there.
	/// </summary>
	public enum EEnvironment
	{
		Development = 1,
		DevelopmentOffline = 2,
		Test = 3,
		Synchronization = 4,
		Staging = 5,
		Mirror = 6,
		ProductionMetadata = 7,
		Production = 8
	}

	public enum EFormType
	{
		None = 0,
		SystemForm = 1,
		UserForm = 2
	}

	public enum EFormsRenderVersion
	{
		Relational = 1,
		Catalog = 2,
		// The render versions 017 names (full XHTML, dynamic).
		FullXHTML = 3,
		Dynamic = 4
	}

	public enum EFormulaReturnType
	{
		Void = 1,
		Object = 2,
		Integer = 3,
		String = 4,
		Boolean = 5,
		DateTime = 6,
		Double = 7
	}

	public enum EFormulaType
	{
		/// <summary>
		/// JScript is the only formula type.
		/// </summary>
		JScript = 1
	}

	public enum EGraphFormat
	{
		Decimal = 0,
		Quantity = 1,
		Percent = 2,
		Currency = 3
	}

	public enum EGraphType
	{
		Bars = 0,
		Lines = 1,
		Columns = 2,
		Pie = 3,
		ScrollColumns = 4,
		Area = 5
	}

	/// <summary>
	/// Byte-backed; Default is 1, so zero matches no member.
	/// </summary>
	public enum EGridColumnAlign : byte
	{
		Default = 1,
		Left = 2,
		Center = 3,
		Right = 4,
		Justify = 5
	}

	public enum EGridColumnType
	{
		DATA = 0,
		BARGRAPHICS = 1,
		HTMLLINKBUTTON = 2
	}

	/// <summary>
	/// Byte-backed; Default is 1, so zero matches no member.
	/// </summary>
	public enum EGridColumnVAlign : byte
	{
		Default = 1,
		Top = 2,
		Middle = 3,
		Bottom = 4,
		Baseline = 5
	}

	public enum EInstanceType
	{
		Case = 0,
		Workitem = 1,
		Stopwatch = 2,
		Counter = 3
	}

	/// <summary>
	/// Negative values keep these internal columns out of the range of real positive column ids.
	/// </summary>
	public enum EInternalColumns
	{
		TaskState = -1000,
		RadNumber = -1001,
		idCategory = -1002,
		idWFClass = -1003,
		idTask = -1004,
		CreationDate = -1005,
		ExpiryDate = -1006,
		SolutionDate = -1007,
		GraphicQuery = -1008,
		CurrentUserName = -1009,
		CurrentUserFullName = -1010,
		UserLocation = -1011,
		// The numbers below go on down from -1011.
		// Internal columns of the analysis reports' column factory (087 InternalColumns)
		CaseBAWorkflowClass = -1012,
		CaseCategory = -1013,
		CaseRadNumber = -1014,
		CaseCreationDate = -1015,
		CaseSolutionDate = -1016,
		WiEstimatedSolutionDate = -1017,
		CurrentTask = -1018,
		CaseIdStep = -1019,
		OrganizationId = -1020,
		// Internal columns 087's customized columns choose per report (CustomizedColumnService)
		WI_CURRENTASSIGNEE = -1021,
		WI_CURRENTASSIGNEEFULLNAME = -1022,
		WI_CURRENTASSIGNEANDASSIGNDDATEXTRAINFORMATION = -1023,
		CASE_CREATIONDATE = -1024,
		CASE_SOLUTIONDATE = -1025,
		WI_ELECTRONICFILEID = -1026,
		WI_ELECTRONICFILEFOLDERID = -1027,
		WI_ELECTRONICFILEREFID = -1028,
		WI_ENTRYDATE = -1029,
		WI_ESTIMATESOLUTIONDATE = -1030,
		WI_ROUTEDATE = -1031,
		// Internal columns the smart inbox (072 SmartInboxHandlerFacade) parses by name
		CASESLABEL = -1032,
		REQUESTEDCASSOLUTIONDATE = -1033
	}

	/// <summary>
	/// Boss levels run from 2 to 11 for levels 1 to 10; True is 1000 so later rules can be added
	/// below it.
	/// </summary>
	public enum EInternalRule
	{
		False = 0,
		CurrentAssignee = 1,
		CurrentAssigneeBoss = 2,
		CurrentAssigneeBoss_Level2 = 3,
		CurrentAssigneeBoss_Level3 = 4,
		CurrentAssigneeBoss_Level4 = 5,
		CurrentAssigneeBoss_Level5 = 6,
		CurrentAssigneeBoss_Level6 = 7,
		CurrentAssigneeBoss_Level7 = 8,
		CurrentAssigneeBoss_Level8 = 9,
		CurrentAssigneeBoss_Level9 = 10,
		CurrentAssigneeBoss_Level10 = 11,
		Radicator = 12,
		True = 1000
	}

	public enum EMappingDirection
	{
		Input = 1,
		Output = 2
	}

	public enum EMutiInstanceExitMode
	{
		AllTokens = 1,
		EachToken = 2,
		Variable = 3,
		One = 4,
		// Exit modes 017's CTerminateTask switches on
		Cardinality,
		Rule
	}

	public enum EOrderAttributeDirection
	{
		ASC = 0,
		DESC = 1
	}

	public enum EPredefinedDimension
	{
		Area = 1,
		Location = 2,
		Position = 3,
		Role = 4,
		Skill = 5,
		User = 6,
		MyTeam = 7,
		MySubordinates = 8
	}

	public enum EProcessAbortOptions
	{
		OnlyProcess = 1,
		ProcessAndParentProcess = 2,
		NotProcessAndParentProcess = 3,
		// The SOA abort by case number (034 CWorkflowXmlWrapper)
		kAbortAndRollbackProcess
	}

	public enum EProcessState
	{
		/// <summary>
		/// ALL is 0 and is used as a filter, not a real state of a process.
		/// </summary>
		ALL = 0,
		Initiated = 1,
		Running = 2,
		Suspended = 3,
		Aborted = 4,
		Completed = 5,
		NotInitiated = 6,
		CancelledByCompensation = 7,
		CancelledByException = 8,
		// States the jQuery renderer (031) checks beside Running/Suspended in one switch, where they do
		// nothing while Suspended throws.
		UNKNOWN = 9,
		SUSPENDING = 10,
		// A state the web services (072) name ("cancelled")
		Cancelled = 11,
		// States the work portal (042 CPrintMagicForm, QueryFormsUtil) names
		StateSimulating = 12, Lock = 13
	}

	public enum EProcessSuspendResumeOptions
	{
		OnlyProcess = 1,
		ProcessAndParentProcess = 2,
		NotProcessAndParentProcess = 3
	}

	public enum EProcessType
	{
		None = 0,
		Process = 1,
		Module = 2,
		OnlySubProcess = 3,
		ProcessesAndSubProcesses = 4,
		All = 5,
		// 017's default process type (WorkFlowManagerProxy).
		Parallel = 6,
		// The work portal's category lists (042 CMagicForm).
		UserPortalServices = 7, UserPortalAndAllForms = 8, UserAndAdminServices = 9
	}

	public enum ERadicationNumberConfiguration
	{
		DEFAULT = 0,
		SEQUENCE = 1,
		RULE = 2
	}

	public enum ERadicationNumberConfigurationLevel
	{
		PRIRENOR = 0,
		APPLICATION = 1
	}

	public enum ERadiciationNumberAssignAt
	{
		CASECREATION = 0,
		ENDOFRADICATIONPHASE = 1
	}

	public enum ERenderMode
	{
		Add = 1,
		Edit = 2,
		// The legacy forms renderer (049) names these
		Query = 3,
		Data = 4
	}

	public enum ERuleCategory
	{
		Scripting = 1,
		Boolean = 2,
		RadicationNumber = 3,
		UserSet = 4,
		Jobs = 5,
		/// <summary>
		/// All is 7, not 6; do not take it as a count of categories.
		/// </summary>
		All = 7
	}

	#endregion Enums

	/// <summary>
	/// Serializable struct of note permissions; every flag defaults to false, so a default value
	/// grants nothing.
	/// </summary>
	[Serializable]
	public struct CaseNotePermissions
	{
		public bool bCanViewData;
		public bool bCanCreateRecords;
		public bool bCanDeleteRecords;
		public bool bCanModifyRecords;
	}
}
