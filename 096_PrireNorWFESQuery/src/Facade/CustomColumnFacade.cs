namespace PrireNor.WFES.Query.Facade
{
	using Prirenor.Injection.Attributes;
	using Prirenor.Metadata;
	using Prirenor.Metadata.BusinessRules.Vocabularies;
	using Prirenor.Metadata.Cache;
	using Prirenor.Metadata.Interfaces;
	using Prirenor.Metadata.Workportal.CustomColumns;
	using Prirenor.UtilCommon;
	using PrireNor.Cache;
	using PrireNor.Defs;
	using PrireNor.Defs.AppDomains.Interfaces;
	using PrireNor.Defs.SmartInbox;
	using Prirenor.DA.Defs;
	using PrireNor.EntityManager;
	using PrireNor.PAL.Util;
	using PrireNor.Rules.BusinessPolicies;
	using PrireNor.WFES;
	using PrireNor.WFES.Query;
	using PrireNor.WFES.Query.Processor;
	using PrireNor.Web.Interfaces.QueryEngine;
	using PrireNor.Web.Interfaces.QueryEngine.Model;
	using PrireNor.Web.Interfaces.QueryEngine.Result;
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Linq;
	using System.Text.RegularExpressions;
	using System.Threading;
	using System.Web;
    using PrireNor.Web.Interfaces.PAL;
    using PrireNor.Web.Interfaces.PAL.Model;

    /// <summary>
    /// custom column facade.
    /// </summary>
    [DefaultInterfaceImplementation(LifetimeScope = LifetimeScopeType.LifetimeScoped)]
	internal class CustomColumnFacade : ICustomColumnFacade
	{
		/// <summary>
		/// The metadata manager.
		/// </summary>
		private IMetadataManager _metadataManager;

		/// <summary>
		/// The resource catalog.
		/// </summary>
		private IResourceCatalog _resourceCatalog;

		/// <summary>
		/// The web application policy manager.
		/// </summary>
		private IWebAppPolicyManager _webAppPolicyManager;

		/// <summary>
		/// The cache manager.
		/// </summary>
		private ICacheManager _cacheManager;

		/// <summary>
		/// The entity manager utility service.
		/// </summary>
		private IBACEntityManagerUtilServices _bACEntityManagerUtilServices;

		/// <summary>
		/// Initializes a new instance of the <see cref="CustomColumnFacade"/> class.
		/// </summary>
		/// <param name="resourceCatalog">The resource catalog.</param>
		/// <param name="metadataManager">The metadata manager.</param>
		/// <param name="webAppPolicyManager">The web application policy manager.</param>
		/// <param name="cacheManager">The cache manager.</param>
		/// <param name="bACEntityManagerUtilServices">The entity manager utility services.</param>
		public CustomColumnFacade(
            IResourceCatalog resourceCatalog,
            Prirenor.Metadata.Interfaces.IMetadataManager metadataManager,
            IWebAppPolicyManager webAppPolicyManager,
            ICacheManager cacheManager,
            IBACEntityManagerUtilServices bACEntityManagerUtilServices)
		{
			_resourceCatalog = resourceCatalog;
			_metadataManager = metadataManager;
			_webAppPolicyManager = webAppPolicyManager;
			_cacheManager = cacheManager;
			_bACEntityManagerUtilServices = bACEntityManagerUtilServices;
		}

		/// <summary>
		/// Configures the columns.
		/// </summary>
		/// <param name="customColumn">The custom column.</param>
		/// <param name="oWIQuery">The workItem query.</param>
		internal void ConfigureColumns(CustomColumn customColumn, CWorkItemQuery oWIQuery)
		{
			//initializate index to XPath second attributes (20000)
			int iAuxiliarOutputOrder = 20000;

			//configurate default columns
			if (oWIQuery.IsSubProcess)
			{
				// A subprocess list shows only state, case number and process, in positions 1 to
				// 3. Every other default column is hidden with order 0.
				oWIQuery.TaskState.OutputOrder = 1;
				oWIQuery.RadNumber.OutputOrder = 2;
				oWIQuery.idWFClass.OutputOrder = 3;
				//SubProcess columns configuration
				oWIQuery.GuidWFclass.OutputOrder = 0;
				oWIQuery.idCategory.OutputOrder = 0;
				oWIQuery.idTask.OutputOrder = 0;
				oWIQuery.CreationDate.OutputOrder = 0;
				oWIQuery.ExpiryDate.OutputOrder = 0;
				oWIQuery.SolutionDate.OutputOrder = 0;
				oWIQuery.GuidTask.OutputOrder = 0;
			}
			else if (customColumn.UseDefault || oWIQuery.OnlyForOData)
			{
				oWIQuery.TaskState.OutputOrder = 1;
				oWIQuery.RadNumber.OutputOrder = 2;
				oWIQuery.idWFClass.OutputOrder = 3;
				oWIQuery.idTask.OutputOrder = 4;
				oWIQuery.GuidTask.OutputOrder = 0;

				// In MyTasks the user login takes position 5, so the three date columns each move
				// one place to the right.
				if (oWIQuery.QuerySearchType == EQuerySearchType.MyTasks)
				{
					oWIQuery.UserLoginName.OutputOrder = 5;
					oWIQuery.CreationDate.OutputOrder = 6;
					oWIQuery.ExpiryDate.OutputOrder = 7;
					oWIQuery.SolutionDate.OutputOrder = 8;
					oWIQuery.GuidWFclass.OutputOrder = 0;
				}
				else
				{
					oWIQuery.CreationDate.OutputOrder = 5;
					oWIQuery.ExpiryDate.OutputOrder = 6;
					oWIQuery.SolutionDate.OutputOrder = 7;
					oWIQuery.GuidWFclass.OutputOrder = 0;
				}

				// The graphic query column is shown only with the default layout here. Custom
				// layouts turn it on through the QueryGraphic internal column.
				oWIQuery.ShowGraphicQueryColumn = true;
			}
			else
			{
				// Orders below 100 count as default positions and are cleared to 0. Orders of 100
				// or more were set on purpose and are kept. For example, 3 becomes 0 but 150 stays
				// 150.
				if (oWIQuery.TaskState.OutputOrder < 100)
				{
					oWIQuery.TaskState.OutputOrder = 0;
				}

				if (oWIQuery.RadNumber.OutputOrder < 100)
				{
					oWIQuery.RadNumber.OutputOrder = 0;
				}

				if (oWIQuery.idCategory.OutputOrder < 100)
				{
					oWIQuery.idCategory.OutputOrder = 0;
				}

				if (oWIQuery.idWFClass.OutputOrder < 100)
				{
					oWIQuery.idWFClass.OutputOrder = 0;
				}

				if (oWIQuery.idTask.OutputOrder < 100)
				{
					oWIQuery.idTask.OutputOrder = 0;
				}

				if (oWIQuery.CreationDate.OutputOrder < 100)
				{
					oWIQuery.CreationDate.OutputOrder = 0;
				}

				if (oWIQuery.ExpiryDate.OutputOrder < 100)
				{
					oWIQuery.ExpiryDate.OutputOrder = 0;
				}

				if (oWIQuery.SolutionDate.OutputOrder < 100)
				{
					oWIQuery.SolutionDate.OutputOrder = 0;
				}

				if (oWIQuery.GuidTask.OutputOrder < 100)
				{
					oWIQuery.GuidTask.OutputOrder = 0;
				}
			}

			// Configure application&subprocess level columns
			if ((oWIQuery.IsSubProcess && this.UseDefaultColumnSubProcess(customColumn)) || !oWIQuery.IsSubProcess && (this.UseDefaultColumnProcess(customColumn) || oWIQuery.OnlyForOData))
			{
			    // Nothing
			}
			else
			{
				// idProcess not case dependent
				int iOutputOrder = 0;
				// This can return null when neither the process columns nor the subprocess columns
				// apply. The guard above relies on UseDefaultColumnProcess and
				// UseDefaultColumnSubProcess to reject those cases first.
				List<CustomizedColumnResult> customColumnResultList = GetCustomizedColumnResult(customColumn, oWIQuery.IsSubProcess);
				int iCount = 0;
				bool sorted = false;
				foreach (CustomizedColumnResult customizedColumnResult in customColumnResultList)
				{
					// iCount is raised before each call and passed by reference, so
					// ConfigureInternalColumn can advance it further, as idTask does in MyTasks.
					iCount++;
					ConfigureCustomizedColumn(oWIQuery, customColumn, customizedColumnResult, ref iCount, ref iOutputOrder, ref iAuxiliarOutputOrder, ref sorted, oWIQuery.IdRootEntity);
				}
			}

            // Configure filters 
            ConfigureFilter(oWIQuery);

            // Manually update default columns on fake columns
            var fakeOutputOrder = QueryConsts.FakeOutputOrder;
			// Default columns still at 0 get distinct placeholder orders counting down from
			// QueryConsts.FakeOutputOrder. The check order fixes which column gets which value.
			// For example, with F as the start value and all three at 0, ExpiryDate gets F,
			// TaskState gets F-1 and RadNumber gets F-2.
			if (oWIQuery.ExpiryDate.OutputOrder == 0)
			{
				oWIQuery.ExpiryDate.OutputOrder = (short)fakeOutputOrder--;
			}

			if (oWIQuery.TaskState.OutputOrder == 0)
			{
				oWIQuery.TaskState.OutputOrder = (short)fakeOutputOrder--;
			}

			if (oWIQuery.RadNumber.OutputOrder == 0)
			{
				oWIQuery.RadNumber.OutputOrder = (short)fakeOutputOrder--;
			}
		}

		/// <summary>
		/// Configures the columns for smart folder.
		/// </summary>
		/// <param name="oWIQuery">The workItem query.</param>
		internal void ConfigureColumnsForSmartFolder(CWorkItemQuery oWIQuery)
		{
			// Initialize index to XPath second attributes (20000)
			int auxiliarOutputOrder = 20000;

			// Configure default columns
			if (oWIQuery.IsSubProcess)
			{
				oWIQuery.TaskState.OutputOrder = 1;
				oWIQuery.RadNumber.OutputOrder = 2;
				oWIQuery.idWFClass.OutputOrder = 3;

				oWIQuery.GuidWFclass.OutputOrder = 0;
				oWIQuery.idCategory.OutputOrder = 0;
				oWIQuery.idTask.OutputOrder = 0;
				oWIQuery.CreationDate.OutputOrder = 0;
				oWIQuery.ExpiryDate.OutputOrder = 0;
				oWIQuery.SolutionDate.OutputOrder = 0;
				oWIQuery.GuidTask.OutputOrder = 0;
			}
			else
			{
				if (oWIQuery.TaskState.OutputOrder < 100)
				{
					oWIQuery.TaskState.OutputOrder = 0;
				}

				if (oWIQuery.RadNumber.OutputOrder < 100)
				{
					oWIQuery.RadNumber.OutputOrder = 0;
				}

				if (oWIQuery.idCategory.OutputOrder < 100)
				{
					oWIQuery.idCategory.OutputOrder = 0;
				}

				if (oWIQuery.idWFClass.OutputOrder < 100)
				{
					oWIQuery.idWFClass.OutputOrder = 0;
				}

				if (oWIQuery.idTask.OutputOrder < 100)
				{
					oWIQuery.idTask.OutputOrder = 0;
				}

				if (oWIQuery.CreationDate.OutputOrder < 100)
				{
					oWIQuery.CreationDate.OutputOrder = 0;
				}

				if (oWIQuery.ExpiryDate.OutputOrder < 100)
				{
					oWIQuery.ExpiryDate.OutputOrder = 0;
				}

				if (oWIQuery.SolutionDate.OutputOrder < 100)
				{
					oWIQuery.SolutionDate.OutputOrder = 0;
				}

				if (oWIQuery.GuidTask.OutputOrder < 100)
				{
					oWIQuery.GuidTask.OutputOrder = 0;
				}
			}

			// Set fake loop
			int iOutputOrder = -1;
			int iCount = 0;

			// Validate potential sortInfo object  
			Tuple<string, int> sortInfo = oWIQuery.SmartInboxInfo.SortInfo?[0];

			// Configure process customized columns
			foreach (Guid process in oWIQuery.SmartInboxInfo.CustomizedColumns.Keys)
			{
				// A Guid.Empty key holds columns that belong to no process. They have no root
				// entity and no custom column, so they are handled as internal columns by name.
				int idEntity = -1;
				bool sorted = false;
				CustomColumn customColumn = null;
				// The root entity comes from the process's application, so attribute columns
				// resolve against that application's entity.
				if (process != Guid.Empty)
				{
					// Get rootEntity by process guid
					Guid processApp = CApplicationUtils.GetProcessApplication(process);
					idEntity = CApplicationUtils.GetEntityPV(processApp);
					customColumn = GetCustomizedColumn(process, oWIQuery.SmartInboxInfo.AllowMergeColumns);
				}

				foreach (SmartInboxColumn col in oWIQuery.SmartInboxInfo.CustomizedColumns[process])
				{
					if (customColumn != null)
					{
						// This yields null when the smart folder lists a column id that the
						// process definition lacks.
						CustomizedColumnResult customizedColumnResult = customColumn.Columns?.FirstOrDefault(obj => obj.Id == col.Id);
						ConfigureCustomizedColumn(oWIQuery, customColumn, customizedColumnResult, ref iOutputOrder, ref iCount, ref auxiliarOutputOrder, ref sorted, idEntity, col, sortInfo);
					}
					else
					{
                        // Enum.Parse throws ArgumentException when the column name is not an
                        // EInternalColumns member.
                        var aux = this.ConfigureInternalColumn(oWIQuery, (EInternalColumns)Enum.Parse(typeof(EInternalColumns), col.Name), col.Order, ref iCount, true);
						// QueryGraphic returns null here, so it can never become the sort column.
						// Explicit SortInfo takes precedence over the column flag.
						if (aux != null && sortInfo == null && col.IsSortColumn)
						{
							// Clearing the case-id sort and giving the column 100 makes this
							// column the sort key.
							oWIQuery.idCase.SortOrder = 0;
							aux.SortOrder = 100;
							aux.SortAscending = col.IsSortAscending;
						}
					}
				}
			}
            
			// Configure filters
			this.ConfigureFilter(oWIQuery);
			int fakeOutputOrder = QueryConsts.FakeOutputOrder;

			// Set default columns -- PM18.1 Change 3
			if (oWIQuery.ExpiryDate.OutputOrder == 0)
			{
				oWIQuery.ExpiryDate.OutputOrder = (short)fakeOutputOrder--;
			}

			if (oWIQuery.TaskState.OutputOrder == 0)
			{
				oWIQuery.TaskState.OutputOrder = (short)fakeOutputOrder--;
			}

			if (oWIQuery.RadNumber.OutputOrder == 0)
			{
				oWIQuery.RadNumber.OutputOrder = (short)fakeOutputOrder--;
			}
		}

		/// <summary>
		/// Resolve multi language a column's display name
		/// </summary>
		/// <param name="customColumn">The custom column</param>
		/// <param name="customizedColumnResult">The customized column result</param>
		/// <returns>a resolved string</returns>
		internal virtual string ResolveMultilanguage(CustomColumn customColumn, CustomizedColumnResult customizedColumnResult)
		{
			return _resourceCatalog.GetStringMetadata(
				customColumn.Id.Value,
				string.Format("{0}:{1}", customizedColumnResult.Id, "DisplayName"),
				customizedColumnResult.DisplayName);
		}

        /// <summary>
        /// Resolve multi language a column's display name
        /// </summary>
        /// <param name="attrib">The attrib guid</param>
        /// <param name="displayName">The display name</param>
        /// <returns>a resolved string</returns>
        public string ResolveMultiLanguageSpecificColumnDisplayName(Guid attrib, string displayName)
        {
            return this._resourceCatalog.GetStringMetadata(
                attrib,
                "DisplayName",
                displayName);
        }

        /// <summary>
        /// Configures the columns.
        /// </summary>
        /// <param name="iWIQuery">The workItem query.</param>
        public void ConfigureColumns(IWorkItemQuery iWIQuery)
		{
			// The cast throws InvalidCastException for any IWorkItemQuery that is not a
			// CWorkItemQuery.
			CWorkItemQuery oWIQuery = (CWorkItemQuery)iWIQuery;

			// Avoid wrong GUID values
			SetUpGUID(oWIQuery);

			// Check SmartInbox for getting/configuring the columns    
			if (oWIQuery.SmartInboxInfo != null && !oWIQuery.SmartInboxInfo.UseDefaultColumns)
			{
				// Configure according to SmartInbox definition
				this.ConfigureColumnsForSmartFolder(oWIQuery);
				// A smart folder with its own columns skips every process or application lookup
				// below.
				return;
			}

			// Load custom columns from WFCLASS and PARENTPROCESS
			CustomColumn customColumn = null;

			// Check the wfclass whether it is undefined and also to avoid error in case of applist has 0 count.
			bool bIsWfClassUndefined = false;
			// The undefined-class check runs only when exactly one application and one class are
			// queried. The guid lists are read at index 0.
			if (!oWIQuery.IsSubProcess && oWIQuery.idApplication.Count == 1 && oWIQuery.idWFClass.Count == 1)
			{
				Guid guidApp = (Guid)oWIQuery.GuidApplication.Values[0];
				Guid guidWfClass = (Guid)oWIQuery.GuidWFclass.Values[0];

				bIsWfClassUndefined = this.IsWfClassUndefined(bIsWfClassUndefined, guidApp, guidWfClass);
			}

			if (!bIsWfClassUndefined)
			{
				// Check wfclass
				if (oWIQuery.IsSubProcess)
				{
					// Get the configuration from the sub process case
					customColumn = this.GetApplicationOrSubProcessCustomizedResult(new Guid(oWIQuery.GuidWFclass.Values[0].ToString()));
				}

				// Resolution falls through in this order: subprocess, process, ancestor process,
				// application, then the global default. Each step runs only while nothing has been
				// found yet.
				if (oWIQuery.idWFClass.Count == 1 && customColumn == null)
				{
					if (oWIQuery.GuidApplication.Values.Count > 0)
					{
						customColumn = this.GetProcessCustomizedResult(new Guid(oWIQuery.GuidWFclass.Values[0].ToString()), new Guid(oWIQuery.GuidApplication.Values[0].ToString()));
					}
					else
					{
						customColumn = this.GetProcessCustomizedResult((int)oWIQuery.idWFClass.Values[0]);
					}
				}

				// Retrieve custom column by ancestor only for sub process
				if (oWIQuery.AncestorPath.Count == 1 && customColumn == null)
				{
					// AncestorPath is a dot-separated list of class ids, and the last one is the
					// nearest ancestor. For example, "12.34" resolves class 34. A trailing dot
					// leaves an empty last segment, and the lookup is skipped.
					string[] ancestorWfClasses = oWIQuery.AncestorPath.Values[0].ToString().Split('.');
					if (ancestorWfClasses[ancestorWfClasses.Length - 1] != string.Empty)
					{
						customColumn = this.GetProcessCustomizedResult(Convert.ToInt32(ancestorWfClasses[ancestorWfClasses.Length - 1]));
					}
				}

				// Load the custom columns
				if ((oWIQuery.idApplication.Count == 1 && customColumn == null))
				{
					if (oWIQuery.GuidApplication != null && oWIQuery.GuidApplication.Count > 0)
					{
						customColumn = this.GetApplication(new Guid(oWIQuery.GuidApplication.Values[0].ToString()));
					}
				}
			}

			// A null result falls back to the global default definition, so ConfigureColumns
			// always receives a non-null value.
			customColumn = customColumn ?? this.GetCustomColumn();
			this.ConfigureColumns(customColumn, oWIQuery);
		}

		/// <summary>
		/// GetApplicationCustomizedResult
		/// </summary>
		/// <param name="guidApplication">guid of application to get properties</param>
        /// <returns>CustomColumn with the result</returns>
		public CustomColumn GetApplication(Guid guidApplication)
		{
			CustomColumn customColumn = this.GetApplicationOrSubProcessCustomizedResult(guidApplication);
			// An application set to UseDefault is reported as null, so callers continue to the
			// next fallback.
			if (customColumn != null && customColumn.UseDefault)
			{
				customColumn = null;
			}

			return customColumn;
		}

		/// <summary>
		/// Determines whether WF class is undefined.
		/// </summary>
		/// <param name="bIsWfClassUndefined">if set to <c>true</c> [b is wf class undefined].</param>
		/// <param name="guidApp">The guid of the workflow application.</param>
		/// <param name="guidWfClass">The guid of the wf class.</param>
		/// <returns>true if the wf class is undefined; otherwise, false.</returns>
		internal virtual bool IsWfClassUndefined(bool bIsWfClassUndefined, Guid guidApp, Guid guidWfClass)
		{
			// The class counts as undefined when the application's WFCLASS table has no row with
			// that guid.
			if (CApplicationUtils.GetWFClass(guidApp).Tables[0].Select(string.Format("guidwfclass ='{0}'", guidWfClass)).Length == 0)
			{
				bIsWfClassUndefined = true;
			}

			return bIsWfClassUndefined;
		}

		/// <summary>
		/// Set up wf class or application guids.
		/// </summary>
		/// <param name="workItemQuery">The work item query.</param>
		internal virtual void SetUpGUID(CWorkItemQuery workItemQuery)
		{
			// A copy of the id list is iterated. Each id that resolves replaces the whole guid
			// list, so only the last resolved guid remains. For example, ids [5, 7] leave only the
			// guid of 7, with HasMultipleApp set to true.
			ArrayList Idapplications = (ArrayList)workItemQuery.idApplication.Values.Clone();

			foreach (int idapplication in Idapplications)
			{
				object GuidApplication = CApplicationUtils.GetObjectID("APPLICATION", "guidApplication", "idApplication", idapplication);
				if (GuidApplication != null)
				{
					workItemQuery.GuidApplication.Clear();
					workItemQuery.GuidApplication.Values.Add(GuidApplication);
				}

				workItemQuery.HasMultipleApp = Idapplications.Count > 1;
			}

			ArrayList IdWFClasses = (ArrayList)workItemQuery.idWFClass.Values.Clone();
			foreach (int idWfClass in IdWFClasses)
			{
				object guidWFClass = CApplicationUtils.GetObjectID("WFCLASS", "guidWfClass", "idWFClass", idWfClass);
				if (guidWFClass != null)
				{
					workItemQuery.GuidWFclass.Clear();
					workItemQuery.GuidWFclass.Values.Add(guidWFClass);
				}
			}
		}

		/// <summary>
		/// Gets the customized column result.
		/// </summary>
		/// <param name="oWIQuery">The oWI query.</param>
		/// <returns>The customized column result.</returns>
		public CustomColumn GetCustomizedColumnResult(IQueryOutputResults oWIQuery)
		{
			CustomColumn customColumn = null;
			CustomizedDataResults customizedDataResults = oWIQuery.CustomizedDataResults;

			// Check the wfclass whether it is undefined and also to avoid error in case of applist has 0 count.
			bool bIsWfClassUndefined = false;
			// This mirrors ConfigureColumns(IWorkItemQuery) but works from the stored
			// CustomizedDataResults rather than the query parameter lists.
			if (!customizedDataResults.IsSubProcess && customizedDataResults.GuidApplication.HasValue && customizedDataResults.GuidWfClass.HasValue)
			{
				Guid guidApp = customizedDataResults.GuidApplication.Value;
				Guid guidWfClass = customizedDataResults.GuidWfClass.Value;

				bIsWfClassUndefined = this.IsWfClassUndefined(bIsWfClassUndefined, guidApp, guidWfClass);
			}

			if (bIsWfClassUndefined)
			{
				customColumn = this.GetCustomColumn();
			}

			// Check if it is referring to a subprocess 
			if (customizedDataResults.IsSubProcess)
			{
				// GuidWfClass.Value throws InvalidOperationException when a subprocess result
				// carries no class guid.
				customColumn = this.GetApplicationOrSubProcessCustomizedResult(customizedDataResults.GuidWfClass.Value);
			}

			// Load the custom columns
			if ((customizedDataResults.GuidWfClass.HasValue) && (customColumn == null))
			{
				if (customizedDataResults.GuidApplication.HasValue)
				{
					customColumn = this.GetProcessCustomizedResult(customizedDataResults.GuidWfClass.Value, customizedDataResults.GuidApplication.Value);
				}
				else
				{
					int? idWFClass = CApplicationUtils.GetObjectID("WFCLASS", "idWFClass", "guidWfClass", customizedDataResults.GuidWfClass.Value);
					// idWFClass.Value throws InvalidOperationException when the guid maps to no
					// WFCLASS row.
					customColumn = this.GetProcessCustomizedResult(idWFClass.Value);
				}
			}

			// Retrieve custom column by ancestor (only for sub processes)
			if (customizedDataResults.AncestorPath != null && customColumn == null)
			{
				string[] ancestorWfClasses = customizedDataResults.AncestorPath.Split('.');
				if (ancestorWfClasses[ancestorWfClasses.Length - 1] != string.Empty)
				{
					customColumn = this.GetProcessCustomizedResult(Convert.ToInt32(ancestorWfClasses[ancestorWfClasses.Length - 1]));
				}
			}

			// With several applications in play, no single application's columns are used, so the
			// global default is the only remaining fallback.
			if (customizedDataResults.GuidApplication.HasValue && !oWIQuery.CustomizedDataResults.HasMultipleApp && customColumn == null)
			{
				customColumn = this.GetApplication(new Guid(customizedDataResults.GuidApplication.ToString()));
			}

			return customColumn = customColumn ?? this.GetCustomColumn();
		}

		/// <summary>
		/// Gets the custom column.
		/// </summary>
		/// <returns>The custom column.</returns>
		public CustomColumn GetCustomColumn()
		{
			CustomColumn customColumn = null;

			try
			{
				// The global default definition is cached under a fixed key, so it is loaded from
				// metadata once per cache lifetime.
				customColumn = _cacheManager.GetData<CustomColumn>("RCLS", CWorkPortal.pfxPrirenor + "CustomColumn");
				if (customColumn == null)
				{
					customColumn = _metadataManager.GetById<CustomColumn>(new Guid("A73D619D-4067-4FCB-A2F6-68895E2C17C8"), LoadType.FullLoad);
					_cacheManager.Add("RCLS", CWorkPortal.pfxPrirenor + "CustomColumn", customColumn);
				}
			}
			catch (Exception e)
			{
				throw e;
			}

			return customColumn;
		}

		/// <summary>
		/// The GetProcessCustomizedResult.
		/// </summary>
		/// <param name="idProcess">The idProcess.</param>
		/// <returns>The <see cref="CustomColumn"/>.</returns>
		public CustomColumn GetProcessCustomizedResult(int idProcess)
		{
			CustomColumn customColumn = null;

			// ___NOT___ to be case dependent !!!!!!!!
			Guid? guidCustomColumnLogicalName = CApplicationUtils.GetObjectID("WFCLASS", "guidWFClass", "idWfClass", idProcess);

			// Nothing is cached when the class id maps to no guid, and the method returns null.
			if (!UtilCommons.IsNull(guidCustomColumnLogicalName))
			{
				customColumn = _cacheManager.GetData<CustomColumn>("RCLS", CWorkPortal.pfxProcess + guidCustomColumnLogicalName);
				if (customColumn == null)
				{
					try
					{
						var result = this.GetCustomColumnByParentId(guidCustomColumnLogicalName.Value, CWorkPortal.pfxProcess);
						if (!UtilCommons.IsNull(result) && result.Count > 0)
						{
							customColumn = result.First();
							// A process set to UseDefault inherits its application's columns. The
							// result is cached under the process key.
							if (customColumn.UseDefault)
							{
								int ApplicationId = CApplicationUtils.GetProcessApplication(idProcess);
								customColumn = this.GetApplicationCustomizedResult(ApplicationId);
							}
						}
					}
					catch (Exception e)
					{
						// Get the exact message on localization
						throw e;
					}

					// Null results are not cached, so a process with no definition is looked up
					// again on each call.
					if (!UtilCommons.IsNull(customColumn))
					{
						_cacheManager.Add("RCLS", CWorkPortal.pfxProcess + guidCustomColumnLogicalName, customColumn);
					}
				}
			}

			return customColumn;
		}

		/// <summary>
		/// The GetProcessCustomizedResult.
		/// </summary>
		/// <param name="wfClassGuid">The wfClassGuid.</param>
		/// <returns>The custom column.</returns>
		public CustomColumn GetProcessCustomizedResult(Guid wfClassGuid)
		{
			CustomColumn customColumn = _cacheManager.GetData<CustomColumn>("RCLS", CWorkPortal.pfxProcess + wfClassGuid);
			if (customColumn == null)
			{
				try
				{
					var result = this.GetCustomColumnByParentId(wfClassGuid, CWorkPortal.pfxProcess);
					if (!UtilCommons.IsNull(result) && result.Count > 0)
					{
						customColumn = result.First();
						if (customColumn.UseDefault)
						{
							customColumn = this.GetApplicationCustomizedResult(CApplicationUtils.GetProcessApplication(wfClassGuid));
						}
					}
				}
				catch (Exception ex)
				{
					// Get the exact message on localization
					throw ex;
				}

				if (!UtilCommons.IsNull(customColumn))
				{
					_cacheManager.Add("RCLS", CWorkPortal.pfxProcess + wfClassGuid, customColumn);
				}
			}

			return customColumn;
		}

		/// <summary>
		/// Gets the customized column.
		/// </summary>
		/// <param name="wfClassGuid">The wfClassGuid.</param>
		/// <param name="isSmartInbox">The isSmartInbox.</param>
		/// <returns>The customized column.</returns>
		public CustomColumn GetCustomizedColumn(Guid wfClassGuid, bool isSmartInbox)
		{
			// Smart folders that allow merging take process columns merged with the application's
			// columns.
			CustomColumn customColumn = isSmartInbox ? GetProcessAndAppCustomizedResult(wfClassGuid) : this.GetProcessCustomizedResult(wfClassGuid);
			if (customColumn == null)
			{
				customColumn = this.GetApplication(CApplicationUtils.GetProcessApplication(wfClassGuid));
			}

			// Both a missing definition and a UseDefault definition fall back to the global
			// default.
			if (customColumn == null || customColumn.UseDefault)
			{
				customColumn = this.GetCustomColumn();
			}

			// Null tells the smart-folder caller to treat every column as internal.
			return customColumn.UseDefault ? null : customColumn;
		}

		/// <summary>
		/// Loads the vocabularies.
		/// </summary>
		/// <param name="customColumn">The custom column.</param>
		public void LoadVocabularies(CustomColumn customColumn)
		{
			customColumn.Columns.ForEach((col) =>
			{
				// An xpath is filled in only for vocabulary columns that have neither an internal
				// column nor an attribute. Existing attributes are left unchanged.
				if (!col.InternalColumn.HasValue && col.Attribute == null)
				{
					if (col.VocabularyDefinition != null)
					{
						// Change the vocabulary for his xpath
						col.Attribute = this._webAppPolicyManager.GetDefinition(col.VocabularyDefinition.Value).XPath;
					}
				}
			});
		}

		/// <summary>
		/// Gets the process customized column.
		/// </summary>
		/// <param name="guid">The guid.</param>
		/// <param name="guidApplication">The guidApplication.</param>
		/// <returns>The custom column.</returns>
		public CustomColumn GetProcessCustomizedResult(Guid guid, Guid guidApplication)
		{
			CustomColumn customColumn = null;
			try
			{
				var result = this.GetCustomColumnByParentId(guid, CWorkPortal.pfxProcess);
				if (!UtilCommons.IsNull(result) && result.Count > 0)
				{
					customColumn = result.First();
					if (customColumn.UseDefault)
					{
						// Unlike the cached overloads, this one falls back through the
						// subprocess-keyed application entry, then the global default. Its result
						// is not cached.
						customColumn = this.GetApplicationOrSubProcessCustomizedResult(guidApplication);
						if (customColumn != null && customColumn.UseDefault)
						{
							customColumn = this.GetCustomColumn();
						}
					}
				}
			}
			catch (Exception ex)
			{
				throw ex;
			}

			return customColumn;
		}

		/// <summary>
		/// Gets the customized column result.
		/// </summary>
		/// <param name="customColumn">The custom column.</param>
		/// <param name="isSubProcess">if set to <c>true</c> [isSubProcess].</param>
		/// <returns>The list of customized column results.</returns>
		public List<CustomizedColumnResult> GetCustomizedColumnResult(CustomColumn customColumn, bool isSubProcess)
		{
			List<CustomizedColumnResult> customColumResultList = null;
			if (customColumn.Columns != null && !customColumn.UseDefault)
			{
				customColumResultList = customColumn.Columns;
			}

			// Subprocess columns replace the process columns entirely when they apply.
			if (isSubProcess && customColumn.SubprocessColumns != null && !customColumn.UseDefaultForSubprocesses)
			{
				if (customColumResultList != null)
				{
					// Clear empties customColumn.Columns itself, because the list reference is
					// shared with the definition.
					customColumResultList.Clear();
				}
				customColumResultList = customColumn.SubprocessColumns;
			}

			return customColumResultList;
		}

		/// <summary>
		/// Determines whether customized columns are defined.
		/// </summary>
		/// <param name="wfClassGuid">The wf class guid.</param>
		/// <returns>True when customized columns are defined.</returns>
		public bool HasCustomizedColumnsConfigured(Guid wfClassGuid)
		{
			CustomColumn customColumn = GetProcessCustomizedResult(wfClassGuid);
			if (customColumn == null)
			{
				customColumn = GetApplicationOrSubProcessCustomizedResult(wfClassGuid);
			}

			// This is true when either the process level or the subprocess level has customized
			// columns.
			return customColumn != null && (!customColumn.UseDefault || !customColumn.UseDefaultForSubprocesses);
		}

		/// <summary>
		/// Configures the filter.
		/// </summary>
		/// <param name="oWIQuery">The workItem query.</param>
		private void ConfigureFilter(CWorkItemQuery oWIQuery)
		{
			if (oWIQuery.SmartInboxInfo?.Filter == null)
			{
				return;
			}

			// Adds the current culture information according web or windows (cookie / thread current sesion)
			var cultureInformation = new CultureInformation(
				false,
				Thread.CurrentThread.CurrentCulture,
				Thread.CurrentThread.CurrentUICulture);

			var queryParamBuilder = new CQueryParamBuilder(cultureInformation);
			foreach (FilterParameter filterParam in oWIQuery.SmartInboxInfo.Filter)
			{
				CQueryParam queryParam;
				// A filter on an xpath that is already a parameter either adds values to that
				// parameter or chains a new one. The entity params are never duplicated.
				if (oWIQuery.EntityParams.Contains(filterParam.Metadata.Xpath))
				{
					queryParam = oWIQuery.EntityParams[filterParam.Metadata.Xpath];
					if (queryParam.AdditionalFilterQueryParam == null)
					{
						queryParam.AdditionalFilterQueryParam = new List<CQueryParam>();
					}

					// Add new CQueryParam as additional to perform a distinct query combined with OR and AND
					if (queryParam.ParameterType != EParamType.None && IsRequiredNewFilterParam(filterParam, queryParam))
					{
						var additionalParam = new CQueryParam
						{
							AttributePath = filterParam.Metadata.Xpath,
							IsMixedColumn = filterParam.IsMixedColumn
						};

						if (filterParam.RootEntityId != null)
						{
							additionalParam.RootEntityId = filterParam.RootEntityId;
							additionalParam.AttributeId = filterParam.Metadata.AttributeId != null ? filterParam.Metadata.AttributeId.ToString() : null;
							additionalParam.DataType = OperationEDataType.getEDataType(filterParam.Metadata.AttributeType);
							additionalParam.SetDataTypeFromPath((int)filterParam.RootEntityId);
							additionalParam.SetLateBindingFromPath((int)filterParam.RootEntityId);
						}

						queryParam.AdditionalFilterQueryParam.Add(additionalParam);
						// From here on, the filter settings go to the additional param. The
						// original param keeps its own criteria.
						queryParam = additionalParam;
					}

					if (queryParam.RootEntityId == null && filterParam.RootEntityId != null)
					{
						queryParam.RootEntityId = filterParam.RootEntityId;
					}
				}
				else if (!filterParam.Metadata.IsInternalColumn)
				{
					// We have to parse the xpath to get the attributeId and locate it into the respective query param
					queryParam = new CQueryParam
					{
						AttributePath = filterParam.Metadata.Xpath,
						Auxiliar = filterParam.IsAuxiliar,
						IsMixedColumn = filterParam.IsMixedColumn,
						InternalAlias = filterParam.Field
					};

					if (filterParam.RootEntityId != null)
					{
						queryParam.RootEntityId = filterParam.RootEntityId;
						queryParam.AttributeId = filterParam.Metadata.AttributeId != null ? filterParam.Metadata.AttributeId.ToString() : null;
						queryParam.DataType = OperationEDataType.getEDataType(filterParam.Metadata.AttributeType);
						queryParam.SetDataTypeFromPath((int)filterParam.RootEntityId);
						queryParam.SetLateBindingFromPath((int)filterParam.RootEntityId);
					}

					oWIQuery.EntityParams.Add(queryParam);
				}
				else
				{
					string filterAttribName = string.Empty;
					string filterAttribValue = string.Empty;
					// Enum.Parse throws ArgumentException for an internal-column name outside
					// EInternalColumns. Unmatched enum members fall to RadNumber.
					switch ((EInternalColumns)Enum.Parse(typeof(EInternalColumns), filterParam.Metadata.Xpath))
					{
						case EInternalColumns.TaskState:
							queryParam = oWIQuery.TaskState;
							break;
						case EInternalColumns.idCategory:
							queryParam = oWIQuery.idCategory;
							break;
						case EInternalColumns.idWFClass:
							queryParam = oWIQuery.idWFClass;
							break;
						case EInternalColumns.idTask:
							queryParam = oWIQuery.idTask;
							// An in or not-in filter on task matches by task name within the
							// process class name, through the composite filter attribute.
							if (filterParam.SearchType == "in" || filterParam.SearchType == "not-in")
							{
								filterAttribValue = "tskName";
								filterAttribName = "WFCLASS.wfClsName";
							}
							break;
						case EInternalColumns.CreationDate:
							queryParam = oWIQuery.CreationDate;
							break;
						case EInternalColumns.ExpiryDate:
							queryParam = oWIQuery.ExpiryDate;
							break;
						case EInternalColumns.SolutionDate:
							queryParam = oWIQuery.SolutionDate;
							break;
						case EInternalColumns.CurrentUserName:
							queryParam = oWIQuery.UserLoginName;
							break;
						case EInternalColumns.CurrentUserFullName:
							queryParam = oWIQuery.UserFullName;
							break;
						case EInternalColumns.UserLocation:
							queryParam = oWIQuery.UserLocation;
							break;
						default:
							queryParam = oWIQuery.RadNumber;
							break;
					}

					// An internal param that already carries a search gets a chained param instead
					// of being overwritten.
					if (queryParam.SearchType != ESearchType.Undefined && queryParam.ParameterType != EParamType.None)
					{
						if (queryParam.AdditionalFilterQueryParam == null)
						{
							queryParam.AdditionalFilterQueryParam = new List<CQueryParam>();
						}

						if (IsRequiredNewFilterParam(filterParam, queryParam) || filterParam.UseDisplayAttribAsFilter)
						{
							var additionalParam = new CQueryParam()
							{
								AttributePath = filterParam.Metadata.Xpath
							};

							additionalParam.AttributePath = queryParam.AttributePath;
							additionalParam.DisplayAttrib = queryParam.DisplayAttrib;
							additionalParam.UseDisplayAttribAsFilter = filterParam.UseDisplayAttribAsFilter;
							additionalParam.DataType = queryParam.DataType;

							queryParam.AdditionalFilterQueryParam.Add(additionalParam);
							queryParam = additionalParam;
						}
					}
					else
					{
						queryParam.UseDisplayAttribAsFilter = filterParam.UseDisplayAttribAsFilter;
					}

					// The customized filter attribute is set only once, so an earlier value is
					// kept.
					if (queryParam.CustomizedAttribFilter == null && filterAttribValue.Length > 0)
					{
						queryParam.CustomizedAttribFilter = filterAttribValue;
					}

					if (filterParam.IsCompositeFilter)
					{
						if (queryParam.CompositeFilter == null)
						{
							queryParam.CompositeFilter = new CompositeFilter
							{
								Attribute = filterAttribName,
								Value = new ArrayList()
							};
						}

						// Composite filter values accumulate across filter parameters on the same
						// column.
						queryParam.CompositeFilter.Value.AddRange(filterParam.Value);
					}
				}

				// Every filter the smart folder touches is flagged, including chained additional
				// params.
				queryParam.IsSmartInboxFilterParam = true;
				if (filterParam.IsRangeValue)
				{
					queryParam.ParameterType = EParamType.Range;

					// Populate the filter for the range
					queryParam.Add(new CFilterRange(queryParamBuilder.GetTypedValue(queryParam, filterParam.RangeValue.Item1), queryParamBuilder.GetTypedValue(queryParam, filterParam.RangeValue.Item2)));

					// Negative range
					queryParam.Include = filterParam.SearchType.Equals("between");
				}
				else
				{
					// Match all parameter types, since all SF could set empty/not empty because is a dateTime/numeric or decimal type
					queryParam.ParameterType = EParamType.Value;

					// Set search type 
					switch (filterParam.SearchType)
					{
						case "is-empty":
							// Numeric, date, time and display-attribute filters test for NULL,
							// because these types cannot hold an empty string. Text types test for
							// empty instead.
							queryParam.SearchType = (queryParam.DataType == EDataType.Int ||
													queryParam.DataType == EDataType.DateTime ||
													queryParam.DataType == EDataType.DateTime ||
													queryParam.DataType == EDataType.Time ||
													queryParam.DataType == EDataType.Numeric ||
													queryParam.DataType == EDataType.Currency ||
													queryParam.UseDisplayAttribAsFilter) ? ESearchType.NullFilter : ESearchType.EmptyFilter;
							break;
						case "is-not-empty":
							queryParam.SearchType = (queryParam.DataType == EDataType.Int ||
													queryParam.DataType == EDataType.DateTime ||
													queryParam.DataType == EDataType.DateTime ||
													queryParam.DataType == EDataType.Time ||
													queryParam.DataType == EDataType.Numeric ||
													queryParam.DataType == EDataType.Currency ||
													queryParam.UseDisplayAttribAsFilter) ? ESearchType.NullFilter : ESearchType.NotEmptyFilter;
							// Include is false for is-not-empty, which inverts the null test for
							// the types that use NullFilter.
							queryParam.Include = false;
							break;
						case "in":
						case "equals":
						case "not-in":
						case "not-equals":
							if (queryParam.UseDisplayAttribAsFilter)
							{
								queryParam.DisplayAttribFilterType = ESearchType.Exact;
							}
							else
							{
								queryParam.SearchType = ESearchType.Exact;
							}
							// Negated forms share the search type, and only Include tells the two
							// apart.
							queryParam.Include = filterParam.SearchType == "in" || filterParam.SearchType == "equals";
							break;
						case "starts-with":
						case "not-starts-with":
							if (queryParam.UseDisplayAttribAsFilter)
							{
								queryParam.DisplayAttribFilterType = ESearchType.Contains;
							}
							else
							{
								queryParam.SearchType = ESearchType.Contains;
							}
							queryParam.WildcardPosition = WildcardPosition.Initial;
							queryParam.Include = filterParam.SearchType == "starts-with";
							break;
						case "ends-with":
						case "not-ends-with":
							if (queryParam.UseDisplayAttribAsFilter)
							{
								queryParam.DisplayAttribFilterType = ESearchType.Contains;
							}
							else
							{
								queryParam.SearchType = ESearchType.Contains;
							}
							queryParam.WildcardPosition = WildcardPosition.Ending;
							queryParam.Include = filterParam.SearchType == "ends-with";
							break;
						case "contains":
						case "not-contains":
							if (queryParam.UseDisplayAttribAsFilter)
							{
								queryParam.DisplayAttribFilterType = ESearchType.Contains;
							}
							else
							{
								queryParam.SearchType = ESearchType.Contains;
							}
							queryParam.WildcardPosition = WildcardPosition.Both;
							queryParam.Include = filterParam.SearchType == "contains";
							break;
						case "greater-than":
							queryParam.SearchType = ESearchType.GreaterThan;
							break;
						case "greater-than-or-equals":
							queryParam.SearchType = ESearchType.GreaterOrEqual;
							break;
						case "less-than":
							queryParam.SearchType = ESearchType.LessThan;
							break;
						case "less-than-or-equals":
							queryParam.SearchType = ESearchType.LessOrEqual;
							break;
						case "on":
							queryParam.SearchType = ESearchType.Exact;
							break;
						default:
							break;
					}

					// Composite filters already received their values above, so the plain value
					// list is skipped for them.
					if (!filterParam.IsCompositeFilter)
					{
						foreach (var filterValue in filterParam.Value)
						{
							if (queryParam.UseDisplayAttribAsFilter || queryParam.CustomizedAttribFilter?.Length > 0)
							{
								if (queryParam.DisplayAttribFilterValue == null)
								{
									queryParam.DisplayAttribFilterValue = new ArrayList();
								}

								// Display-attribute values are de-duplicated. Typed values below
								// are not.
								if (!queryParam.DisplayAttribFilterValue.Contains(filterValue))
								{
									queryParam.DisplayAttribFilterValue.Add(filterValue);
								}
							}
							else
							{
								// A null filter value is passed on as a null entry rather than
								// skipped.
								queryParam.Add(filterValue != null ? queryParamBuilder.GetTypedValue(queryParam, filterValue.ToString()) : null);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Determines whether is required new filter param.
		/// </summary>
		/// <param name="filterParam">The filter param.</param>
		/// <param name="queryParam">The query param.</param>
		/// <returns>True when new filter is required.</returns>
		private bool IsRequiredNewFilterParam(FilterParameter filterParam, CQueryParam queryParam)
		{
			// An existing exact "in" param can absorb more "in" values, and likewise for "not-in".
			// Any other combination needs a separate chained param.
			if (filterParam.SearchType == "in" && queryParam.SearchType == ESearchType.Exact && queryParam.Include)
			{
				return false;
			}

			if (filterParam.SearchType == "not-in" && queryParam.SearchType == ESearchType.Exact && !queryParam.Include)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Configures the customized column.
		/// </summary>
		/// <param name="oWIQuery">The workItem query.</param>
		/// <param name="customColumn">The custom column.</param>
		/// <param name="customizedColumnResult">The customized column result.</param>
		/// <param name="iOutputOrder">The OutputOrder</param>
		/// <param name="iCount">The counter.</param>
		/// <param name="iAuxiliarOutputOrder">The auxiliar OutputOrder.</param>
		/// <param name="sorted">if set to <c>true</c> [sorted].</param>
		/// <param name="rootEntity">The rootEntity.</param>
		/// <param name="sfColumn">The SmartInboxColumn Customization.</param>
		/// <param name="sortInfo">The sortInfo.</param>
		private void ConfigureCustomizedColumn(CWorkItemQuery oWIQuery, CustomColumn customColumn, CustomizedColumnResult customizedColumnResult, ref int iOutputOrder, ref int iCount, ref int iAuxiliarOutputOrder, ref bool sorted, int rootEntity, SmartInboxColumn sfColumn = null, Tuple<string, int> sortInfo = null)
		{
			// In the context of smart folder, the order must be reset each time, due to "the loop" with different process
			if (sfColumn != null)
			{
				// A smart folder fixes each column's position from its own Order rather than from
				// the running counter.
				iOutputOrder = sfColumn.Order;
			}

			// Add the quecount of the application columns for the base set of columns
			iOutputOrder = oWIQuery.IsSubProcess ? iOutputOrder + 3 : iOutputOrder;

			string displayName = this.ResolveMultilanguage(customColumn, customizedColumnResult);

			int defaultDataType = 0;
			string decodeValue = customizedColumnResult.DisplayName;
			string idAttribute = "0";

			// Generate output parameters for each column
			if (customizedColumnResult.InternalColumn != null)
			{
				// For internal columns
				this.ConfigureInternalColumn(oWIQuery, (EInternalColumns)customizedColumnResult.InternalColumn, iOutputOrder, ref iCount, false, displayName);
				// Internal columns reuse the query's built-in params and add no entity param.
				return;
			}

			if (customizedColumnResult.Attribute != null)
			{
				// Get attribDescription and the datatype
				var attrVO = this._bACEntityManagerUtilServices.GetAttribByXPath(customizedColumnResult.Attribute.ContextEntity.Value, customizedColumnResult.Attribute.Xpath);
				defaultDataType = attrVO.AttributeTypeInt;

				CEntity entity = attrVO.RelatedEntity != null ? (CEntity)attrVO.RelatedEntity : null;
				// For a normalized related entity, the column shows the entity's display attribute
				// instead of its key. For example, "Customer" becomes "Customer." followed by that
				// entity's display attribute name.
				if (entity != null && entity.Id > 0 && entity.Type == Prirenor.Interfaces.Entities.EntityType.NORMAL)
				{
					decodeValue = customizedColumnResult.Attribute.Xpath + "." + entity.DisplayAttrib;
				}
				else
				{
					decodeValue = customizedColumnResult.Attribute.Xpath;
				}

				idAttribute = attrVO.Id.ToString();
			}
			else if (customizedColumnResult.InternalColumn == null && customizedColumnResult.Attribute == null)
			{
				// Guid attribute
				DefinitionJson guidAttribute = this._webAppPolicyManager.GetDefinition(customizedColumnResult.VocabularyDefinition.Value);
				// DataType.Value and VocabularyDefinition.Value throw InvalidOperationException
				// when they are unset.
				defaultDataType = (int)guidAttribute.DataType.Value;
				decodeValue = guidAttribute.XPath.Xpath;

				CAttribute vocabularyAttribute = GetAttrib(guidAttribute);
				// Without a resolved attribute, the column position is used as the attribute id.
				// For example, order 4 with count 2 gives "6".
				idAttribute = vocabularyAttribute != null ? vocabularyAttribute.Id.ToString() : (iOutputOrder + iCount).ToString();
			}

			var queryParam = oWIQuery.SetEntityParamForOutput(
				decodeValue,
				(short)(iOutputOrder + iCount),
				defaultDataType,
				rootEntity,
				ref iAuxiliarOutputOrder,
				sfColumn != null ? false : true);

			queryParam.ColumnHeader = displayName;
			queryParam.AttributeId = idAttribute;

			if (sfColumn != null)
			{
				queryParam.RootEntityId = rootEntity;
				queryParam.IsMixedColumn = sfColumn.IsMixedColumn;
				queryParam.InternalAlias = sfColumn.Name;

				// Validate potential sortInfo object  
				if (sortInfo != null)
				{
					// The sorted flag makes only the first column named in SortInfo take the sort.
					// Item2 is read as a boolean: non-zero means ascending.
					if (!sorted && sfColumn.Name.Equals(sortInfo.Item1))
					{
						oWIQuery.idCase.SortOrder = 0;
						queryParam.SortOrder = 100;
						queryParam.SortAscending = Convert.ToBoolean(sortInfo.Item2);
						sorted = true;
					}
				}
				else
				{
					if (sfColumn.IsSortColumn)
					{
						oWIQuery.idCase.SortOrder = 0;
						queryParam.SortOrder = 100;
						queryParam.SortAscending = sfColumn.IsSortAscending;
					}
				}
			}
		}

		/// <summary>
		/// Configures the internal column.
		/// </summary>
		/// <param name="oWIQuery">The workItem query.</param>
		/// <param name="internalColumn">The internal column.</param>
		/// <param name="outputOrder">The order.</param>
		/// <param name="iCount">The count.</param>
		/// <param name="includeAlias">Include alias in query param.</param>
		/// <param name="displayName">The display name.</param>
		/// <returns>The query param of internal attributes.</returns>
		private CQueryParam ConfigureInternalColumn(CWorkItemQuery oWIQuery, EInternalColumns internalColumn, int outputOrder, ref int iCount, bool includeAlias, string displayName = null)
		{
			CQueryParam aux = null;
			switch (internalColumn)
			{
				case EInternalColumns.UserLocation:
					oWIQuery.UserLocation.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.UserLocation.InternalAlias = EInternalColumns.UserLocation.ToString();
					}

					// Verify if this column is not showed, create a description "UserLocation"
					if (displayName != null)
					{
						oWIQuery.UserLocation.ColumnHeader = displayName;
					}

					aux = oWIQuery.UserLocation;
					break;

				case EInternalColumns.CurrentUserFullName:
					oWIQuery.UserFullName.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.UserFullName.InternalAlias = EInternalColumns.CurrentUserFullName.ToString();
					}

					// Verify if this column is not showed, create a description "UserFullName"
					if (displayName != null)
					{
						oWIQuery.UserFullName.ColumnHeader = displayName;
					}

					aux = oWIQuery.UserFullName;
					break;

				case EInternalColumns.CurrentUserName:
					oWIQuery.UserLoginName.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.UserLoginName.InternalAlias = EInternalColumns.CurrentUserName.ToString();
					}

					// Verify if this column is not showed, create a description "UserLoginName"
					if (displayName != null)
					{
						oWIQuery.UserLoginName.ColumnHeader = displayName;
					}

					aux = oWIQuery.UserLoginName;
					break;

				case EInternalColumns.GraphicQuery:
					// QueryGraphic only turns on the graphic column and returns null.
					oWIQuery.ShowGraphicQueryColumn = true;
					break;

				case EInternalColumns.SolutionDate:
					oWIQuery.SolutionDate.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.SolutionDate.InternalAlias = EInternalColumns.SolutionDate.ToString();
					}

					// Verify if this column is not showed, create a description, "SolutionDate"
					if (displayName != null)
					{
						oWIQuery.SolutionDate.ColumnHeader = displayName;
					}

					aux = oWIQuery.SolutionDate;
					break;

				case EInternalColumns.ExpiryDate:
					oWIQuery.ExpiryDate.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.ExpiryDate.InternalAlias = EInternalColumns.ExpiryDate.ToString();
					}

					// Verify if this column is not showed, create a description, "ExpiryDate"
					if (displayName != null)
					{
						oWIQuery.ExpiryDate.ColumnHeader = displayName;
					}

					aux = oWIQuery.ExpiryDate;
					break;

				case EInternalColumns.CreationDate:
					oWIQuery.CreationDate.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.CreationDate.InternalAlias = EInternalColumns.CreationDate.ToString();
					}

					// Verify if this column is not showed, create a description, "CreationDate"
					if (displayName != null)
					{
						oWIQuery.CreationDate.ColumnHeader = displayName;
					}

					aux = oWIQuery.CreationDate;
					break;

				case EInternalColumns.idTask:
					// idTask ignores iCount. In MyTasks the counter is raised so that
					// UserLoginName sits right after it and later columns shift by one. For
					// example, order 4 with count 2 puts idTask at 4 and UserLoginName at 7.
					oWIQuery.idTask.OutputOrder = (short)outputOrder;

					if (includeAlias)
					{
						oWIQuery.idTask.InternalAlias = EInternalColumns.idTask.ToString();
					}

					// Verify if this column is not showed, create a description, "idProcess"
					if (displayName != null)
					{
						oWIQuery.idTask.ColumnHeader = displayName;
					}

					aux = oWIQuery.idTask;

					// Add user to end of query, if this option is selected 
					if (oWIQuery.QuerySearchType == EQuerySearchType.MyTasks)
					{
						iCount += 1;
						oWIQuery.UserLoginName.OutputOrder = (short)(outputOrder + iCount);
					}

					break;

				case EInternalColumns.idWFClass:
					oWIQuery.idWFClass.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.idWFClass.InternalAlias = EInternalColumns.idWFClass.ToString();
					}

					// Verify if this column is not showed, create a description, "idWFClass"
					if (displayName != null)
					{
						oWIQuery.idWFClass.ColumnHeader = displayName;
					}

					aux = oWIQuery.idWFClass;
					break;

				case EInternalColumns.idCategory:
					oWIQuery.idCategory.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.idCategory.InternalAlias = EInternalColumns.idCategory.ToString();
					}

					// Verify if this column is not showed, create a description, "idProcessType"
					if (displayName != null)
					{
						oWIQuery.idCategory.ColumnHeader = displayName;
					}

					aux = oWIQuery.idCategory;
					break;

				case EInternalColumns.RadNumber:
					oWIQuery.RadNumber.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.RadNumber.InternalAlias = EInternalColumns.RadNumber.ToString();
					}

					// Verify if this column is not showed, create a description, "idCase"
					if (displayName != null)
					{
						oWIQuery.RadNumber.ColumnHeader = displayName;
					}

					aux = oWIQuery.RadNumber;
					break;

				case EInternalColumns.TaskState:
					oWIQuery.TaskState.OutputOrder = (short)(outputOrder + iCount);

					if (includeAlias)
					{
						oWIQuery.TaskState.InternalAlias = EInternalColumns.TaskState.ToString();
					}

					// Verify if this column is not showed, create a description, "TaskState"
					if (displayName != null)
					{
						oWIQuery.TaskState.ColumnHeader = displayName;
					}

					aux = oWIQuery.TaskState;
					break;
			}

			return aux;
		}

		/// <summary>
		/// Gets the attribute.
		/// </summary>
		/// <param name="definition">The definition.</param>
		/// <returns>The obj attrib.</returns>
		private PrireNor.EntityManager.CAttribute GetAttrib(DefinitionJson definition)
		{
			try
			{
				CAttribute result = null;

				Guid conextEntity = definition.XPath.ContextEntity.Value;
				// An empty context entity yields null without a lookup. Any lookup exception is
				// also turned into null.
				if (conextEntity != Guid.Empty)
				{
					BACEntityManagerUtil.TryGetEMAttXPath(CEntityManager.GetEntity(conextEntity), definition.XPath.Xpath, out result);
				}

				return result;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Use to know if system take default columns for subprocess level
		/// </summary>
		/// <param name="returnValue">The return value</param>
		/// <returns>true or false</returns>
		private bool UseDefaultColumnSubProcess(CustomColumn returnValue)
		{
			// An empty or missing subprocess list counts as using the default columns, the same as
			// the flag.
			if ((returnValue.SubprocessColumns == null || returnValue.SubprocessColumns.Count <= 0)
					|| returnValue.UseDefaultForSubprocesses)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Use to know if system take default columns for process level
		/// </summary>
		/// <param name="returnValue">The return value</param>
		/// <returns>true or false</returns>
		private bool UseDefaultColumnProcess(CustomColumn returnValue)
		{
			// An empty or missing column list counts as using the default columns, the same as the
			// flag.
			if ((returnValue.Columns == null || returnValue.Columns.Count <= 0)
				|| returnValue.UseDefault)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the attribute a customized column result points to, from its context entity and xpath.
		/// </summary>
		/// <param name="customizedColumn">The customized column result.</param>
		/// <returns>The attribute.</returns>
		public CAttribute GetAttribute(CustomizedColumnResult customizedColumn)
		{
			return this.GetAttribute(customizedColumn.Attribute.Xpath, CEntityManager.GetEntity(customizedColumn.Attribute.ContextEntity.Value));
		}

		/// <summary>
		/// Gets the attribute.
		/// </summary>
		/// <param name="xpath">xpath from customized column result</param>
		/// <param name="entity">Entity attribute.</param>
		/// <returns>The attribute.</returns>
		private CAttribute GetAttribute(string xpath, CEntity entity)
		{
			CAttribute attrib = null;

			string attribute = string.Empty;
			// A dotted xpath is resolved one segment at a time through related entities. For
			// example, "a.b.c" finds "a", then resolves "b.c" on a's related entity.
			var is2Levels = xpath.IndexOf(".") == -1 ? false : true;
			if (is2Levels)
			{
				// Get the attribute name searching from the left to right
				attribute = xpath.Substring(0, xpath.IndexOf("."));

				// Remove the attribute from the xpath
				xpath = xpath.Remove(0, attribute.Length + 1);
			}
			else
			{
				attribute = xpath;
			}

			attrib = CEntityManager.GetAttribute(entity, attribute);

			// An unknown segment throws rather than returning null.
			if (UtilCommons.IsNull(attrib))
			{
				// ENTITY_ATTRIB_NOT_FOUND=Attribute '{0}' not found.
				throw new System.Exception(string.Format("Attribute '{0}' not found.", attribute));
			}

			// The recursion continues only when the attribute points to a related entity.
			// Otherwise the remaining segments are ignored.
			if ((attrib.IdRelatedEntity > 0) && is2Levels)
			{
				attrib = this.GetAttribute(xpath, attrib.RelatedEntity);
			}

			return attrib;
		}

		/// <summary>
		/// The GetCustomColumnByParentId.
		/// </summary>
		/// <param name="guid">The guid.</param>
		/// <returns>The <see cref="List{CustomColumn}"/>.</returns>
		private List<CustomColumn> GetCustomColumnByParentId(Guid guid)
		{
			// This key has an underscore after the prefix and uses the request-scoped cache. It is
			// distinct from the keys of the prefixed overload.
			string cacheKey = string.Format("{0}_CustomColumns_{1}", CWorkPortal.pfxPrirenor, guid.ToString());
			List<CustomColumn> customColumns = _cacheManager.GetData<List<CustomColumn>>("RCLS", cacheKey);

			if (customColumns == null)
			{
				customColumns = _metadataManager.GetByParentId<CustomColumn>(guid, LoadType.FullLoad);
				_cacheManager.Add("RCLS", cacheKey, customColumns);
			}

			return customColumns;
		}

		/// <summary>
		/// The GetCustomColumnByParentId.
		/// </summary>
		/// <param name="parentId">The parentId.</param>
		/// <param name="prefix">The prefix.</param>
		/// <returns>The <see cref="List{CustomColumn}"/>.</returns>
		private List<CustomColumn> GetCustomColumnByParentId(Guid parentId, string prefix)
		{
			string cacheKey = string.Format("{0}CustomColumns_{1}", prefix, parentId);
			// The prefixed overload uses the process-wide global cache, so entries are shared
			// across requests.
			var customColumns = (List<CustomColumn>)CCacheManager.GlobalCache.GetData("RCLS", cacheKey);

			if (customColumns == null)
			{
				// A missing definition is cached as an empty list, so a miss is not fetched again.
				customColumns = _metadataManager.GetByParentId<CustomColumn>(parentId, LoadType.FullLoad) ?? new List<CustomColumn>();
				CCacheManager.GlobalCache.Add("RCLS", cacheKey, customColumns);
			}

			return customColumns;
		}

		/// <summary>
		/// The GetApplicationCustomizedResult.
		/// </summary>
		/// <param name="idApplication">The idApplication.</param>
		/// <returns>The <see cref="CustomColumn"/>.</returns>
		private CustomColumn GetApplicationCustomizedResult(int idApplication)
		{
			CustomColumn customColumn = null;
			try
			{
				var guidApplication = CApplicationUtils.GetObjectID("APPLICATION", "guidApplication", "idApplication", idApplication);

				if (guidApplication != null)
				{
					// This is keyed by application guid without a prefix, and it uses the request
					// cache.
					customColumn = this.GetCustomColumnByParentId(new Guid(guidApplication.ToString())).FirstOrDefault();

					if (customColumn != null && customColumn.UseDefault)
					{
						customColumn = this.GetCustomColumn();
					}
				}
			}
			catch (Exception e)
			{
				// Get the exact message on localization
				throw e;
			}

			return customColumn;
		}

		/// <summary>
		/// Gets the application customized result.
		/// </summary>
		/// <param name="applicationGuid">The application unique identifier.</param>
		/// <returns>The CustomColumn.</returns>
		private CustomColumn GetApplicationCustomizedResult(Guid applicationGuid)
		{
			try
			{
				var customColumn = this.GetCustomColumnByParentId(applicationGuid).FirstOrDefault();

				if (customColumn != null && customColumn.UseDefault)
				{
					customColumn = this.GetCustomColumn();
				}

				return customColumn;
			}
			catch (Exception e)
			{
				throw e;
			}
		}

		/// <summary>
		/// Gets the application or sub process customized result.
		/// </summary>
		/// <param name="guidApplicationOrSubProcess">The unique identifier application ide or sub process.</param>
		/// <returns>The custom column.</returns>
		private CustomColumn GetApplicationOrSubProcessCustomizedResult(Guid guidApplicationOrSubProcess)
		{
			CustomColumn customColumn = null;
			try
			{
				customColumn = this.GetCustomColumnByParentId(guidApplicationOrSubProcess, CWorkPortal.pfxSubProcess).FirstOrDefault();
			}
			catch (Exception e)
			{
				throw e;
			}

			return customColumn;
		}

		/// <summary>
		/// Gets the process and app customized result
		/// </summary>
		/// <param name="wfClassGuid">The wf class guid.</param>
		/// <returns>The <see cref="CustomColumn">Customized Column</see>.</returns>
		private CustomColumn GetProcessAndAppCustomizedResult(Guid wfClassGuid)
		{
			// The merged result has its own key, so it never replaces the plain process entry.
			string cacheIdentifer = CWorkPortal.pfxApplication + "_" + CWorkPortal.pfxProcess + wfClassGuid.ToString();

			CustomColumn customColumn = _cacheManager.GetData<CustomColumn>("RCLS", cacheIdentifer);

			if (customColumn == null)
			{
				try
				{
					var result = this.GetCustomColumnByParentId(wfClassGuid, CWorkPortal.pfxProcess);
					if (!UtilCommons.IsNull(result) && result.Count > 0)
					{
						customColumn = result.First();
						if (customColumn.UseDefault)
						{
							customColumn = this.GetApplicationCustomizedResult(CApplicationUtils.GetProcessApplication(wfClassGuid));
						}
						else
						{
							// A new CustomColumn and list are built, so adding application columns
							// leaves the cached process definition unchanged.
							var mergedColumns = new List<CustomizedColumnResult>();
							if (customColumn.Columns != null)
							{
								mergedColumns.AddRange(customColumn.Columns);
							}

							customColumn = new CustomColumn() { Id = customColumn.Id, UseDefault = customColumn.UseDefault, Columns = mergedColumns };

							// Check whether there are attributes in the app, but are missing in the process
							var processAppColumns = this.GetApplicationCustomizedResult(CApplicationUtils.GetProcessApplication(wfClassGuid));
							if (processAppColumns?.Columns != null)
							{
								foreach (var col in processAppColumns.Columns)
								{
									// If the attribute is not a InternalColumn  add it to the CustomColumnList
									if (col.Attribute != null)
									{
										// Look into the user columns, in case it was not found it must be added to the customColumn
										if (!customColumn.Columns.Exists(obj => obj.Attribute != null && obj.Attribute.Xpath == col.Attribute.Xpath))
										{
											customColumn.Columns.Add(col);
										}
									}
									else
									{
										// Look into the user columns, in case it was not found it must be added to the customColumn
										// If column is Internal Column
										if (col.InternalColumn != null)
										{
											if (!customColumn.Columns.Exists(obj => obj.InternalColumn != null && obj.InternalColumn == col.InternalColumn))
											{
												customColumn.Columns.Add(col);
											}
										}
										else if (!customColumn.Columns.Exists(obj => obj.VocabularyDefinition != null && obj.VocabularyDefinition == col.VocabularyDefinition))
										{
											customColumn.Columns.Add(col);
										}
									}
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					throw e;
				}

				if (!UtilCommons.IsNull(customColumn))
				{
					_cacheManager.Add("RCLS", cacheIdentifer, customColumn);
				}
			}

			return customColumn;
		}
	}
}
