using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Defs.ValueObjects;

namespace PrireNor.Defs
{
    /// <summary>
    /// Contains all methods required to perform Application related tasks such as, 
    /// get defined applications on the work flow engine, get categories and get cases
    /// inside a category
    /// </summary>
    public interface IBLApplication : IDisposable
    {
        /// <summary>
        /// Disposable; callers should release each instance when they are done with it.
        /// </summary>
        System.Data.DataSet GetApplication(int idOrg);

        System.Data.DataSet GetCategory(int idApplication, bool bGetCategories);

        /// <summary>
        /// When bOnlyStarts is true the result is restricted to start entries, and case security is
        /// applied.
        /// </summary>
        System.Data.DataSet GetCategoryWithCaseSecurity(int idApplication, bool bGetCategories, bool bOnlyStarts);

        System.Data.DataSet GetCategory(int idApplication, bool bGetCategories, bool bOnlyStarts);

        System.Data.DataTable GetApplicationList();

        DataTable GetWFClassList(int idApplication);
        /// <summary>
        /// A class can have several versions; pass one of them on to the workflow and task lists.
        /// </summary>
        DataTable GetWFVersionList(int idWFClass);

        DataTable GetWorkFlowList(int idWFClass, string sVersion);

        /// <summary>
        /// Gets the applications list.
        /// </summary>
        /// <returns>List{CApplicationVO}.</returns>
        List<PrireNor.Defs.WFES.CApplicationVO> GetApplicationsList();

        /// <summary>
        /// Gets the categories by parent.
        /// </summary>
        /// <param name="dtViewCategory">DataView for Category.</param>
        /// <param name="idParentCategory">The id parent category.</param>
        /// <returns>List{CCategoryVO}.</returns>
        List<PrireNor.Defs.WFES.CCategoryVO> GetCategoriesByParent(DataView dtViewCategory, int idParentCategory);

        /// <summary>
        /// Gets the tasks
        /// </summary>
        /// <param name="idWFClass">Class id</param>
        /// <param name="sVersion">Selected version</param>
        DataTable GetTaskList(int idWFClass, string sVersion);

        /// <summary>
        /// Without an application identifier the result is not limited to one application.
        /// </summary>
        List<PrireNor.Defs.WFES.CWorkflowClassVO> GetWFClass();

        List<PrireNor.Defs.WFES.CWorkflowClassVO> GetWFClass(int idApplication);

        /// <summary>
        /// Provides a stand-alone application entry that holds ad hoc processes which have no
        /// category.
        /// </summary>
        PrireNor.Defs.WFES.CApplicationVO GetDummyAplicationForAdhocProcessWithoutCategory();

    }
}
