using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Prirenor.DA.Defs;
using Prirenor.DA;
using Prirenor.Injection;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.WFES.Query.Facade;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using PrireNor.WFES.Query.DA;
using PrireNor.EntityManager;
using PrireNor.WFES;
using PrireNor.Defs;
using PrireNor.Defs.SmartInbox;
using PrireNor.Web.Interfaces.QueryEngine;
using Prirenor.Interfaces.Cache;
using Prirenor.Settings;
using PrireNor.Cache;
using ServiceLocator = Prirenor.Injection.ServiceLocator;
using static PrireNor.WFES.Query.DA.CWorkItemQueryDA;

namespace PrireNor.WFES.Query
{

    /// <summary>
    /// Defines a filter on the work items, works like a data class methods go here, but the class is a no-data class.
    /// </summary>
    internal class CWorkItemQuery : CBaseQuery, IDisposable, IQueryOutputResults, IWorkItemQuery
	{

		// Internal members
		protected bool m_bOpenCases;
		protected bool m_bClosedCases;
		protected bool m_bAbortedCases;


		protected bool m_bAllAppsSearch;

		//Indicates if the query is for subprocess
		protected bool m_bSubProcess;

		protected bool m_bAllowAllResultsSearch = true;

		protected bool m_bGetEventsAsTasks;

		protected bool m_includeRecompileOption;

        protected bool m_bDelegatesAdded;
        
        /// <summary>
        /// Parameter conditions
        /// </summary>
        protected CQueryParam m_idCase;

		protected CQueryParam m_GUID;

		protected CQueryParam m_RadNumber;

		protected CQueryParam m_TaskState;

		protected CQueryParam m_CaseState;

		protected CQueryParam m_idWFClass;

		protected CQueryParam m_CreationDate;

		protected CQueryParam m_ExpiryDate;

		protected CQueryParam m_ExtendedExpiryDate;

		protected CQueryParam m_SolutionDate;

		protected CQueryParam m_idApp;

		protected CQueryParam m_idCategory;

		protected CQueryParam m_idTask;

		protected CQueryParam m_TaskCreationDate;

		protected CQueryParam m_idPrevTask;

		protected CQueryParam m_idUser;

		protected CQueryParam m_idUserDelegates;

		protected CQueryParam m_UserLoginName;

		protected CQueryParam m_UserFullName;

		protected CQueryParam m_UserLocation;

		protected CQueryParam m_UserPosition;

		protected CQueryParam m_UserRole;

		protected CQueryParam m_UserSkill;

		protected CQueryParam m_UserLocations;

		protected CQueryParam m_idCreator;

		protected CQueryParam m_CreatorLoginName;

		protected CQueryParam m_CreatorFullName;

		protected CQueryParam m_CreatorPosition;

		protected CQueryParam m_idPrevAssigned;

		protected CQueryParam m_PrevAssignedLoginName;

		protected CQueryParam m_PrevAssignedFullName;

		protected CQueryParam m_PrevAssignedPosition;

		protected CQueryParam m_wiSolutionDate;

		protected CQueryParam m_wiEstimatedSolutionDate;

		protected CQueryParam m_AncestorPath;

        protected CQueryParam m_Amount;

        protected CQueryParam m_CasePath;

        protected ArrayList m_idOrganizations;

		// added param to save the guid of the workflow class
		private CQueryParam m_guidWFclass;

		//param to save the name of the process
		protected CQueryParam m_wfClsName;

		protected CQueryParam m_wfClsDisplayName;

		protected CQueryParam m_appName;

		// added param to save the UUID of the task
		private CQueryParam m_guidTask;

		protected CQueryParam _guidApplication;

        private CQueryParam _idWorkflow = new CQueryParam
        {
            AttributePath = "idWorkflow",
            DisplayAttrib = "idWorkflow AS idWorkflow",
            DataType = EDataType.Int
        };

        protected CQueryParam _idWorkitem;

        protected CQueryParam _idTask_Display;

        protected CQueryParam _atRiskTimeMin;

        protected CQueryParam _liveProcessGuid;

        protected CQueryParam _liveTaskGuid;

        public bool AvoidPlans { get; set; }

        public bool AvoidLiveProcesses { get; set; }

        protected CQueryParam m_CaseAccessUserId;

        protected bool m_bAvoidCreateTemporalCaseTable;

        protected CQueryParam m_CaseClosed;

        protected CQueryParam[] m_arrQueryParam;

        protected CQueryParam[] m_arrQueryTaskParam;

        protected const string PVTableToken = "<TableName>";

        protected bool m_bOnlyUserInteractionTasks;

        protected bool m_bTooMuchResults;

        protected bool m_bAllowAllResults;

        protected bool m_IsCaseSearch = true;

