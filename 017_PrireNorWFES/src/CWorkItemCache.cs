using System.Data;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

using Prirenor.DA;
using Prirenor.DA.Defs;
using Prirenor.BusinessEntities;
using Prirenor.UtilCommon;



namespace PrireNor.WFES 
{
    /// <summary>
    /// In-memory table of the work items of one case, filled from VWBA_WFE_WORKITEM and keyed by
    /// idWorkItem. Every lookup runs a DataTable filter expression against this table, so results
    /// reflect only what was loaded or added here, not later database changes.
    /// </summary>
    public class CWorkItemCache
    {
        /// <summary>
        /// Never null once a constructor has returned, because createDataTable always assigns it;
        /// the null check in Count only matters during construction.
        /// </summary>
        private DataTable dtWorkItems;

        public int Count
        { 
            get
            {
                if (dtWorkItems != null)
                {
                    return this.dtWorkItems.Rows.Count;
                }
                return 0;
            }
        }
        
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="threadId">Thread Id</param>
		/// <param name="iProcId">Case Id</param>
		public CWorkItemCache(int threadId, int iProcId)
		{          
            // Loads the rows of case iProcId from the database and adds no extra item.
            this.constructor(threadId, null, iProcId);
		}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="threadId">Thread Id</param>
        /// <param name="workItem">Work item</param>
        public CWorkItemCache(int threadId, CWorkItem workItem)
        {
            // The case id is taken from workItem.Process, so a work item without a process fails
            // here before any query runs. The item is then merged over the loaded rows, so its
            // in-memory values win over the stored ones.
            this.constructor(threadId, workItem, workItem.Process.Id);
        }

        /// <summary>
        /// Set up
        /// </summary>
        /// <param name="threadId">Thread Id</param>
        /// <param name="workItem">Work item</param>
        private void constructor(int threadId, CWorkItem workItem, int iProcId)
        {
            // The table is loaded before the primary key is set, so duplicate idWorkItem values
            // coming back from the query would make the next line throw.
            this.dtWorkItems = this.createDataTable(iProcId);
			// This key is what lets add(DataRow) use Rows.Find, and it makes Rows.Add throw on a
			// duplicate id instead of keeping two rows for one item.
			this.dtWorkItems.PrimaryKey = new DataColumn[] { this.dtWorkItems.Columns["idWorkItem"] };
            if (workItem != null)
                this.add(workItem);
        }

        /// <summary>
        /// Create empty data table
        /// </summary>
        /// <returns>Data table</returns>		
        private DataTable createDataTable(int iProcId)
		{
			// One provider per load, disposed at the end of the using block; the returned
			// DataTable stays usable after the provider is disposed.
			using(IDataProvider iDataProvider = CDataServiceFactory.getDatabaseFactory().createDataProvider(CConfiguration.DefaultConfiguration))
			{	
                // The columns wiExtDuration and wiExtEstimatedSolutionDate are only selected when
                // extended duration is supported. Every writer below reads or writes them behind
                // the same flag, because the columns do not exist in the table otherwise. The lock
                // hint is taken from the provider's database properties, so the text stays valid
                // for each supported database.
                string sQuery = "SELECT " +
								"idWorkItem, " +
								"idCase, " +
								"idTask, " +
								"idWorkItemState, " +
								"wiEntryDate, " +
								"wiDuration, " +
								"wiEstimatedSolutionDate, " +
                                "idParentWorkItem, " + 
                                "wiSubProcMICurrCount, " +
                                "wiSubProcMICountToWaitFor, " +
                                "wiMultiInstanceEnded, " +
                                "idDeferredByWorkItem, " +
                                "idWorkItemScope, " +
                                "wiParentMIId, " +
                                "guidWorkitem " +
                                (CWorkflowManager.WfManager.IIfExtendedDurationSupported(" , wiExtDuration" +
                                                                              ", wiExtEstimatedSolutionDate ", "")) +
                                ", guidActivity" +
                                ", guidAdhocTask" + 
								", isShared " +
								" FROM VWBA_WFE_WORKITEM WORKITEM " + iDataProvider.DatabaseProperties.SelectWithNoLock +  
								" where idCase = @idCase";
			

				// The case id is bound as a parameter, never concatenated, unlike the in-memory
				// filter strings used below.
				iDataProvider.AddParameter("@idCase", EDataType.Int, 0, iProcId);
			
				return iDataProvider.RunQuery(sQuery, "WI").Tables["WI"];
			}
		}

