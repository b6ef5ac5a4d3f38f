/*
 * Plain holder for a work item query outcome: the result data set, the root entity id and the
 * entity parameter values, each a settable property over a protected field.
 */
using System.Data;
using System.Collections;
using System.Collections.Generic;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;

namespace PrireNor.WFES.Query
{
    internal class WorkItemQueryResult : IWorkItemQueryResult
    {
        #region Properties

        protected DataSet m_result;
        public DataSet Result
        {
            get { return m_result; }
            set { m_result = value; }
        }

        protected int m_idRootEntity;
        public int IdRootEntity
        {
            get { return m_idRootEntity; }
            set { m_idRootEntity = value; }
        }

        /// <summary>
        /// Null when the query had no entity parameters, as WIQuery fills it.
        /// </summary>
        protected ICollection m_entityParamsValues;
        public ICollection EntityParamsValues {
            get { return m_entityParamsValues; }
            set { m_entityParamsValues = value; }
        }

        #endregion
    }
}
