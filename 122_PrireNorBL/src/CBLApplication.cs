/*
 * Serves the application, category, process-class and workflow-version lists. Most calls go
 * straight to CApplicationUtils, CProcessDefinitionManager or ProcessDefinitionServices, or run a
 * SQL query through BLData. The class keeps no state, so its methods may be called in any order.
 * Category rows from CApplicationUtils.GetCategory become CCategoryVO objects through the static
 * Category method, which CBLAuthorization also uses when it builds its filtered category lists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using PrireNor.Defs;
using PrireNor.Defs.ValueObjects;
using PrireNor.WFES;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the applications and categories: 017's CApplicationUtils, process
    /// definition services and manager; version and task lists from the WORKFLOW and TASK tables.
    /// </summary>
    public class CBLApplication : IBLApplication
    {
        public System.Data.DataSet GetApplication(int idOrg)
        {
            return CApplicationUtils.GetApplication(idOrg);
        }

        public System.Data.DataSet GetCategory(int idApplication, bool bGetCategories)
        {
            return CApplicationUtils.GetCategory(idApplication, bGetCategories);
        }

        /// <summary>
        /// Reads the same category data as the three-argument GetCategory below, but also passes
        /// true as a fifth argument to CApplicationUtils.GetCategory.
        /// CBLAuthorization.GetUserCategoriesWithCaseSecurity reads its categories the same way.
        /// </summary>
        public System.Data.DataSet GetCategoryWithCaseSecurity(int idApplication, bool bGetCategories, bool bOnlyStarts)
        {
            return CApplicationUtils.GetCategory(idApplication, bGetCategories, false, bOnlyStarts, true);
        }

        public System.Data.DataSet GetCategory(int idApplication, bool bGetCategories, bool bOnlyStarts)
        {
            return CApplicationUtils.GetCategory(idApplication, bGetCategories, false, bOnlyStarts);
        }

        public System.Data.DataTable GetApplicationList()
        {
            // Every column of every application, sorted by display name, so the row shape follows
            // the APPLICATION table.
            return BLData.Table("SELECT * FROM APPLICATION ORDER BY appDisplayName");
        }

        public DataTable GetWFClassList(int idApplication)
        {
            // Only the first table of the returned DataSet is given back.
            return CApplicationUtils.GetWFClass(idApplication).Tables[0];
        }

        public DataTable GetWFVersionList(int idWFClass)
        {
            // Lists the versions of one process class, lowest workflow id first. The class id is
            // bound as a parameter, not spliced into the SQL text.
            return BLData.Table("SELECT idWorkflow, wfVersion, wfActive, wfCreationDate FROM WORKFLOW WHERE idWFClass = @idWfClass ORDER BY idWorkflow", "@idWfClass", idWFClass);
        }

        public DataTable GetWorkFlowList(int idWFClass, string sVersion)
        {
            // Both filters are bound parameters. Every workflow of the class whose wfVersion
            // equals sVersion is returned, so several rows come back if several workflows share
            // that version text.
            return BLData.Table("SELECT * FROM WORKFLOW WHERE idWFClass = @idWfClass AND wfVersion = @wfVersion", "@idWfClass", idWFClass, "@wfVersion", sVersion);
        }

        public List<PrireNor.Defs.WFES.CApplicationVO> GetApplicationsList()
        {
            // Copies the collection's Items into a new list, so adding to or removing from the
            // result leaves the collection unchanged.
            return CProcessDefinitionManager.getApplications().Items.ToList();
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetCategoriesByParent(DataView dtViewCategory, int idParentCategory)
        {
            List<PrireNor.Defs.WFES.CCategoryVO> categories = new List<PrireNor.Defs.WFES.CCategoryVO>();
            // Walks the view with its current sort and filter, so the result keeps the view's
            // order. A row with a null parent never matches, even when idParentCategory is 0.
            foreach (DataRowView row in dtViewCategory)
            {
                if (row["idParentCategory"] != DBNull.Value && Convert.ToInt32(row["idParentCategory"]) == idParentCategory)
                {
                    categories.Add(Category(row.Row));
                }
            }
            return categories;
        }

        public DataTable GetTaskList(int idWFClass, string sVersion)
        {
            // Passes 0 as the first and third arguments of CItem.TaskList, together with the class
            // id and the version.
            return PrireNor.BL.Item.CItem.TaskList(0, idWFClass, 0, sVersion);
        }

        public List<PrireNor.Defs.WFES.CWorkflowClassVO> GetWFClass()
        {
            // Returns the active process classes of all applications. Cast throws
            // InvalidCastException if the service yields an element that is not a
            // CWorkflowClassVO.
            return new ProcessDefinitionServices().getAllProcessDefinitionList(EStatus.Active).Cast<PrireNor.Defs.WFES.CWorkflowClassVO>().ToList();
        }

        public List<PrireNor.Defs.WFES.CWorkflowClassVO> GetWFClass(int idApplication)
        {
            // Works the same way as the overload above, but only for one application's process
            // classes.
            return new ProcessDefinitionServices().getAppProcessDefinitionList(idApplication, EStatus.Active).Cast<PrireNor.Defs.WFES.CWorkflowClassVO>().ToList();
        }

        public PrireNor.Defs.WFES.CApplicationVO GetDummyAplicationForAdhocProcessWithoutCategory()
        {
            // The placeholder that holds the ad hoc processes no category claims: no id and no guid.
            return new PrireNor.Defs.WFES.CApplicationVO(0, "AdhocProcesses", "Ad hoc processes", DateTime.MinValue, 0, default(EAllocationPrinciple), Guid.Empty);
        }

        /// <summary>
        /// Nothing is held between calls, so there is nothing to release.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>A category or process row of 017's category data (CApplicationUtils.GetCategory).</summary>
        internal static PrireNor.Defs.WFES.CCategoryVO Category(DataRow row)
        {
            // Null display order, parent and workflow become 0, and a null guidCategory becomes a
            // null Guid?. idCategory and iswfClass must not be null, because Convert.ToInt32
            // throws on DBNull, and a non-null guidCategory must be text that the Guid constructor
            // accepts. For example, a row with iswfClass 1 and a null idParentCategory gives a
            // process entry whose parent is taken as 0.
            return new PrireNor.Defs.WFES.CCategoryVO(Convert.ToInt32(row["idCategory"]), row["catName"].ToString(), row["catDisplayName"].ToString(),
                row["catDescription"].ToString(), row["catHelpText"].ToString(), row["catDisplayOrder"] == DBNull.Value ? 0 : Convert.ToInt32(row["catDisplayOrder"]),
                DateTime.MinValue, row["idParentCategory"] == DBNull.Value ? 0 : Convert.ToInt32(row["idParentCategory"]))
            {
                IsWFClass = Convert.ToInt32(row["iswfClass"]) == 1,
                IdWorkFlow = row["idWorkFlow"] == DBNull.Value ? 0 : Convert.ToInt32(row["idWorkFlow"]),
                GuidCategory = row["guidCategory"] == DBNull.Value ? (Guid?)null : new Guid(row["guidCategory"].ToString())
            };
        }
    }
}