        /// <summary>
        /// Add a work item into the cache
        /// </summary>
        /// <param name="workItem">Work item</param>
        public void add(CWorkItem workItem)
        {
            // The id is formatted into a filter expression; being a long, it cannot change the
            // shape of the expression.
            DataRow[] drs = this.dtWorkItems.Select("idWorkItem = " + workItem.Id);
            if (drs.Length > 0)
            {
                // An existing row is overwritten field by field. Guid.Empty is passed as
                // guidActivity, and updateRow skips an empty guid, so the row keeps the activity
                // guid it already has.
                this.updateRow(drs[0], workItem.Id, workItem.Process.Id,
                          workItem.Task.Id, (int)workItem.WorkItemState, workItem.EntryDate, workItem.Duration,
                          workItem.EstimatedSolutionDate, workItem.ParentWorkItemId, workItem.MultiInstanceCurrentCount, 
                          workItem.MultiInstanceCountToWaitFor, workItem.MultiInstanceEnded,
                          workItem.DeferredByWorkItemId, workItem.ExtendedEstimatedDuration, workItem.ExtendedEstimatedSolutionDate,
                          workItem.IdScope, workItem.ParentMultiInstanceWorkItemId, Guid.Empty,
                          workItem.Task.IdAdhocTask);
            }
            else
            {
                // A new row from a work item stores Guid.Empty as its activity guid, because
                // CWorkItem supplies none here.
                this.addRow(workItem.Id, workItem.Process.Id,
                          workItem.Task.Id, (int)workItem.WorkItemState, workItem.EntryDate, workItem.Duration,
                          workItem.EstimatedSolutionDate, workItem.ParentWorkItemId, workItem.MultiInstanceCurrentCount, 
                          workItem.MultiInstanceCountToWaitFor, workItem.MultiInstanceEnded, 
                          workItem.DeferredByWorkItemId, workItem.ExtendedEstimatedDuration, workItem.ExtendedEstimatedSolutionDate,
                          workItem.IdScope,   
                          workItem.ParentMultiInstanceWorkItemId, Guid.Empty, workItem.Task.IdAdhocTask);
            }
        }  

        /// <summary>
        /// Add data table into the cache
        /// </summary>
        /// <param name="dtNewWorkItems">Work items data table.</param>
        public void add(DataTable dtNewWorkItems)
        {
            // Suspends notifications, index maintenance and constraints while the batch is merged.
            // EndLoadData re-checks them, so a violation surfaces there rather than on the row
            // that caused it.
            this.dtWorkItems.BeginLoadData();
            foreach (DataRow dr in dtNewWorkItems.Rows)
                this.add(dr);
            this.dtWorkItems.EndLoadData();
        }

