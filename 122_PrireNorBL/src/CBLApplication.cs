using System;
using System.Collections.Generic;
using System.Data;
using PrireNor.Defs;
using PrireNor.Defs.ValueObjects;
using PrireNor.WFES;

namespace PrireNor.BL
{
    /// <summary>
    /// Business-logic facade of the applications and categories (017's CApplicationUtils).
    /// Members whose work is not known from the tree throw NotImplementedException (see the
    /// part's notes).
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

        public System.Data.DataSet GetCategoryWithCaseSecurity(int idApplication, bool bGetCategories, bool bOnlyStarts)
        {
            throw new NotImplementedException();
        }

        public System.Data.DataSet GetCategory(int idApplication, bool bGetCategories, bool bOnlyStarts)
        {
            throw new NotImplementedException();
        }

        public System.Data.DataTable GetApplicationList()
        {
            throw new NotImplementedException();
        }

        public DataTable GetWFClassList(int idApplication)
        {
            throw new NotImplementedException();
        }

        public DataTable GetWFVersionList(int idWFClass)
        {
            throw new NotImplementedException();
        }

        public DataTable GetWorkFlowList(int idWFClass, string sVersion)
        {
            throw new NotImplementedException();
        }

        public List<PrireNor.Defs.WFES.CApplicationVO> GetApplicationsList()
        {
            throw new NotImplementedException();
        }

        public List<PrireNor.Defs.WFES.CCategoryVO> GetCategoriesByParent(DataView dtViewCategory, int idParentCategory)
        {
            throw new NotImplementedException();
        }

        public DataTable GetTaskList(int idWFClass, string sVersion)
        {
            throw new NotImplementedException();
        }

        public List<PrireNor.Defs.WFES.CWorkflowClassVO> GetWFClass()
        {
            throw new NotImplementedException();
        }

        public List<PrireNor.Defs.WFES.CWorkflowClassVO> GetWFClass(int idApplication)
        {
            throw new NotImplementedException();
        }

        public PrireNor.Defs.WFES.CApplicationVO GetDummyAplicationForAdhocProcessWithoutCategory()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