        /// <summary>
        /// Contructor
        /// </summary>
        public CWorkItemQuery() : base()
		{
			m_bClosedCases = m_bOpenCases = m_bAllAppsSearch = false;
			m_bGetEventsAsTasks = CSettingsFactory.GetBoolean("ShowEventsAsTasks", false);
			// Only the exact value "0" turns off the all-results search; a missing key or any
			// other value leaves it on.
			m_bAllowAllResultsSearch = System.Configuration.ConfigurationManager.AppSettings["AllowAllResultsQuery"] == "0" ? false : true;

			m_idCase = new CQueryParam();
			m_GUID = new CQueryParam();
			m_RadNumber = new CQueryParam();
			m_idWFClass = new CQueryParam();
			m_TaskState = new CQueryParam();
			m_CreationDate = new CQueryParam();
			m_ExpiryDate = new CQueryParam();
			m_ExtendedExpiryDate = new CQueryParam();
			m_SolutionDate = new CQueryParam();
			m_idCategory = new CQueryParam();
			m_idApp = new CQueryParam();
			m_idTask = new CQueryParam();
			m_idPrevTask = new CQueryParam();
			m_TaskCreationDate = new CQueryParam();
			m_idUser = new CQueryParam();
			m_idUserDelegates = new CQueryParam();
			m_UserLoginName = new CQueryParam();
			m_UserFullName = new CQueryParam();
			m_UserPosition = new CQueryParam();
			m_idCreator = new CQueryParam();
			m_CreatorLoginName = new CQueryParam();
			m_CreatorFullName = new CQueryParam();
			m_CreatorPosition = new CQueryParam();
			m_idPrevAssigned = new CQueryParam();
			m_PrevAssignedLoginName = new CQueryParam();
			m_PrevAssignedFullName = new CQueryParam();
			m_PrevAssignedPosition = new CQueryParam();
			m_wiSolutionDate = new CQueryParam();
			m_wiEstimatedSolutionDate = new CQueryParam();
			m_CaseClosed = new CQueryParam();
			m_CaseState = new CQueryParam();
			m_AncestorPath = new CQueryParam();
			m_UserLocation = new CQueryParam();
			m_CaseAccessUserId = new CQueryParam();
			m_UserRole = new CQueryParam();
			m_UserSkill = new CQueryParam();
			m_UserLocations = new CQueryParam();
            m_Amount = new CQueryParam();
            m_CasePath = new CQueryParam();

            m_Page = 1;
			m_PageSize = 10;

			m_idOrganizations = new ArrayList();
			m_guidWFclass = new CQueryParam();
			m_guidTask = new CQueryParam();
			_guidApplication = new CQueryParam();

			_idWorkitem = new CQueryParam
			{
				AttributePath = "idWorkitem",
				DisplayAttrib = "idWorkitem AS idWorkitem",
				DataType = EDataType.BigInt
			};

			_idTask_Display = new CQueryParam
			{
				AttributePath = "idTask",
				DisplayAttrib = "idTask AS TaskId",
				DataType = EDataType.Int
            };

            _atRiskTimeMin = new CQueryParam
            {
                AttributePath = "atRiskTime",
                DisplayAttrib = "atRiskTime AS atRiskTime",
                DataType = EDataType.Int
            };

            _liveProcessGuid = new CQueryParam
			{
				AttributePath = "guidAdhocProcess",
				DisplayAttrib = "guidAdhocProcess AS guidAdhocProcess",
				DataType = EDataType.VarChar
			};

			_liveTaskGuid = new CQueryParam
			{
				AttributePath = "guidAdhocTask",
				DisplayAttrib = "guidAdhocTask AS guidAdhocTask",
				DataType = EDataType.Guid
			};
			m_wfClsName = new CQueryParam();
			m_wfClsDisplayName = new CQueryParam();
			m_appName = new CQueryParam();

			// This array decides which built-in parameters get output properties and in what order
			// the result tables are configured. A new parameter must be added here to appear in
			// the results.
			m_arrQueryParam = new CQueryParam[]
			{
				m_idCase,
				m_GUID,
				m_RadNumber,
				m_idWFClass,
				m_TaskState,
				m_CreationDate,
				m_ExpiryDate,
				m_ExtendedExpiryDate,
				m_SolutionDate,
				m_idCategory,
				m_idApp,
				m_idTask,
				m_idPrevTask,
				m_TaskCreationDate,
				m_idUser,
				m_UserLoginName,
				m_UserFullName,
				m_UserPosition,
				m_idCreator,
				m_CreatorLoginName,
				m_CreatorFullName,
				m_CreatorPosition,
				m_idPrevAssigned,
				m_PrevAssignedLoginName,
				m_PrevAssignedFullName,
				m_PrevAssignedPosition,
				m_CaseClosed,
				m_wiSolutionDate,
				m_wiEstimatedSolutionDate,
				m_CaseState,
				m_UserLocation,
				m_CaseAccessUserId,
				m_UserRole,
				m_UserSkill,
				m_UserLocations,
				m_Amount,
				m_CasePath,

				m_guidWFclass,
				_idWorkflow,
				_guidApplication,
				_idWorkitem,
				_idTask_Display,
				_atRiskTimeMin,
				_liveProcessGuid,
				_liveTaskGuid,
				m_wfClsName,
				m_wfClsDisplayName,
				m_appName
			};
			// Parameters listed here are read from the task table when a column exists in both
			// tables; see IsTaskParam.
			m_arrQueryTaskParam = new CQueryParam[]
			{
				m_idTask,
				m_TaskState,
				m_ExpiryDate,
				m_ExtendedExpiryDate,
				m_TaskCreationDate,
				m_idUser,
				m_UserLoginName,
				m_UserFullName,
				m_UserPosition,
				m_UserLocation,
				m_guidTask,
				// added guid task
				_idWorkitem,
				_idTask_Display,
				_atRiskTimeMin,
				_liveProcessGuid,
				_liveTaskGuid
			};

			m_idCase.AttributePath = "idCase";
			m_idCase.DisplayAttrib = "idCase AS idCase";
			m_idCase.DataType = EDataType.Int;

			m_GUID.AttributePath = "CaseGUID";
			m_GUID.DisplayAttrib = "CaseGUID AS CaseGUID";
			m_GUID.DataType = EDataType.Guid;

			m_RadNumber.AttributePath = "radNumber";
			m_RadNumber.DisplayAttrib = "radNumber AS radNumber";
			m_RadNumber.DataType = EDataType.VarChar;
			m_RadNumber.MaxLength = 20;

			m_CreationDate.AttributePath = "casCreationDate";
			m_CreationDate.DisplayAttrib = "casCreationDate AS casCreationDate";
			m_CreationDate.DataType = EDataType.DateTime;

			m_ExpiryDate.AttributePath = "wiEstimatedSolutionDate";
			m_ExpiryDate.DisplayAttrib = "wiEstimatedSolutionDate AS wiEstimatedSolutionDate";
			m_ExpiryDate.DataType = EDataType.DateTime;

			m_ExtendedExpiryDate.AttributePath = "wiExtEstimatedSolutionDate";
			m_ExtendedExpiryDate.DisplayAttrib = "wiExtEstimatedSolutionDate AS wiExtEstimatedSolutionDate";
			m_ExtendedExpiryDate.DataType = EDataType.DateTime;

			m_SolutionDate.AttributePath = "casSolutionDate";
			m_SolutionDate.DisplayAttrib = "casSolutionDate AS casSolutionDate";
			m_SolutionDate.DataType = EDataType.DateTime;

			m_TaskCreationDate.AttributePath = "wiEntryDate";
			m_TaskCreationDate.DisplayAttrib = "wiEntryDate AS wiEntryDate";
			m_TaskCreationDate.DataType = EDataType.DateTime;

			m_idApp.AttributePath = "idApplication";
			m_idApp.DisplayAttrib = "appDisplayName AS appDisplayName";
			m_idApp.DataType = EDataType.Int;

			m_idWFClass.AttributePath = "idWfClass";
			m_idWFClass.DisplayAttrib = "wfClsDisplayName AS wfClsDisplayName";
			m_idWFClass.DataType = EDataType.Int;

			m_idTask.AttributePath = "idTask";
			m_idTask.DisplayAttrib = "tskDisplayName AS CurrentTask";
			m_idTask.DataType = EDataType.Int;

			m_idUser.AttributePath = "idUser";
			m_idUser.DisplayAttrib = "fullName AS CurrentUser";
			m_idUser.DataType = EDataType.Int;

			m_UserFullName.AttributePath = "fullName";
			m_UserFullName.DisplayAttrib = "fullName AS CurrentFullName";
			m_UserFullName.DataType = EDataType.VarChar;
			m_UserFullName.MaxLength = 200;

			m_UserPosition.AttributePath = "idPosition";
			m_UserPosition.DisplayAttrib = "posDisplayName AS CurrentPosition";
			m_UserPosition.DataType = EDataType.Int;

			m_UserRole.AttributePath = "idRole";
			m_UserRole.DisplayAttrib = "roleName AS CurrentRole";
			m_UserRole.DataType = EDataType.Int;

			m_UserSkill.AttributePath = "idSkill";
			m_UserSkill.DisplayAttrib = "skillName AS CurrentSkill";
			m_UserSkill.DataType = EDataType.Int;

			m_UserLocations.AttributePath = "idLocation";
			m_UserLocations.DisplayAttrib = "locName AS CurrentLocation";
			m_UserLocations.DataType = EDataType.Int;

			m_UserLocation.AttributePath = "locName";
			m_UserLocation.DisplayAttrib = "locName AS CurrentLocation";
			m_UserLocation.DataType = EDataType.VarChar;
			m_UserLocation.MaxLength = 40;

			m_idCreator.AttributePath = "idUser";
			m_idCreator.DisplayAttrib = "fullName AS Creator";
			m_idCreator.DataType = EDataType.Int;

			m_CreatorFullName.AttributePath = "fullName";
			m_CreatorFullName.DisplayAttrib = "fullName AS CreatorFullName";
			m_CreatorFullName.DataType = EDataType.VarChar;
			m_CreatorFullName.MaxLength = 200;

			m_CreatorPosition.AttributePath = "idPosition";
			m_CreatorPosition.DisplayAttrib = "posDisplayName AS CreatorPosition";
			m_CreatorPosition.DataType = EDataType.Int;

			// CaseClosed gets no data type, so it keeps the default type of CQueryParam.
			m_CaseClosed.AttributePath = m_CaseClosed.DisplayAttrib = "CaseClosed";
			m_CaseClosed.DisplayAttrib = "CaseClosed";

			// The task state filter works on the estimated solution date column; only the alias
			// TaskState tells it apart in the output.
			m_TaskState.AttributePath = "wiEstimatedSolutionDate";
			m_TaskState.DisplayAttrib = "wiEstimatedSolutionDate AS TaskState";
			m_TaskState.DataType = EDataType.DateTime;

			m_idCategory.AttributePath = "idCategory";
			m_idCategory.DisplayAttrib = "catDisplayName AS " + QueryConsts.WorkflowPathColumn;
			m_idCategory.DataType = EDataType.Int;

			m_UserLoginName.AttributePath = "userName";
			m_UserLoginName.DisplayAttrib = "userName AS CurrentUserName";
			m_UserLoginName.DataType = EDataType.VarChar;
			m_UserLoginName.MaxLength = 100;

			m_CreatorLoginName.AttributePath = "userName";
			m_CreatorLoginName.DisplayAttrib = "userName AS CreatorUserName";
			m_CreatorLoginName.DataType = EDataType.VarChar;
			m_CreatorLoginName.MaxLength = 100;

			m_idPrevTask.AttributePath = "idTask";
			m_idPrevTask.DataType = EDataType.Int;

			m_idPrevAssigned.AttributePath = "idUser";
			m_idPrevAssigned.DataType = EDataType.Int;

			m_PrevAssignedLoginName.AttributePath = "userName";
			m_PrevAssignedLoginName.DataType = EDataType.VarChar;
			m_PrevAssignedLoginName.MaxLength = 100;

			m_PrevAssignedFullName.AttributePath = "fullName";
			m_PrevAssignedFullName.DataType = EDataType.VarChar;
			m_PrevAssignedFullName.MaxLength = 200;

			m_PrevAssignedPosition.AttributePath = "posName";
			m_PrevAssignedPosition.DataType = EDataType.VarChar;
			m_PrevAssignedPosition.MaxLength = 26;

			m_wiSolutionDate.AttributePath = "wiSolutionDate";
			m_wiSolutionDate.DataType = EDataType.DateTime;

			m_wiEstimatedSolutionDate.AttributePath = "wiEstimatedSolutionDate";
			m_wiEstimatedSolutionDate.DataType = EDataType.DateTime;

			m_CaseAccessUserId.AttributePath = "CaseAccessUserId";
			m_CaseAccessUserId.DataType = EDataType.Int;

			m_CaseState.AttributePath = "idCaseState";
			m_CaseState.DisplayAttrib = "idCaseState AS idCaseState";
			m_CaseState.DataType = EDataType.Int;

			m_AncestorPath.AttributePath = "ancestorPath";
			m_AncestorPath.DisplayAttrib = "ancestorPath AS ancestorPath";
			m_AncestorPath.DataType = EDataType.VarChar;
			m_AncestorPath.MaxLength = 50;

			m_Amount.AttributePath = "Amount";
			m_Amount.DisplayAttrib = "Amount AS Amount";
			m_Amount.DataType = EDataType.Currency;

			m_CasePath.AttributePath = "idCasePath";
			m_CasePath.DisplayAttrib = "idCasepath AS CasePath";
			m_CasePath.DataType = EDataType.Int;

			m_guidWFclass.AttributePath = "guidWFClass";
			m_guidWFclass.DisplayAttrib = "guidWFClass AS guidWFClass";
			m_guidWFclass.DataType = EDataType.Guid;

			m_guidTask.AttributePath = "guidTask";
			m_guidTask.DisplayAttrib = "guidTask AS guidTask";
			m_guidTask.DataType = EDataType.Guid;

			_guidApplication.AttributePath = "guidApplication";
			_guidApplication.DisplayAttrib = "guidApplication AS guidApplication";
			_guidApplication.DataType = EDataType.Guid;

			m_wfClsName.AttributePath = "wfClsName";
			m_wfClsName.DisplayAttrib = "wfClsName AS wfClsName";
			m_wfClsName.DataType = EDataType.VarChar;

			m_wfClsDisplayName.AttributePath = "wfClsDisplayName";
			m_wfClsDisplayName.DisplayAttrib = "wfClsDisplayName AS wfClsRealDisplayName";
			m_wfClsDisplayName.DataType = EDataType.VarChar;

			m_appName.AttributePath = "appName";
			m_appName.DisplayAttrib = "appName AS appName";
			m_appName.DataType = EDataType.VarChar;

			// Parameters setup
			m_htEntityParam = new CEntityQueryParamHashTable();

			// rootEntity
			m_idRootEntity = -1;

			m_bSubProcess = false;
		}