        /// <summary>
        /// Add a row into the cache
        /// </summary>
        /// <param name="drWorkItem">Work item row</param>
        public void add(DataRow drWorkItem)
        {
            // Find relies on the primary key set in the constructor. The incoming row must have
            // the same column names as the query above, including the extended duration columns
            // when that feature is on, or the indexers below throw.
            DataRow wi = this.dtWorkItems.Rows.Find(drWorkItem["idWorkItem"]);
            if (wi != null)
            {
                // wiEntryDate goes through Convert.ToDateTime, unlike the other nullable columns,
                // so a DBNull entry date throws instead of getting a default.
                this.updateRow(wi, 
                            System.Convert.ToInt64(drWorkItem["idWorkItem"]), 
                            UtilCommons.NullToInt(drWorkItem["idCase"], 0),
                            UtilCommons.NullToInt(drWorkItem["idTask"], 0),
                            UtilCommons.NullToInt(drWorkItem["idWorkItemState"], 0),
                            System.Convert.ToDateTime(drWorkItem["wiEntryDate"]),
                            UtilCommons.NullToInt(drWorkItem["wiDuration"], 0),
                            UtilCommons.NullToDateTime(drWorkItem["wiEstimatedSolutionDate"]),
                            UtilCommons.NullToLong(drWorkItem["idParentWorkItem"], 0),
                            UtilCommons.NullToInt(drWorkItem["wiSubProcMICurrCount"], 0),
                            UtilCommons.NullToInt(drWorkItem["wiSubProcMICountToWaitFor"], 0),
                            UtilCommons.NullToInt(drWorkItem["wiMultiInstanceEnded"], 0),
                            UtilCommons.NullToLong(drWorkItem["idDeferredByWorkItem"], 0),
                            CWorkflowManager.WfManager.ExtendedDurationSupported
                                ? UtilCommons.NullToInt(drWorkItem["wiExtDuration"], 0)
                                : 0,
                            CWorkflowManager.WfManager.ExtendedDurationSupported
                                ? UtilCommons.NullToDateTime(drWorkItem["wiExtEstimatedSolutionDate"])
                                : DateTime.MinValue,
                            UtilCommons.NullToLong(drWorkItem["idWorkItemScope"], 0),
                            UtilCommons.NullToLong(drWorkItem["wiParentMIId"], 0),
                            UtilCommons.NullToGuid(drWorkItem["guidActivity"]),
                            UtilCommons.NullToGuid(drWorkItem["guidAdhocTask"])
                     );
            }
            else
            {
                // The id falls back to 0 here when it is null, while the update branch uses
                // Convert.ToInt64. Find with a DBNull key matches no row, so a row without an id
                // always lands in this branch.
                this.addRow(UtilCommons.NullToLong(drWorkItem["idWorkItem"], 0),
                            UtilCommons.NullToInt(drWorkItem["idCase"], 0),
                            UtilCommons.NullToInt(drWorkItem["idTask"], 0),
                            UtilCommons.NullToInt(drWorkItem["idWorkItemState"], 0),
                            System.Convert.ToDateTime(drWorkItem["wiEntryDate"]),
                            UtilCommons.NullToInt(drWorkItem["wiDuration"], 0),
                            UtilCommons.NullToDateTime(drWorkItem["wiEstimatedSolutionDate"]),
                            UtilCommons.NullToLong(drWorkItem["idParentWorkItem"], 0),
                            UtilCommons.NullToInt(drWorkItem["wiSubProcMICurrCount"], 0),
                            UtilCommons.NullToInt(drWorkItem["wiSubProcMICountToWaitFor"], 0),
                            UtilCommons.NullToInt(drWorkItem["wiMultiInstanceEnded"], 0),
                            UtilCommons.NullToLong(drWorkItem["idDeferredByWorkItem"], 0),
                            CWorkflowManager.WfManager.ExtendedDurationSupported 
                                ? UtilCommons.NullToInt(drWorkItem["wiExtDuration"],0) 
                                : 0,
                            CWorkflowManager.WfManager.ExtendedDurationSupported
                                ? UtilCommons.NullToDateTime(drWorkItem["wiExtEstimatedSolutionDate"])
                                : DateTime.MinValue,
                            UtilCommons.NullToLong(drWorkItem["idWorkItemScope"], 0),
                            UtilCommons.NullToLong(drWorkItem["wiParentMIId"], 0),
                            UtilCommons.NullToGuid(drWorkItem["guidActivity"]),
                            UtilCommons.NullToGuid(drWorkItem["guidAdhocTask"]));
            }
        }

        /// <summary>
        /// Add a row
        /// </summary>
        /// <param name="idWorkitem">Work item id</param>
        /// <param name="iCaseId">Case id</param>
        /// <param name="iTaskId">Task id</param>
        /// <param name="iWorkItemState">Work item state</param>
        /// <param name="dtEntryDate">Time</param>
        /// <param name="iDuration">Work Item Duration</param>
        /// <param name="dtEstimatedSolutionDate">Estimated date</param>
        /// <param name="idParentWorkitem">Parent Work item Id</param>
        /// <param name="iMultiInstanceCurrentCount">Number of completed child activities</param>
        /// <param name="iMultiInstanceCountToWaitFor">Number of child Activities</param>
        /// <param name="iMultiInstanceEnded">Counter to end de Multiple activity</param>
        /// <param name="idDeferredByWorkItem">Deferred by trigger workitem ID. In this case this rols works
        /// as PreviousWorkItemId in a deferred choice trigger context.</param>
        /// <param name="iExtendedEstimatedDuration">Extended duration computation</param>
        /// <param name="dtExtendedEstimatedSolutionDate">Extended estimated solution date</param>
        /// <param name="idWorkItemScope">The work item scope</param>
        /// <param name="idParentMultiInstanceWorkItem">The parent multiinstance work item</param>
        /// <param name="guidActivity">Guid activity</param>
        private void addRow(long idWorkitem, int iCaseId, int iTaskId, int iWorkItemState, DateTime dtEntryDate, 
                                   int iDuration, DateTime dtEstimatedSolutionDate, long idParentWorkitem, 
                                   int iMultiInstanceCurrentCount, int iMultiInstanceCountToWaitFor, int iMultiInstanceEnded, 
                                   long idDeferredByWorkItem, int iExtendedEstimatedDuration, DateTime dtExtendedEstimatedSolutionDate, 
                                   long idWorkItemScope, long idParentMultiInstanceWorkItem, Guid guidActivity, Guid? 
                                   guidAdhocTask)
        {
            // A null guidAdhocTask becomes DBNull, so filters on guidAdhocTask never match that
            // row.
            DataRow dr = this.dtWorkItems.NewRow();
            dr["idWorkItem"] = idWorkitem;
            dr["idCase"] = iCaseId;
            dr["idTask"] = iTaskId;
            dr["idWorkItemState"] = iWorkItemState;
            dr["wiEntryDate"] = dtEntryDate;
            dr["wiDuration"] = iDuration;
            dr["wiEstimatedSolutionDate"] = dtEstimatedSolutionDate;
            dr["idParentWorkItem"] = idParentWorkitem;
            dr["wiSubProcMICurrCount"] = iMultiInstanceCurrentCount;
            dr["wiSubProcMICountToWaitFor"] = iMultiInstanceCountToWaitFor;
            dr["wiMultiInstanceEnded"] = iMultiInstanceEnded;
            // When extended duration is unsupported, the two extended columns are left unset,
            // because they are absent from the table and writing them would throw.
            dr["idDeferredByWorkItem"] = idDeferredByWorkItem;
            
            // To avoid error when updating BD
            if (CWorkflowManager.WfManager.ExtendedDurationSupported)            
            {
                dr["wiExtDuration"] = iExtendedEstimatedDuration; 
                dr["wiExtEstimatedSolutionDate"] = dtExtendedEstimatedSolutionDate;
            }
            dr["idWorkItemScope"] = idWorkItemScope;
            dr["wiParentMIId"] = idParentMultiInstanceWorkItem;
            dr["guidActivity"] = guidActivity;
            // The cast to object is needed because the two branches of the conditional have
            // different types, Guid and DBNull.
            dr["guidAdhocTask"] = guidAdhocTask != null? guidAdhocTask.Value : (object)DBNull.Value;
            this.dtWorkItems.Rows.Add(dr);
        }