		/// <summary>
		/// Releases the data access object and the entity parameters
		/// </summary>
		public override void Dispose()
		{
			// Runs only once. The finalizer also calls this method, so on that path it touches the
			// data access object and the parameter table from the finalizer thread.
			if (!m_bDisposed)
			{
				QueryDA.Dispose();

				if (m_htEntityParam != null)
				{
					m_htEntityParam.Clear();
				}

				m_bDisposed = true;
				GC.SuppressFinalize(this);
			}
		}

		/// <summary>
		/// Destructor
		/// </summary>
		~CWorkItemQuery()
		{
			Dispose();
		}

		/// <summary>
		/// Gets a value that indicates if it is a query for cases only required by OData service
		/// </summary>
		public bool CasesOnlyForOData { get; set; }

		/// <summary>
		/// Gets a value that indicates if only instances found in external sources should be taken into account
		/// </summary>
		public bool OnlyInstancesFoundInExtSource { get; set; }

		/// <summary>
		/// Gets a value that indicates if it is a ODATA Query Search, that has a special search for ODATA.
		/// </summary>
		public bool OnlyForOData { get; set; }

		/// <summary>
		/// Gets a value that indicates if it is a Query Form search- Avoid next query
		/// </summary>
		public bool IsQueryForm { get; set; }

		/// <summary>
		/// Gets or sets a value that indicates if disabled instances are included in the search
		/// </summary>
		public bool ShowDisabledInstances { get; set; }
		#region Getters and Setters