        /// <summary>
        /// Updates a row
        /// </summary>
        /// <param name="row">Row to be updated</param>
        /// <param name="idWorkitem">Work item id</param>
        /// <param name="iCaseId">Case id</param>
        /// <param name="iTaskId">Task id</param>
        /// <param name="iWorkItemState">Work item state</param>
        /// <param name="dtEntryDate">Time</param>
        /// <param name="iDuration">Work Item Duration</param>
        /// <param name="dtEstimatedSolutionDate">Estimated date</param>
        /// <param name="idParentWorkitem">Parent Work item Id</param>
        /// <param name="iMultiInstanceCurrentCount">Number of completed child activities</param>
        /// <param name="iMultiInstanceCountToWaitFor">Number of child Activities</param>
        /// <param name="iMultiInstanceEnded">Counter to end de Multiple activity</param>
        /// <param name="idDeferredByWorkItem">Deferred by trigger workitem ID. In this case this rols works
        /// as PreviousWorkItemId in a deferred choice trigger context.</param>
        /// <param name="iExtendedEstimatedDuration">Extended duration computation</param>
        /// <param name="dtExtendedEstimatedSolutionDate">Extended estimated solutio date</param>
        /// <param name="idWorkItemScope">The work item scope</param>
        /// <param name="idParentMultiInstanceWorkItem">The parent multiinstance work item</param>
        /// <param name="guidActivity">the guid of the activity from model side</param>
        private void updateRow(DataRow row, long idWorkitem, int iCaseId, int iTaskId, int iWorkItemState, DateTime dtEntryDate, 
                                            int iDuration, DateTime dtEstimatedSolutionDate, long idParentWorkitem, 
                                            int iMultiInstanceCurrentCount, int iMultiInstanceCountToWaitFor, int iMultiInstanceEnded, 
                                            long idDeferredByWorkItem, int iExtendedEstimatedDuration, DateTime dtExtendedEstimatedSolutionDate, 
                                            long idWorkItemScope, long idParentMultiInstanceWorkItem, Guid guidActivity, Guid? guidAdhocTask)
        {
            // BeginEdit and EndEdit group the assignments into one change. The key column
            // idWorkItem is never written, so idWorkitem is accepted but unused and a row cannot
            // be moved to another id.
            row.BeginEdit();
            row["idCase"] = iCaseId;
            row["idTask"] = iTaskId;
            row["idWorkItemState"] = iWorkItemState;
            row["wiEntryDate"] = dtEntryDate;
            row["wiDuration"] = iDuration;
            row["wiEstimatedSolutionDate"] = dtEstimatedSolutionDate;
            row["idParentWorkItem"] = idParentWorkitem;
            row["wiSubProcMICurrCount"] = iMultiInstanceCurrentCount;
            row["wiSubProcMICountToWaitFor"] = iMultiInstanceCountToWaitFor;
            row["wiMultiInstanceEnded"] = iMultiInstanceEnded;
            row["idDeferredByWorkItem"] = idDeferredByWorkItem;

            // To avoid error when updating BD
            if (CWorkflowManager.WfManager.ExtendedDurationSupported)                       
            {
                row["wiExtDuration"] = iExtendedEstimatedDuration;
                row["wiExtEstimatedSolutionDate"] = dtExtendedEstimatedSolutionDate;
            }
            row["wiParentMIId"] = idParentMultiInstanceWorkItem;
            row["idWorkItemScope"] = idWorkItemScope;
            // An empty activity guid leaves the current value untouched, so callers that do not
            // know the activity can pass Guid.Empty without wiping it.
            if (guidActivity != Guid.Empty)
                row["guidActivity"] = guidActivity;
            // Unlike guidActivity, the adhoc task guid is always overwritten: a null value clears
            // it to DBNull.
            row["guidAdhocTask"] = guidAdhocTask != null? guidAdhocTask.Value : (object)DBNull.Value;
            row.EndEdit();
        }

        /// <summary>
        /// If a multiple entry workitem is forwarded, this method updates the 
        /// scope id with the new scope id.
        /// Doesn't change any other value.
        /// </summary>
        /// <param name="idWorkitem">The work item</param>
        /// <param name="idNewScope">The new work item scope</param>
        public void updateNewScopeId(long idWorkitem, long idNewScope)
        {
            // Every column is read back from the row and written again unchanged, except
            // idWorkItemScope, which takes idNewScope. The filter matches at most one row because
            // idWorkItem is the key, so the loop runs zero or one time. No match is a silent
            // no-op.
            DataRow[] rows = this.dtWorkItems.Select("idWorkitem = " + idWorkitem);

            for (int i = 0; i < rows.Length; i++)
            {
                // guidAdhocTask is re-read through NullToGuid, so the stored value stays the same
                // when it is a guid.
                this.updateRow(rows[i], Convert.ToInt64(rows[i]["idWorkItem"]),
                                 UtilCommons.NullToInt(rows[i]["idCase"], 0),
                                 UtilCommons.NullToInt(rows[i]["idTask"], 0),
                                 UtilCommons.NullToInt(rows[i]["idWorkItemState"], 0),
                                 Convert.ToDateTime(rows[i]["wiEntryDate"]),
                                 UtilCommons.NullToInt(rows[i]["wiDuration"], 0),
                                 UtilCommons.NullToDateTime(rows[i]["wiEstimatedSolutionDate"]),
                                 UtilCommons.NullToLong(rows[i]["idParentWorkItem"], 0),
                                 UtilCommons.NullToInt(rows[i]["wiSubProcMICurrCount"], 0),
                                 UtilCommons.NullToInt(rows[i]["wiSubProcMICountToWaitFor"], 0),
                                 UtilCommons.NullToInt(rows[i]["wiMultiInstanceEnded"], 0),
                                 UtilCommons.NullToLong(rows[i]["idDeferredByWorkItem"], 0),
                                 CWorkflowManager.WfManager.ExtendedDurationSupported
                                    ? UtilCommons.NullToInt(rows[i]["wiExtDuration"], 0)
                                    : 0,
                                 CWorkflowManager.WfManager.ExtendedDurationSupported
                                    ? UtilCommons.NullToDateTime(rows[i]["wiExtEstimatedSolutionDate"])
                                    : DateTime.MinValue,
                                 idNewScope,
                                 UtilCommons.NullToLong(rows[i]["wiParentMIId"], 0),
                                 UtilCommons.NullToGuid(rows[i]["guidActivity"]),
                                 UtilCommons.NullToGuid(rows[i]["guidAdhocTask"])
                              );
            }
        }

        /// <summary>
        /// Remove route
        /// </summary>
        /// <param name="idWorkitem">Work item id</param>
        public void remove(long idWorkitem)
        {
            // No matching row is a silent no-op.
            DataRow[] dataRows = this.dtWorkItems.Select("idWorkItem = " + idWorkitem);
            if (dataRows.Length != 0)
            {
                DataRow dr = dataRows[0];
                this.dtWorkItems.Rows.Remove(dr);
            }
        }

        /// <summary>
        /// Remove route
        /// </summary>
        /// <param name="iProcId">Case id</param>        
		/// <param name="iTaskId">Task id</param>
        public void remove(int iProcId, int iTaskId)
        {
            // Removes only the first matching row. Other work items of the same case and task stay
            // in the table; use a loop or removeAll to drop them all.
            DataRow[] dataRows = this.dtWorkItems.Select("idCase = " + iProcId + " AND idTask = " + iTaskId);
            if (dataRows.Length != 0)
            {
                DataRow dr = dataRows[0];
                this.dtWorkItems.Rows.Remove(dr);
            }
        }

        /// <summary>
        /// Remove all the rows in the datatable for the indicated case
        /// </summary>
        /// <param name="iProcId">Case id</param>
        public void removeAll(int iProcId)
        {
            // The matches are collected into an array first, because removing rows while
            // enumerating Rows itself would throw.
            DataRow[] dataRows = this.dtWorkItems.Select("idCase = " + iProcId);
            foreach (DataRow dr in dataRows)
                this.dtWorkItems.Rows.Remove(dr);
        }

        /// <summary>
        /// Get a work item by its ID
        /// </summary>
        /// <param name="idWorkitem">Work item id</param>
        public DataRow getWorkItemById(long idWorkitem)
        {
            DataRow dr = null;
            // Returns the live row, not a copy: changes to it change the cache. Returns null when
            // no row matches.
            DataRow[] dataRows = this.dtWorkItems.Select("idWorkItem = " + idWorkitem);
            if (dataRows.Length != 0)
            {
                dr = dataRows[0];
            }

            return dr;
        }

        /// <summary>
        /// Get work items
        /// </summary>
		/// <param name="iProcId">Case id</param>        
		/// <param name="iTaskId">Task id</param>
		public DataRow getWorkItem(int iProcId, int iTaskId)
		{
			DataRow dr = null;
			// When several items share the case and task, the one returned depends on the table
			// order and is not otherwise specified. Returns null when none match.
			DataRow[] dataRows = this.dtWorkItems.Select("idCase = " + iProcId + " AND idTask = " + iTaskId);
			if (dataRows.Length != 0) 
			{
				dr = dataRows[0];
			}

			return dr;
		}

        internal IEnumerable<DataRow> getWorkItemsRows(int iProcId, int iTaskId)
        {
            // The rows are returned as an array snapshot, but each row is live.
            return this.dtWorkItems.Select("idCase = " + iProcId + " AND idTask = " + iTaskId);
        }

		/// <summary>
		/// Get work item
		/// </summary>
		/// <param name="iProcId">Case Id</param>
		/// <returns>Datarow</returns>
		public DataRow getWorkItem(int iProcId)
		{
			DataRow dr = null;
			// Returns an arbitrary first item of the case, or null when none exists.
			DataRow[] dataRows = this.dtWorkItems.Select("idCase = " + iProcId);
			if (dataRows.Length != 0) 
			{
				dr = dataRows[0];
			}

			return dr;
		}

        /// <summary>
        /// Get work items
        /// </summary>
		/// <param name="iProcId">Case id</param>
		/// <param name="iTaskId">Task id</param>
		/// <returns>Work Item Enumerator</returns>
		public IEnumerator getWorkItemsEnum(int iProcId, int iTaskId)
		{
			return this.dtWorkItems.Select("idCase = " + iProcId + " AND idTask = " + iTaskId).GetEnumerator();
		}