		/// <summary>
		/// Gets or sets a value that indicates if we want to include open cases
		/// </summary>
		/// <value>True if we want to include open cases False, otherwise.</value>
		public virtual bool OpenCases
		{
			get { return m_bOpenCases; }
			set { m_bOpenCases = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates if we want to include closed cases
		/// </summary>
		/// <value>True if we want to include closed cases False, otherwise.</value>
		public virtual bool ClosedCases
		{
			get { return m_bClosedCases; }
			set { m_bClosedCases = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates if we want to include aborted cases
		/// </summary>
		/// <value>True if we want to include aborted cases False, otherwise.</value>
		public virtual bool AbortedCases
		{
			get { return m_bAbortedCases; }
			set { m_bAbortedCases = value; }
		}

		/// <summary>
		/// AllApps search property
		/// </summary>
		public virtual bool AllAppsSearch
		{
			get { return m_bAllAppsSearch; }
			set { m_bAllAppsSearch = value; }
		}

		/// <summary>
		/// Gets a value that indicates if the query will obtain the events as tasks
		/// </summary>
		public virtual bool GetEventsAsTasks
		{
			get { return m_bGetEventsAsTasks; }
			set { m_bGetEventsAsTasks = value; }
		}

		/// <summary>
		/// Gets or sets a value that indicates if the WITH (RECOMPILE) option should be added to the queries
		/// </summary>
		public virtual bool IncludeRecompileOption
		{
			get { return m_includeRecompileOption; }
			set { m_includeRecompileOption = value; }
		}

        /// <summary>
        /// Gets or sets a value that indicates if the query with addition(isWorkFlow) is including delegates in query and relations between them
        /// </summary>
        public virtual bool DelegatesAdded
        {
            get { return m_bDelegatesAdded; }
            set { m_bDelegatesAdded = value; }
        }

        public virtual bool ShowGraphicQueryColumn { get; set; }

		/// <summary>
		/// Reference to idCase
		/// </summary>
		/// <value>idCase</value>
		public virtual CQueryParam idCase
		{
			get { return m_idCase; }
		}

		/// <summary>
		/// Radnumber property
		/// </summary>
		public virtual CQueryParam RadNumber
		{
			get { return m_RadNumber; }
		}

        string IQueryOutputResults.TaskColumnName => idTask.DisplayAttribAlias;

        CustomizedDataResults IQueryOutputResults.CustomizedDataResults
        {
            get => new CustomizedDataResults
            {
                GuidApplication = GuidApplication.Count == 1 ? (Guid?)new Guid(GuidApplication.Values[0].ToString()) : null,
                GuidWfClass = GuidWFclass.Count == 1 ? (Guid?)GuidWFclass.Values[0] : null,
                AncestorPath = AncestorPath.Count == 1 ? (string)AncestorPath.Values[0] : null,
                IsSubProcess = IsSubProcess,
                HasMultipleApp = HasMultipleApp
            };
        }

        List<string> IQueryOutputResults.EntityParamColumns => EntityParams.Values.OfType<CQueryParam>().Select(param => param.DisplayAttribAlias).ToList();

        bool IQueryOutputResults.OnlyClosedOrAbortedCases => (ClosedCases || AbortedCases) && OpenCases == false;

        bool IQueryOutputResults.ShowGraphicQueryColumn => ShowGraphicQueryColumn;

        public override IQueryOutputResults ResolveResults()
        {
            return this;
        }

        /// <summary>
        /// Reference to idWFClass
        /// </summary>
        /// <value>idWFClass</value>
        public virtual CQueryParam idWFClass
		{
			get { return m_idWFClass; }
		}

		/// <summary>
		/// Reference to TaskState
		/// </summary>
		/// <value>TaskState</value>
		public virtual CQueryParam TaskState
		{
			get { return m_TaskState; }
		}

		/// <summary>
		/// Reference to CreationDate
		/// </summary>
		/// <value>CreationDate</value>
		public virtual CQueryParam CreationDate
		{
			get { return m_CreationDate; }
		}

		/// <summary>
		/// Reference to ExpiryDate
		/// </summary>
		/// <value>ExpiryDate</value>
		public virtual CQueryParam ExpiryDate
		{
			get { return m_ExpiryDate; }
		}

		/// <summary>
		/// Reference to ExtendedExpiryDate
		/// </summary>
		/// <value>ExtendedExpiryDate</value>
		public virtual CQueryParam ExtendedExpiryDate
		{
			get { return m_ExtendedExpiryDate; }
		}

		/// <summary>
		/// Reference to SolutionDate
		/// </summary>
		/// <value>SolutionDate</value>
		public virtual CQueryParam SolutionDate
		{
			get { return m_SolutionDate; }
		}

		/// <summary>
		/// Reference to idApplication
		/// </summary>
		/// <value>idApplication</value>
		public virtual CQueryParam idApplication
		{
			get { return m_idApp; }
		}

		/// <summary>
		/// Reference to idCategory
		/// </summary>
		/// <value>idCategory</value>
		public virtual CQueryParam idCategory
		{
			get { return m_idCategory; }
		}

		/// <summary>
		/// Reference to idTask
		/// </summary>
		/// <value>idTask</value>
		public virtual CQueryParam idTask
		{
			get { return m_idTask; }
		}

		/// <summary>
		/// Reference to TaskCreationDate
		/// </summary>
		/// <value>TaskCreationDate</value>
		public virtual CQueryParam TaskCreationDate
		{
			get { return m_TaskCreationDate; }
		}

		/// <summary>
		/// Reference to idPrevTask
		/// </summary>
		/// <value>idPrevTask</value>
		public virtual CQueryParam idPrevTask
		{
			get { return m_idPrevTask; }
		}

		/// <summary>
		/// Reference to idUser
		/// </summary>
		/// <value>idUser</value>
		public virtual CQueryParam idUser
		{
			get { return m_idUser; }
		}

		/// <summary>
		/// Reference to idUserDelegates
		/// </summary>
		/// <value>idUserDelegates</value>
		public virtual CQueryParam idUserDelegates
		{
			get { return m_idUserDelegates; }
		}
		/// <summary>
		/// Reference to UserLoginName
		/// </summary>
		/// <value>UserLoginName</value>
		public virtual CQueryParam UserLoginName
		{
			get { return m_UserLoginName; }
		}

		/// <summary>
		/// Reference to UserFullName
		/// </summary>
		/// <value>UserFullName</value>
		public virtual CQueryParam UserFullName
		{
			get { return m_UserFullName; }
		}

		/// <summary>
		/// Reference to UserPosition
		/// </summary>
		/// <value>UserPosition</value>
		public virtual CQueryParam UserPosition
		{
			get { return m_UserPosition; }
		}

		/// <summary>
		/// Filter by user role information
		/// </summary>
		public virtual CQueryParam UserRole
		{
			get { return m_UserRole; }
		}

		/// <summary>
		/// Filter by user skill information
		/// </summary>
		public virtual CQueryParam UserSkill
		{
			get { return m_UserSkill; }
		}

		/// <summary>
		/// Filter by user locations information
		/// </summary>
		public virtual CQueryParam UserLocations
		{
			get { return m_UserLocations; }
		}

		/// <summary>
		/// Reference to UserLocation
		/// </summary>
		/// <value>UserLocation</value>
		public virtual CQueryParam UserLocation
		{
			get	{ return m_UserLocation; }
		}

		/// <summary>
		/// Reference to idCreator
		/// </summary>
		/// <value>idCreator</value>
		public virtual CQueryParam idCreator
		{
			get { return m_idCreator; }
		}

		/// <summary>
		/// Reference to CreatorLoginName
		/// </summary>
		/// <value>CreatorUserName</value>
		public virtual CQueryParam CreatorLoginName
		{
			get { return m_CreatorLoginName; }
		}

		/// <summary>
		/// Reference to CreatorFullName
		/// </summary>
		/// <value>CreatorFullName</value>
		public virtual CQueryParam CreatorFullName
		{
			get { return m_CreatorFullName; }
		}

		/// <summary>
		/// Reference to CreatorPosition
		/// </summary>
		/// <value>CreatorPosition</value>
		public virtual CQueryParam CreatorPosition
		{
			get { return m_CreatorPosition; }
		}

		/// <summary>
		/// Reference to idPrevAssigned
		/// </summary>
		/// <value>idPrevAssigned</value>
		public virtual CQueryParam idPrevAssigned
		{
			get { return m_idPrevAssigned; }
		}

		/// <summary>
		/// Reference to PrevAssignedLoginName
		/// </summary>
		/// <value>PrevAssignedLoginName</value>
		public virtual CQueryParam PrevAssignedLoginName
		{
			get { return m_PrevAssignedLoginName; }
		}

		/// <summary>
		/// Reference to PrevAssignedFullName
		/// </summary>
		/// <value>PrevAssignedFullName</value>
		public virtual CQueryParam PrevAssignedFullName
		{
			get { return m_PrevAssignedFullName; }
		}

		/// <summary>
		/// Reference to PrevAssignedPosition
		/// </summary>
		/// <value>PrevAssignedPosition</value>
		public virtual CQueryParam PrevAssignedPosition
		{
			get { return m_PrevAssignedPosition; }
		}

		/// <summary>
		/// Reference to wiSolutionDate
		/// </summary>
		/// <value>wiSolutionDate</value>
		public virtual CQueryParam wiSolutionDate
		{
			get { return m_wiSolutionDate; }
		}

		/// <summary>
		/// Reference to wiEstimatedSolutionDate
		/// </summary>
		/// <value>wiEstimatedSolutionDate</value>
		public virtual CQueryParam wiEstimatedSolutionDate
		{
			get { return m_wiEstimatedSolutionDate; }
		}

		/// <summary>
		/// Reference to AncestorPath
		/// </summary>
		/// <value>AncestorPath</value>
		public virtual CQueryParam AncestorPath
		{
			get { return m_AncestorPath; }
		}

        /// <summary>
        /// Reference to Amount
        /// </summary>
        /// <value>Amount</value>
        public virtual CQueryParam Amount
        {
            get { return m_Amount; }
        }

        /// <summary>
        /// Reference to Cases paths
        /// </summary>
        /// <value>Cases paths</value>
        public virtual CQueryParam CasePath
        {
            get { return m_CasePath; }
        }

        /// <summary>
        /// Filter to search only on a specific set of organizations
        /// </summary>
        public virtual ArrayList idOrganizations
        {
            get { return m_idOrganizations; }
            set { m_idOrganizations = value; }
        }

        /// <summary>
        /// Filter to search tasks where there is user(manual tasks)
        /// </summary>
        public virtual bool bOnlyUserInteractionTasks
        {
            get { return m_bOnlyUserInteractionTasks; }
            set { m_bOnlyUserInteractionTasks = value; }
        }

        /// <summary>
        /// Filter to search subprocess
        /// </summary>
        public virtual bool IsSubProcess
		{
			get { return m_bSubProcess; }
			set { m_bSubProcess = value; }
		}

		/// <summary>
		/// Filter to indicates if the query is too long
		/// </summary>
		public override bool TooMuchResults
		{
			get { return m_bTooMuchResults;	}
		}

		/// <summary>
		/// Property to run a query to search all results (not only one page)
		/// </summary>
		public override bool AllowAllResults
		{
			get { return m_bAllowAllResults; }
			set { m_bAllowAllResults = value; }
		}

		/// <summary>
		/// Property to enable search all result option, only if it was enabled by administrator
		/// </summary>
		public override bool AllowAllResultsSearch
		{
			get { return m_bAllowAllResultsSearch; }
		}

		/// <summary>
		/// Indicate for case security, the user id that want to do the query
		/// </summary>
		public CQueryParam CaseAccessUserId
		{
			get { return m_CaseAccessUserId; }
			set { m_CaseAccessUserId = value; }
		}

		/// <summary>
		/// Indicated the query search type (cases or workitems)
		/// </summary>
		internal EQuerySearchType QuerySearchType { get; set; }

		/// <summary>
		/// Gets the guid of the application
		/// </summary>
		public CQueryParam GuidApplication
		{
			get { return _guidApplication; }
		}

		/// <summary>
		/// Gets the guid of the workflow class
		/// </summary>
		public CQueryParam GuidWFclass
		{
			get { return m_guidWFclass; }
		}

		/// <summary>
		/// Gets the guid of the task
		/// </summary>
		public CQueryParam GuidTask
		{
			get { return m_guidTask; }
		}

        /// <summary>
        /// Data access.
        /// </summary>
        private CWorkItemQueryDA _oQueryDA;

        /// <summary>
        /// Query data access.
        /// </summary>
        private CWorkItemQueryDA QueryDA
        {
            get
            {
                // Created lazily on first use, so Dispose creates an instance even when no query
                // was ever run.
                if (_oQueryDA == null)
                {
                    _oQueryDA = GetQueryDAInstance();
                }

                return _oQueryDA;
            }
            set
            {
                _oQueryDA = value;
            }
        }

        protected byte _iMaxAppLevel;

		/// <summary>
		/// Max application level's value
		/// </summary>
		protected byte MaxAppLevel
		{
			get
			{
				// A cached level below 1 is treated as not yet loaded, so a stored level of 0 is
				// looked up again on every read.
				if (_iMaxAppLevel < 1)
				{
					_iMaxAppLevel = GetMaxAppLevel();
				}

				return _iMaxAppLevel;
			}
		}

		internal CQueryParam IdWorkitem
		{
			get { return _idWorkitem; }
		}

		internal CQueryParam IdTask_Display
		{
			get { return _idTask_Display; }
		}

		internal CQueryParam AtRiskTime
		{
			get { return _atRiskTimeMin; }
		}

		internal CQueryParam LiveProcessGuid
		{
			get { return _liveProcessGuid; }
		}

		internal CQueryParam LiveTaskGuid
		{
			get { return _liveTaskGuid; }
		}

		/// <summary>
		/// Gets the name of the process (not unique), -- Used in first step of Smart Inbox Filter
		/// </summary>
		public virtual CQueryParam wfClsName
		{
			get { return m_wfClsName; }
		}

		/// <summary>
		/// Gets the display name of the process, -- Used in first step of Smart Inbox Filter
		/// </summary>
		public virtual CQueryParam wfClsDisplayName
		{
			get { return m_wfClsDisplayName; }
		}

		/// <summary>
		/// Gets the name of the application, -- Used in first step of Smart Inbox Filter
		/// </summary>
		public virtual CQueryParam appName
		{
			get { return m_appName; }
		}

		public bool HasMultipleApp { get; internal set; }

        /// <summary>
        /// Indicates if avoid to create temporal tableName (for queries < 25 and for paginated queries)
        /// </summary>
        public virtual bool AvoidCreateTemporalCaseTable
        {
            get { return m_bAvoidCreateTemporalCaseTable; }
            set { m_bAvoidCreateTemporalCaseTable = value; }
        }

        #endregion

        #region Set query results as a paginated resultSet
        /// <summary>
        /// Takes the top n results given a page number
        /// </summary>
        /// <param name="dtCases">Cases set</param>
        protected void SetPageCases(DataTable dtCases, string tmpTableName, bool useTemporalTable)
		{
			// Nothing happens for page 0 or fewer, or for an empty case table; the existing idCase
			// filter then stays as it was.
			if ((m_Page > 0) && (dtCases.Rows.Count > 0))
			{
				// The idCase filter is cleared first, so ids the caller set are replaced by the
				// ids from this page.
				m_idCase.Clear();

				if (useTemporalTable && !AvoidCreateTemporalCaseTable)
				{
					// With a temporary table, every case id is passed as one table-valued integer
					// list parameter rather than as separate values.
					var idCasesTable = GetCasesIdList(dtCases);
                    // using TableParameter due to access methods
                    CFilterReport op = new CFilterReport("{0}", idCasesTable, EDataType.Table, TableParameter.GetTableValuedIntegerListTypeName());
                    m_idCase.Add(op);
				}
				else
				{
					// Page window, 1-based: page 3 with size 10 gives quantity 30 and init 20, so
					// rows 20 to 29 are the ones in view.
					int quantity = ((int)m_Page * m_PageSize);
					int init = quantity - m_PageSize;
                    FillIdCases(dtCases, quantity, init);
				}
			}
		}

		private DataTable GetCasesIdList(DataTable dtCases)
		{
			var idCaseColumn = dtCases.Columns["idCase"];
			var result = new DataTable();
			var valueColumnName = TableParameter.GetTableValuedIntegerIDColumn();
			result.Columns.Add(valueColumnName);

			result.BeginLoadData();
			foreach(DataRow row in dtCases.Rows)
			{
				var newRow = result.NewRow();
				// OLEDB change implement new type (now type string)
				newRow[valueColumnName] = row[idCaseColumn];
				result.Rows.Add(newRow);
			}

			result.EndLoadData();

			return result;
		}

		private void FillIdCases(DataTable dtCases, int quantity, int init)
		{
			var bPageGreaterThanRows = false;
			// The PRF_DisableQECasesPagination setting picks the older path, which slices rows
			// init..quantity-1; the default path takes every row that is not deleted, on the view
			// that the table already holds just one page.
			bPageGreaterThanRows = CSettingsFactory.GetBoolean("PRF_DisableQECasesPagination", false) ? FillIdCasesOld(dtCases, quantity, init, bPageGreaterThanRows) : FillCasesNew(dtCases, bPageGreaterThanRows);
            
			if (bPageGreaterThanRows)
			{
				// Takes at most the first page-size rows, skipping deleted ones, so a 7-row table
				// with size 10 yields 7 ids.
				int count = dtCases.Rows.Count < m_PageSize
                            ? dtCases.Rows.Count
                            : m_PageSize;

				for (int i = 0; i < count; i++)
				{
					if (dtCases.Rows[i].RowState != DataRowState.Deleted)
					{
						m_idCase.Add(Convert.ToInt32(dtCases.Rows[i]["idCase"]));
					}
				}
			}
		}

		/// <summary>
		/// In <see cref="FillIdCases"/>, with <paramref name="dtCases"/> rows corrected to take correct cases
		/// </summary>
		/// <param name="dtCases">Data table with delete cases information</param>
		/// <param name="bPageGreaterThanRows">Indicates if the page is greater than the rows</param>
		/// <returns></returns>
		private bool FillCasesNew(DataTable dtCases, bool bPageGreaterThanRows)
		{
			for (int i = 0; i < dtCases.Rows.Count; i++)
			{
				if (dtCases.Rows[i].RowState != DataRowState.Deleted)
				{
					if (dtCases.Rows.Count <= i)
					{
						bPageGreaterThanRows = true;
						break;
					}

					m_idCase.Add(Convert.ToInt32(dtCases.Rows[i]["idCase"]));
				}
			}

			return bPageGreaterThanRows;
		}

		/// <summary>
		/// In <see cref="FillIdCases"/>, with <paramref name="dtCases"/> rows without correction for deleted
		/// </summary>
		/// <param name="dtCases">Data table with delete cases information</param>
		/// <param name="quantity">Current Page * Total Count</param>
		/// <param name="init">Page the cases of cases to show to the user (takes case ids to show in Query REsults)</param>
		/// <param name="bPageGreaterThanRows">Indicates if the page is greater than the rows</param>
		/// <returns></returns>
		private bool FillIdCasesOld(DataTable dtCases, int quantity, int init, bool bPageGreaterThanRows)
		{
			for (int i = init; i < quantity && i < dtCases.Rows.Count; i++)
			{
				if (dtCases.Rows[i].RowState != DataRowState.Deleted)
				{
					if (dtCases.Rows.Count <= i)
					{
						bPageGreaterThanRows = true;
						break;
					}

					m_idCase.Add(Convert.ToInt32(dtCases.Rows[i]["idCase"]));
				}
			}

			return bPageGreaterThanRows;
		}
        #endregion
        #region DA methods

		/// <summary>
		/// Executes a SELECT query using the internal parameters to filter
		/// </summary>
		/// <param name="bCasesQuery">True if this is a Cases query, False otherwise</param>
		/// <returns>Filtered table of cases or tasks</returns>
		internal DataTable GetQueryInfo(bool bCasesQuery, QueryOptimizationParams queryParams, EQuerySearchType queryType = EQuerySearchType.Cases, bool useODS = false)
		{
			queryParams.IsQueryForm = IsQueryForm;

			var dt = QueryDA.Query(Page, PageSize, m_bOpenCases, m_bClosedCases, m_bAbortedCases, m_bAllAppsSearch,
				m_bGetEventsAsTasks, m_bOnlyUserInteractionTasks, queryType, m_idRootEntity, MaxAppLevel,
				m_idCase, m_GUID, m_RadNumber, m_idApp, m_idWFClass, _liveProcessGuid, m_TaskState, m_CreationDate,
				m_ExpiryDate, m_ExtendedExpiryDate, m_SolutionDate, m_idTask, m_TaskCreationDate,
				m_idPrevTask, m_idUser, m_idUserDelegates, m_UserLoginName, m_UserFullName, m_UserPosition,
				m_idCreator, m_CreatorLoginName, m_CreatorFullName, m_CreatorPosition, m_idPrevAssigned,
				m_PrevAssignedLoginName, m_PrevAssignedFullName, m_PrevAssignedPosition, m_idCategory, m_htEntityParam,
				m_CaseClosed, m_wiSolutionDate, m_wiEstimatedSolutionDate, m_CaseState, m_bDelegatesAdded,
				m_AncestorPath, m_UserLocation, m_Amount, m_CasePath, bCasesQuery, idOrganizations, m_CaseAccessUserId, m_UserRole, m_UserSkill, 
				m_UserLocations, m_guidWFclass, m_guidTask, _idWorkflow, queryParams,
                AvoidPlans, AvoidLiveProcesses, m_wfClsName, m_wfClsDisplayName, m_appName, ShowDisabledInstances, IsQueryForm,
				queryType == EQuerySearchType.Workitems ? _idWorkitem : null,
				queryType == EQuerySearchType.Workitems ? _idTask_Display : null,
				queryType == EQuerySearchType.Workitems ? _atRiskTimeMin : null,
				OnlyInstancesFoundInExtSource, IsSmartFolder());

			// Only the task table records which pages it holds; GetPagedQuery relies on this list
			// to skip pages already loaded.
			if (!bCasesQuery)
			{
				var pages = new ArrayList();
				pages.Add(m_Page);
				dt.ExtendedProperties.Add("Pages", pages);
			}

			// The flag is written both on the table, so it survives in a saved data set, and on
			// this object for the TooMuchResults property.
			if (QueryDA.TooMuchResults)
			{
				dt.ExtendedProperties.Add("TooMuchResults", true);
				m_bTooMuchResults = true;
			}

			return dt;
		}
		#endregion

		#region Methods
		/// <summary>
		/// Gets the previous query results
		/// </summary>
		/// <param name="dsPrevious">Previous query</param>
		/// <returns>Results query</returns>
		public DataSet GetPagedQuery(DataSet dsPrevious)
		{
			DataSet dsResults = null;
			if (dsPrevious == null)
			{
				dsResults = Query();
			}
			else
			{
				dsResults = dsPrevious;
				var dtCases = dsPrevious.Tables[QueryConsts.CaseTable];
				var dtTasks = dsPrevious.Tables[QueryConsts.TaskTable];
				// The over-limit flag from an earlier run is carried over from the table's
				// extended properties, so TooMuchResults stays true across paging calls.
				if (dtCases.ExtendedProperties.Contains("TooMuchResults") ||
					(dtTasks != null && dtTasks.ExtendedProperties.Contains("TooMuchResults")))
				{
					m_bTooMuchResults = true;
				}

				//Calculate next page of results
				if ((dtTasks != null) && (dtTasks.ExtendedProperties.ContainsKey("Pages"))
				    && (!((ArrayList)dtTasks.ExtendedProperties["Pages"]).Contains(m_Page)))
				{
					//Set idCase filter parameter
					SetPageCases(dtCases, string.Empty, false);

					//Configura las columnas personalizadas para organizar la presentación
					BuildCustomizedColumns();

					//Asigna la entidad raíz de la query
					SetRootEntity();
					//Execute the query
					var dtCurrent = GetQueryInfo(false, new QueryOptimizationParams());

					//Insert the current page results
					for (int i = 0; i < dtCurrent.Rows.Count; i++)
					{
						// Only tasks whose case is in the case table are appended. Rows.Find needs
						// a primary key on the case table, which is assumed to be set when the
						// first query ran.
						if (dtCases.Rows.Find(dtCurrent.Rows[i]["idCase"]) != null)
							dtTasks.Rows.Add(dtCurrent.Rows[i].ItemArray);
					}

					((ArrayList)dtTasks.ExtendedProperties["Pages"]).Add(m_Page);
				}
			}

			return dsResults;
		}

		/// <summary>
		/// Executes the query and returns a dataset with Cases-Tasks info
		/// </summary>
		/// <returns>Query Results</returns>

		public override DataSet Query()
		{
			//Asigna la entidad raíz de la query
			SetRootEntity();

			//Configura las columnas personalizadas para organizar la presentación
			BuildCustomizedColumns();

			DataSet dsResults = null;
			// A page of 1 with a page size of zero or less means "all values": the whole result is
			// fetched and a temporary case table may be named for it. Any other combination is a
			// normal paged query.
			bool bAllValues = m_Page == 1 && m_PageSize <= 0;
			bool bWorkItemsSearch = QuerySearchType == EQuerySearchType.Workitems;

			bool bGetAllCases = false;


			// Temporal Case Table is not show when an Adhoc process or a Radnumber for a closed or aborded case is present in the query parameter
			if (!m_bGetEventsAsTasks)
			{
				if (RadNumber.Count == 1 || ClosedCases || AbortedCases)
				{
					bGetAllCases = true;
				}
			}

			// Creo el objeto con el resultado
			dsResults = new DataSet(QueryConsts.QueryDataSet);

            //Se determina la tabla temporal que será utilizada.
            var strTemporalTableName = string.Empty;
            if (bAllValues)
            {
                strTemporalTableName = AvoidCreateTemporalCaseTable ? "" : ("tmpCase" + TableNameGenerator.GetUniqueKey(19));
            }
			try
			{
				if (bWorkItemsSearch)
				{
					var dt = GetQueryInfo(true, new QueryOptimizationParams()
					{
						TemporalTableName = strTemporalTableName,											
						IsAllValues = bAllValues,
						IncludeRecompileOption = IncludeRecompileOption
					}, QuerySearchType);

					dsResults.Tables.Add(dt);
				}
				else if (CasesOnlyForOData)
				{
					var dt = GetQueryInfo(true, new QueryOptimizationParams()
					{
						TemporalTableName = strTemporalTableName,											
						IsAllValues = bAllValues,
						IncludeRecompileOption = IncludeRecompileOption
					});

					dsResults.Tables.Add(dt);
				}
				else
				{
					// Two passes: pass 0 runs the cases query and pass 1 the tasks query. The task
					// pass runs only when open cases are requested and closed or aborted cases are
					// not both requested too; otherwise only the case table is added.
					for (int i = 0; i < 2; i++)
					{
						if (i == 1)
						{
                            // Se reinician las imformaciones de la transacción de causa del error de conexión.
                            this.QueryDA = this.GetQueryDAInstance(this.QueryDA);
                        }

                        DataTable dt = null;
						if (i == 0 || (m_bOpenCases && (m_bClosedCases == false || m_bAbortedCases == false)))
						{
							// the include of events as tasks in the query is avoided when we are in one of this cases:
							//  	- 1- when we want to get only the closed cases
							//  	- 2- when we want to get only the aborted cases
							// For the act of create a query of all process.
							// this was changed because now when we search by radnumber or for the closed or aborted cases the search incudes the closed events too in the case of activities.
							if (bGetAllCases)
							{
							    // When a single radnumber, closed cases or aborted cases are
							    // searched, events are read as tasks on the case pass and not on
							    // the task pass. This overwrites the configured ShowEventsAsTasks
							    // value for the rest of this object's life.
							    m_bGetEventsAsTasks = (i == 0 ? true : false);
							}
							
							dt = GetQueryInfo(i == 0, new QueryOptimizationParams()
							{
								TemporalTableName = strTemporalTableName,											
								IsAllValues = bAllValues,
								IncludeRecompileOption = IncludeRecompileOption
							});
						}

						if (dt != null)
						{
							if (i == 0)
							{
								// The case pass fills the idCase filter with the current page's
								// cases before the task pass runs, so the task query is limited to
								// those cases. This must stay ahead of the task pass.
								SetPageCases(dt, strTemporalTableName, bAllValues);
							}

							dsResults.Tables.Add(dt);
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			#region Results customization (totals, columns config)

			// Si estamos mostrando workitems, mostramos diferente la tabla de resultados
			if (!bWorkItemsSearch)
			{
				BuildQueryDataSet(dsResults);
			}
			else
			{
				BuildQueryDataSetWorkitems(dsResults);
			}
			#endregion

			return dsResults;
		}

		/// <summary>
		/// Retrieves the root entity for the query
		/// </summary>
		public override void SetRootEntity()
		{
			//Do not set the root entity for SmartInboxSearch with multiples WorkFlows (different Root Entities)
			if(IsSmartFolder() && idWFClass.Count > 1)
			{
				return;
			}
			// Si el query tiene una aplicación asignada
			if (m_idRootEntity <= 0)
			{
				if (MultipleApps())
				{
					if (m_idApp.Count == 0)
					{
						// With no application given, the application is worked out from a single
						// process, or else from the last dot-separated item of the ancestor path
						// read as a process id. For example "3.17.42" gives process 42.
						if (m_idWFClass.Count == 1 || m_AncestorPath.Count > 0)
						{
							int iWFClassId = -1;
							if (m_idWFClass.Count > 0)
							{
								iWFClassId = Convert.ToInt32(m_idWFClass.Values[0]);
							}
							else if (AncestorPath.Count > 0)
							{
								string[] pathItems = AncestorPath.Values[0].ToString().Split('.');
								// A path ending in "." leaves the id at -1, and the root entity is
								// then left for the later steps.
								if (pathItems[pathItems.Length - 1] != string.Empty)
								{
									iWFClassId = Convert.ToInt32(pathItems[pathItems.Length - 1]);
								}
							}

							if (iWFClassId > 0)
							{
								var processDefinition = CProcessDefinitionManager.getProcessDefinition(null, iWFClassId, EStatus.Active);
								// Throws if there is no active definition for the process, so a
								// missing process fails here with a message instead of a null
								// reference further down.
								ValidateProcessDefinition(processDefinition, iWFClassId);
								var app = processDefinition.Category.Application;

								m_idRootEntity = CApplicationUtils.GetApplicationEntity(app.Id).Id;
								m_idApp.Add(app.Id);
								// Se desactiva la busqueda en todas las aplicaciones
								m_bAllAppsSearch = false;
							}
						}
						// Se arma lista de aplicaciones si vienen varios processDef
						else if (m_idWFClass.Count > 1)
						{
							for (int i = 0; i < m_idWFClass.Count; i++)
							{
								int iWFClassId = Convert.ToInt32(m_idWFClass.Values[i]);
								CProcessDefinition pdef = CProcessDefinitionManager.getProcessDefinition(null, iWFClassId, EStatus.Active);
								var app = pdef?.Category.Application;

								// Each distinct application is added once; process ids with no
								// active definition are skipped silently.
								if (app != null && !m_idApp.Values.Contains(app.Id))
								{
									m_idApp.Add(app.Id);
								}
							}

							// Se desactiva la busqueda en todas las aplicaciones
							m_bAllAppsSearch = false;
						}
					}

					if (m_idApp.Count == 1)
					{
						m_idRootEntity = CApplicationUtils.GetApplicationEntity((int)m_idApp.Values[0]).Id;
					}
					else
					{
						// With zero or several applications, the entity comes first from the query
						// form, then from the first application, taking its GUID when one is
						// present.
						m_idRootEntity = m_idQueryForm > 0 ? QueryDA.GetEntityFromQueryForm(m_idQueryForm) : -1;

						if (m_idRootEntity == -1 && m_idApp.Count > 0)
						{
							var appTable = GuidApplication.Count == 0
								? CApplicationUtils.GetApplicationData((int)m_idApp.Values[0])
								: CApplicationUtils.GetApplicationData(GuidApplication.Values[0].ToString());

							m_idRootEntity = Convert.ToInt32(appTable.Rows[0]["idEntityPV"].ToString());

							// When the GUID was used, the application id list is replaced by the
							// single id found for that GUID, so the two filters agree.
							if (GuidApplication.Count > 0)
							{
								m_idApp.Values.Clear();
								m_idApp.Values.Add(int.Parse(appTable.Rows[0]["idApplication"].ToString()));
							}
						}
					}
				}
				else
				{
					// With a single application installed, the filters are replaced by that
					// application's entity, GUID and id, whatever the caller had set.
					var appTable = CApplicationUtils.GetApplicationData(-1);
					if (appTable?.Rows.Count > 0)
					{
						m_idRootEntity = Convert.ToInt32(appTable.Rows[0]["idEntityPV"].ToString());
						_guidApplication.Values.Clear();
						_guidApplication.Values.Add(appTable.Rows[0]["guidApplication"].ToString());
						m_idApp.Values.Clear();
						m_idApp.Values.Add(int.Parse(appTable.Rows[0]["idApplication"].ToString()));
					}
				}
			}
		}

		/// <summary>
		/// Throw exception if processDefinition is null
		/// </summary>
		/// <param name="processDefinition">Process definition (can be null)</param>
		/// <param name="wfClassId">Process definition id</param>
		/// <exception cref="System.ArgumentException"></exception>
		private static void ValidateProcessDefinition(CProcessDefinition processDefinition, int wfClassId)
		{
			if (processDefinition != null)
			{
				return;
			}

			Exception e;
			// The two messages tell apart a process that exists but has no active version from a
			// process id that matches nothing.
			var activeProcessDefinition = CProcessDefinitionManager.getProcessDefinition(wfClassId, EStatus.Active);
			if (activeProcessDefinition != null)
			{
				e = new ArgumentException($"No active process versions for process $'{activeProcessDefinition.DisplayName}', check with your project administrator");
			}
			else
			{
				e = new ArgumentException($"No processes found for process definition #{wfClassId}, consider deleting active cases.");
			}

			throw e;
		}

        #region Export results methods
        /// <summary>
        /// Builds custom columns
        /// </summary>
        protected virtual void BuildCustomizedColumns()
        {
            // For a subprocess search by radnumber with no process given, the application and
            // process filters are replaced by those of the first radnumber's instance. This must
            // run before the custom columns are set up, because they depend on the process.
            if (IsSubProcess && m_RadNumber.Count >= 1 && idWFClass.Count == 0)
            {
                var processInstance = CWorkflowManager.WfManager.getProcessInstance(null, m_RadNumber.Values[0].ToString());
                // We take prod cat
                idApplication.Clear();
                idApplication.Add(processInstance.ProcessDefinition.Category.Application.Id);
                idWFClass.Clear();
                idWFClass.Add(processInstance.ProcessDefinition.ProcDefClassId);
            }

            // Manage Dynamic Columns in the query(only if not performing note search and not performing search for several classes)
            ServiceLocator.GlobalLazyComponentForLegacyCode<ICustomColumnFacade>.Service.ConfigureColumns(this);
        }

        /// <summary>
        /// Resolve the column name (in the current language) for a custom attribute with multilanguage behavior
        /// </summary>
        /// <param name="attrib">Attribute guid</param>
        /// <param name="displayName">Default display name</param>
        /// <returns>The specific display name</returns>
        public string ResolveMultiLanguageSpecificColumn(Guid attrib, string displayName)
        {
            return ServiceLocator.GlobalLazyComponentForLegacyCode<ICustomColumnFacade>.Service.ResolveMultiLanguageSpecificColumnDisplayName(attrib, displayName);
        }
        
        /// <summary>
        /// Genera un dataset de la consulta con la organizacoón y orden de las columnas
        /// </summary>
        /// <param name="dsCases">Resultado de la consulta (inicial)</param>
        protected override void BuildQueryDataSet(DataSet dsCases)
        {
            var dtCases = dsCases.Tables[QueryConsts.CaseTable];
            var dtTasks = dsCases.Tables[QueryConsts.TaskTable];

            // Se crea la relación entre casos y tareas
            if (dtTasks != null)
            {
                if (dtCases.Rows.Count > 0 && dtTasks.Rows.Count > 0)
                {
                    try
                    {
                        // The relation needs idCase to have the same type in both tables. On
                        // failure the task table is rebuilt with the case table's type and the
                        // relation is added again; if the types already match, no relation is
                        // kept.
                        dsCases.Relations.Add(QueryConsts.CaseTaskRelation, dtCases.Columns["idCase"], dtTasks.Columns["idCase"]);
                    }
                    catch (Exception)
                    {
                        if (dtCases.Columns["idCase"].DataType != dtTasks.Columns["idCase"].DataType)
                        {
                            //Cambia el datatype de la columna idCase de la tabla queryTasks
                            ChangeIdCaseColumnDataType(dsCases);

                            // ChangeIdCaseColumnDataType swaps in a new task table, so both
                            // references are read again before the relation is built.
                            dtCases = dsCases.Tables[QueryConsts.CaseTable];
                            dtTasks = dsCases.Tables[QueryConsts.TaskTable];

                            dsCases.Relations.Add(QueryConsts.CaseTaskRelation, dtCases.Columns["idCase"], dtTasks.Columns["idCase"]);
                        }
                        else
                        {
                            dsCases.Relations.Clear();
                        }
                    }
                }

                //Retira los campos idTask, idTaskType, idWorkItem
                var tarColumns = new[] { "idTask", "idTaskType", "idWorkItem" };
                foreach (var columnName in tarColumns)
                {
                    var column = dtTasks.Columns[columnName];
                    if (column != null)
                    {
                        // An output order of 0 with an empty header and attribute id marks an
                        // internal column that is hidden from display and export. The Add calls
                        // throw if a key is already present, so these columns must not have been
                        // configured before.
                        column.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                        column.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, string.Empty);
                        column.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, string.Empty);
                    }
                }
            }

            // Retira los campos idapplication, idwfclass, ancestorPath
            var caseColumn = dtCases.Columns["idApplication"];
            if (caseColumn != null)
            {
                caseColumn.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                caseColumn.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, string.Empty);
                caseColumn.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, string.Empty);
            }

            var taskColumn = dtTasks?.Columns["idApplication"];
            if (taskColumn != null)
            {
                taskColumn.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                taskColumn.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, string.Empty);
                taskColumn.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, string.Empty);
            }

            caseColumn = dtCases.Columns["idWFClass"];
            if (caseColumn != null)
            {
                caseColumn.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                caseColumn.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, string.Empty);
                caseColumn.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, string.Empty);
            }

            caseColumn = dtCases.Columns["ancestorPath"];
            if (caseColumn != null)
            {
                // ancestorPath may already be configured as an output column, so each property is
                // added only when missing and an earlier setting is kept.
                if (!caseColumn.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
                {
                    caseColumn.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                }

                if (!caseColumn.ExtendedProperties.Contains(QueryConsts.ColumnHeaderProperty))
                {
                    caseColumn.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, string.Empty);
                }

                if (!caseColumn.ExtendedProperties.Contains(QueryConsts.AttributeIdProperty))
                {
                    caseColumn.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, string.Empty);
                }
            }