        /// <summary>
        /// Get work items
        /// </summary>
        /// <param name="iProcId">Case id</param>
        /// <param name="taskId">Adhoc task id</param>
        /// <returns>Work Item Enumerator</returns>
        public IEnumerator getWorkItemsEnum(int iProcId, Guid taskId)
        {
            // Guid.ToString gives the dashed form, which the filter compares against the Guid
            // column value. Rows with a DBNull adhoc guid never match.
            return this.dtWorkItems.Select("idCase = " + iProcId + " AND guidAdhocTask = '" + taskId + "'")
                .GetEnumerator();
        }

        /// <summary>
        /// Get work items
        /// </summary>
		/// <param name="iProcId">Case id</param>
		/// <returns>Work Item Enumerator</returns>
		public IEnumerator getWorkItemsEnum(int iProcId)
		{
			return this.dtWorkItems.Select("idCase = " + iProcId).GetEnumerator();
		}

		/// <summary>
		/// Get the list of work item
		/// </summary>
		/// <param name="iProcId">Case Id</param>
		/// <returns>DataTable</returns>
		public DataTable getWorkItems(int iProcId)
		{
			// Clone copies only the schema, so the returned table is detached. Edits to it do not
			// reach the cache, and rows removed from the cache stay in the copy.
			DataTable dtWorkItemsTemp = this.dtWorkItems.Clone();	
            foreach (DataRow dr in this.dtWorkItems.Select("idCase = " + iProcId))
                dtWorkItemsTemp.ImportRow(dr);

			return dtWorkItemsTemp;
		}


        /// <summary>
        /// Get the list of work item searching by the workitems id
        /// </summary>
        /// <param name="sWorkItemIds">String with the ids separated by comas</param>
        /// <returns>Work Item Enumerator</returns>
        public IEnumerator getWorkItems(string sWorkItemIds)
        {
            // sWorkItemIds is placed into the filter expression as given. It must be a
            // comma-separated list of numeric ids, for example "12,15,40". An empty string gives
            // "IN ()", which the filter parser rejects.
            return this.dtWorkItems.Select(" idWorkItem IN (" + sWorkItemIds + ")").GetEnumerator();
        }

        public IEnumerable<DataRow> getWorkItemRows(string sWorkItemIds)
        {
            // The same comma-separated id list rule applies here as in getWorkItems(string).
            return this.dtWorkItems.Select(" idWorkItem IN (" + sWorkItemIds + ")");
        }

        /// <summary>
        /// Looking for a specific work item
        /// </summary>
        /// <param name="iProcId">Case id</param>
        /// <param name="iTaskId">Task id</param>
        /// <returns>President of work item on the cache</returns>
        public bool contains(int iProcId, int iTaskId)
        {
            bool exists = false;
            // True when at least one row of that case and task exists, whatever its state.
            DataRow[] dataRows = this.dtWorkItems.Select("idCase = " + iProcId + " AND idTask = " + iTaskId);
            if (dataRows.Length != 0)
            {
                exists = true;
            }
            return exists;
        }

        /// <summary>
        /// Looking for a specific work item
        /// </summary>
        /// <param name="iProcId">Case id</param>
        /// <param name="taskId">Adhoc task id</param>
        /// <returns>President of work item on the cache</returns>
        public bool contains(int iProcId, Guid taskId)
        {

            // Uses the same guid text comparison as getWorkItemsEnum(int, Guid); items with no
            // adhoc guid are never found.
            var dataRows = this.dtWorkItems.Select("idCase = " + iProcId + " AND guidAdhocTask = '" + taskId + "'");
            return dataRows.Length != 0;
            
        }

        /// <summary>
        /// Looking for a specific case
        /// </summary>
        /// <param name="iProcId">Case id</param>
        /// <returns>President of work item on the cache</returns>
        public bool contains(int iProcId)
        {
            bool exists = false;
            DataRow[] dataRows = this.dtWorkItems.Select("idCase = " + iProcId);
            if (dataRows.Length != 0)
            {
                exists = true;
            }
            return exists;
        }

        /// <summary>
        /// Looking for a specific work item with id
        /// </summary>
        /// <param name="idWorkitem">Work item id</param>
        /// <returns>Existence of work item on the cache</returns>
        public bool containsById(long idWorkitem)
        {
            bool exists = false;
            DataRow[] dataRows = this.dtWorkItems.Select("idWorkItem = " + idWorkitem);
            if (dataRows.Length != 0)
            {
                exists = true;
            }
            return exists;
        }
    }
}