            // The process path column at first holds a category id. For rows without a plan it is
            // replaced by the full element path, and it is blanked for plan rows or null values.
            if ((dtCases.Columns[QueryConsts.WorkflowPathColumn] != null) && m_idCategory.OutputOrder > 0)
            {
                foreach (DataRow row in dtCases.Rows)
                {
                    if (row["idPlan"] == DBNull.Value && row[QueryConsts.WorkflowPathColumn] != DBNull.Value)
                    {
                        row[QueryConsts.WorkflowPathColumn] =
                            CApplicationUtils.GetElementPath(Convert.ToInt32(row[QueryConsts.WorkflowPathColumn]), true);
                    }
                    else
                    {
                        row[QueryConsts.WorkflowPathColumn] = string.Empty;
                    }
                }
            }
            /* Se hace una diferenciación entre los casos y las actividades, con el fin de que no repita los 
			 * campos de actividad que estén en los casos. */
            foreach (ICollection oParams in new object[] { m_arrQueryParam, m_htEntityParam.Values })
            {
                foreach (CQueryParam oParam in oParams)
                {
                    DataColumn oCol = null;
                    DataColumn oOutputCol = null;
                    DataColumn oColCase = null;
                    DataColumn oColTask = null;

                    oColCase = dtCases.Columns[oParam.DisplayAttribAlias];

                    if (dtTasks != null)
                    {
                        oColTask = dtTasks.Columns[oParam.DisplayAttribAlias];
                    }

                    // Si no existe el parámetro tanto en el caso como en la tarea, continúa el ciclo
                    if (oColCase == null && oColTask == null)
                    {
                        continue;
                    }

                    // Si el parámetro existe tanto en el caso como en la tarea, usa el de la tarea
                    if (oColCase != null && oColTask != null)
                    {
                        var isTaskParam = IsTaskParam(oParam);
                        oCol = isTaskParam ? oColTask : oColCase;
                        oOutputCol = isTaskParam ? oColCase : oColTask;

                        if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
                        {
                            oOutputCol.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                        }

                        // AGREGANDO CAMPO QUE HACE FALTA CUANDO NO HAY TAREA ASOCIADA.
                        if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.AttributePathProperty))
                        {
                            // The hidden copy still gets an attribute path, so the value can be
                            // read even for a case that has no task row.
                            oOutputCol.ExtendedProperties.Add(QueryConsts.AttributePathProperty,
                                InternalParamPrefix + oParam.DisplayAttrib);
                        }
                    }
                    else
                    {
                        oCol = oColCase != null ? oColCase : oColTask;
                    }

                    // When QuerySOA_RemoveColumnsPrefix is on, auxiliary parameters are given no
                    // display properties.
                    if (CSettingsFactory.Settings["QuerySOA_RemoveColumnsPrefix"] != null && Convert.ToBoolean(CSettingsFactory.Settings["QuerySOA_RemoveColumnsPrefix"]))
                    {
                        if (oCol != null && !oParam.Auxiliar)
                        {
                            addExtendedProperties(oCol, oParam);
                        }
                    }
                    else if (oCol != null)
                    {
                        addExtendedProperties(oCol, oParam);
                    }

                }
            }
        }

        private void addExtendedProperties(DataColumn oOutputCol, CQueryParam oParam) 
        {
            // Entity columns use their raw attribute path; built-in columns use their display
            // expression with the internal prefix, so consumers can tell the two apart.
            var isEntityColumn = m_htEntityParam.ContainsKey(oParam.AttributePath);
            if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
            {
                // Columns placed after the process path are shifted right by MaxAppLevel - 1 to
                // make room for the path's extra levels. For example, with the path at order 3 and
                // 4 levels, a column at order 5 becomes 8.
                oOutputCol.ExtendedProperties.Add(QueryConsts.OutputOrderProperty,
                    (short)(oParam.OutputOrder + ((oParam.OutputOrder > 0 && m_idCategory.OutputOrder > 0 && oParam.OutputOrder > m_idCategory.OutputOrder) ? MaxAppLevel - 1 : 0)));
            }

            if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.AttributePathProperty))
            {
                oOutputCol.ExtendedProperties.Add(QueryConsts.AttributePathProperty,
                    (isEntityColumn ? string.Empty : InternalParamPrefix) +
                    (isEntityColumn ? oParam.AttributePath : oParam.DisplayAttrib));
            }

            if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.ColumnHeaderProperty))
            {
                oOutputCol.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, oParam.ColumnHeader);
            }

            if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.AttributeDataTypeProperty))
            {
                oOutputCol.ExtendedProperties.Add(QueryConsts.AttributeDataTypeProperty, oParam.DataType); 
            }

            if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.AttributeIdProperty))
            {
                oOutputCol.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, oParam.AttributeId);
            }

            if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.LateBindingHeaderProperty))
            {
                oOutputCol.ExtendedProperties.Add(QueryConsts.LateBindingHeaderProperty, oParam.LateBinding);
            }

            if (oParam.InternalAlias != null && !oOutputCol.ExtendedProperties.Contains(QueryConsts.InternalAlias))
            {
                oOutputCol.ExtendedProperties.Add(QueryConsts.InternalAlias, oParam.InternalAlias);
            }
        }


        /// <summary>
        /// Genera un dataset de la consulta con la organizacoón y orden de las columnas
        /// </summary>
        /// <param name="dsCases">Resultado de la consulta (inicial)</param>
        protected void BuildQueryDataSetWorkitems(DataSet dsCases)
        {
            var dtCases = dsCases.Tables[QueryConsts.CaseTable];
            // Both variables point at the case table, and the task column is never looked up
            // below. So here every parameter is matched against the case table only, and workitem
            // results are treated as a single table.
            var dtTasks = dsCases.Tables[QueryConsts.CaseTable];

            // Retira los campos idapplication, idwfclass, ancestorPath
            var caseColumn = dtCases.Columns["idApplication"];
            if (caseColumn != null)
            {
                caseColumn.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                caseColumn.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, string.Empty);
                caseColumn.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, string.Empty);
            }

            var taskColumn = dtTasks?.Columns["idApplication"];
            if (taskColumn != null && taskColumn != caseColumn)
            {
                taskColumn.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                taskColumn.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, string.Empty);
                taskColumn.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, string.Empty);
            }

            caseColumn = dtCases.Columns["ancestorPath"];
            if (caseColumn != null)
            {
                if (!caseColumn.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
                {
                    caseColumn.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                }

                if (!caseColumn.ExtendedProperties.Contains(QueryConsts.ColumnHeaderProperty))
                {
                    caseColumn.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, string.Empty);
                }

                if (!caseColumn.ExtendedProperties.Contains(QueryConsts.AttributeIdProperty))
                {
                    caseColumn.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, string.Empty);
                }
            }

            if ((dtCases.Columns[QueryConsts.WorkflowPathColumn] != null) && m_idCategory.OutputOrder > 0)
            {
                foreach (DataRow row in dtCases.Rows)
                {
                    if (row["idPlan"] == DBNull.Value && row[QueryConsts.WorkflowPathColumn] != DBNull.Value)
                    {
                        row[QueryConsts.WorkflowPathColumn] =
                            CApplicationUtils.GetElementPath(Convert.ToInt32(row[QueryConsts.WorkflowPathColumn]), true);
                    }
                    else
                    {
                        row[QueryConsts.WorkflowPathColumn] = string.Empty;
                    }
                }
            }

            foreach (ICollection oParams in new object[] { m_arrQueryParam, m_htEntityParam.Values })
            {
                foreach (CQueryParam oParam in oParams)
                {
                    DataColumn oCol = null;
                    DataColumn oOutputCol = null;
                    DataColumn oColCase = null;
                    DataColumn oColTask = null;

                    oColCase = dtCases.Columns[oParam.DisplayAttribAlias];

                    if (dtTasks != null)
                    {
                        oColTask = null;
                    }

                    // Si no existe el parámetro tanto en el caso como en la tarea, continúa el ciclo
                    if (oColCase == null && oColTask == null)
                    {
                        continue;
                    }

                    // Si el parámetro existe tanto en el caso como en la tarea, usa el de la tarea
                    if (oColCase != null && oColTask != null)
                    {
                        var isTaskParam = IsTaskParam(oParam);
                        oCol = isTaskParam ? oColTask : oColCase;
                        oOutputCol = isTaskParam ? oColCase : oColTask;

                        if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
                        {
                            oOutputCol.ExtendedProperties.Add(QueryConsts.OutputOrderProperty, (short)0);
                        }

                        // AGREGANDO CAMPO QUE HACE FALTA CUANDO NO HAY TAREA ASOCIADA.
                        if (!oOutputCol.ExtendedProperties.Contains(QueryConsts.AttributePathProperty))
                        {
                            oOutputCol.ExtendedProperties.Add(QueryConsts.AttributePathProperty,
                                InternalParamPrefix + oParam.DisplayAttrib);
                        }

                    }
                    else
                    {
                        oCol = oColCase != null ? oColCase : oColTask;
                    }

                    if (oCol != null)
                    {
                        var isEntityParam = m_htEntityParam.ContainsKey(oParam.AttributePath);
                        if (!oCol.ExtendedProperties.Contains(QueryConsts.OutputOrderProperty))
                        {
                            oCol.ExtendedProperties.Add(QueryConsts.OutputOrderProperty,
                                (short)(oParam.OutputOrder + ((oParam.OutputOrder > 0 && m_idCategory.OutputOrder > 0 && oParam.OutputOrder > m_idCategory.OutputOrder) ? MaxAppLevel - 1 : 0)));
                        }

                        if (!oCol.ExtendedProperties.Contains(QueryConsts.AttributePathProperty))
                        {
                            oCol.ExtendedProperties.Add(QueryConsts.AttributePathProperty,
                                (isEntityParam ? string.Empty : InternalParamPrefix) +
                                (isEntityParam ? oParam.AttributePath : oParam.DisplayAttrib));
                        }

                        if (!oCol.ExtendedProperties.Contains(QueryConsts.ColumnHeaderProperty))
                        {
                            oCol.ExtendedProperties.Add(QueryConsts.ColumnHeaderProperty, oParam.ColumnHeader);
                        }

                        if (!oCol.ExtendedProperties.Contains(QueryConsts.AttributeDataTypeProperty))
                        {
                            oCol.ExtendedProperties.Add(QueryConsts.AttributeDataTypeProperty, oParam.DataType);
                        }

                        if (!oCol.ExtendedProperties.Contains(QueryConsts.AttributeIdProperty))
                        {
                            oCol.ExtendedProperties.Add(QueryConsts.AttributeIdProperty, oParam.AttributeId);
                        }

                        if (oParam.InternalAlias != null && !oCol.ExtendedProperties.Contains(QueryConsts.InternalAlias))
                        {
                            oCol.ExtendedProperties.Add(QueryConsts.InternalAlias, oParam.InternalAlias);
                        }
                    }
                }
            }
        }



        #endregion

        /// <summary>
        /// Retorna el nivel máximo de applicaciones que se espera
        /// </summary>
        /// <returns>Nivel de aplicaciones</returns>
        internal byte GetMaxAppLevel()
		{
			return Convert.ToByte(CApplicationUtils.GetMaxApplicationLevel(-1));
		}

		/// <summary>
		/// Retorna true si tiene más de una aplicación (multiapp)
		/// </summary>
		/// <returns></returns>
		internal bool MultipleApps()
		{
			// The multiple-application check is cached globally, so applications added or removed
			// later are not seen until that cache entry is refreshed.
			return GlobalCacheManagerExtensions.AddOrGetData(CCacheManager.GlobalCache, Prirenor.Interfaces.Cache.CachePrefix.QueryEngineConfiguration, "HasMultipleApps", () => CApplicationUtils.GetApplicationCount() > 1);
		}

		/// <summary>
		/// Indicates if the query is a Smart Inbox Query
		/// </summary>
		/// <returns>IsSmartFolder</returns>
		internal bool IsSmartFolder()
		{
			return (this.SmartInboxInfo != null);
		}

		/// <summary>
		/// Gets or Sets SmartInboxInfo
		/// </summary>
		public SmartInboxInfo SmartInboxInfo { get; set; }

		/// <summary>
		/// Indicates if a CQueryParam is a task parameter
		/// </summary>
		/// <param name="oParamCheck">CQueryParam to check</param>
		/// <returns>Task parameter</returns>
		protected virtual bool IsTaskParam(CQueryParam oParamCheck)
		{
			// Compares references, not values, so only the exact parameter objects placed in the
			// task list count as task parameters.
			foreach (var oParam in m_arrQueryTaskParam)
			{
				if (oParam == oParamCheck)
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Returns the instance of the data access object. Use it for mock purposes.
		/// </summary>
		internal CWorkItemQueryDA GetQueryDAInstance()
		{
			return new CWorkItemQueryDA();
		}

		internal CWorkItemQueryDA GetQueryDAInstance(CWorkItemQueryDA queryDA)
		{
			if(queryDA != null)
            {
                queryDA.Dispose();

                queryDA = null;
            }
			return new CWorkItemQueryDA();
		}

		/// <summary>
		/// Cambia el datatype de la columna idCase de la tabla queryTasks
		/// </summary>
		/// <param name="dsCases">Cases info</param>
		private void ChangeIdCaseColumnDataType(DataSet dsCases)
		{
			var dtCases = dsCases.Tables[QueryConsts.CaseTable];
			var dtTasks = dsCases.Tables[QueryConsts.TaskTable];

			//Clonar tabla para no modificar la referencia original
			var dtNewTable = dtTasks.Clone();
			dtNewTable.Columns["idCase"].DataType = dtCases.Columns["idCase"].DataType;

			//Llenar tabla con la información original
			foreach (DataRow row in dtTasks.Rows)
			{
				dtNewTable.ImportRow(row);
			}

			// The old task table is dropped by name before the new one, with the same name, is
			// added, because a data set cannot hold two tables with the same name.
			dsCases.Tables.Remove(QueryConsts.TaskTable);

			//Agregar tabla con el datatype original
			dsCases.Tables.Add(dtNewTable);
		}
		#endregion
	}
}
