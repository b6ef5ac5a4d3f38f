using System;
using System.Collections;
using System.Data;

using Prirenor.Injection.ServiceLocator;

using PrireNor.Authentication;
using PrireNor.Defs;
using PrireNor.Web.Interfaces.PAL;
using PrireNor.Web.Interfaces.QueryEngine;
using PrireNor.Web.Interfaces.QueryEngine.Model;
using PrireNor.Web.Interfaces.QueryEngine.Result;
using Prirenor.DA.Defs;
using Prirenor.UtilCommon;

namespace PrireNor.WFES.Query
{
    /// <summary>
    /// Summary description for CBaseQuery.
    /// </summary>
    internal abstract class CBaseQuery : IDisposable
    {
        /// <summary>
        /// Prefix for parameter paths the engine adds internally.
        /// </summary>
        protected const string InternalParamPrefix = "I_";

		//BASE
		protected int m_idRootEntity;
        protected int m_idQueryForm;
        protected CEntityQueryParamHashTable m_htEntityParam;

        protected Hashtable m_htColumnDisplayNames;

        protected double m_Page;
        protected int m_PageSize;

        private int? maxRowsAllowed;

        protected bool m_bDisposed;

        /// <summary>
        /// Default constructor
        /// </summary>
        public CBaseQuery()
        {
            m_Page = 1;
			m_PageSize = 10;
			m_htEntityParam = new CEntityQueryParamHashTable();
			// -1 marks that no root entity has been set yet.
			m_idRootEntity = -1;
		}

		/// <summary>
		/// Classs destructor
		/// </summary>
		~CBaseQuery()
        {
            // The finalizer calls the abstract Dispose, so each subclass must allow Dispose to be
            // called more than once and without a managed context.
            Dispose();
        }

        public int? MaxRowsAllowed
        {
            get { return maxRowsAllowed; }
            set { maxRowsAllowed = value; }
        }

        /// <summary>
        /// Dispose object
        /// </summary>
        public abstract void Dispose();

        /// <summary>
        /// Root entity to query
        /// </summary>
        public virtual int IdRootEntity
        {
            get { return m_idRootEntity; }
            set { m_idRootEntity = value; }
        }

        /// <summary>
        /// Query form to query
        /// </summary>
        public virtual int IdQueryForm
        {
            get { return m_idQueryForm; }
            set { m_idQueryForm = value; }
        }

		/// <summary>
		/// Entity parameters
		/// </summary>
		public virtual CEntityQueryParamHashTable EntityParams
        {
            get { return m_htEntityParam; }
        }

        /// <summary>
        /// Page size
        /// </summary>
        public virtual int PageSize
        {
            get { return m_PageSize; }
            set { m_PageSize = value; }
        }

        /// <summary>
        /// Page selected
        /// </summary>
        public virtual double Page
        {
            get { return m_Page; }
            set { m_Page = value; }
        }

        /// <summary>
        /// True if the request results are too much to be dealed with
        /// </summary>
        public virtual bool TooMuchResults
        {
            // The base class never reports too many results; subclasses override these flags.
            get { return false; }
        }

        /// <summary>
        /// True if the request allows all cases, even if resulting set is too big
        /// </summary>
        public virtual bool AllowAllResults
        {
            get { return false; }
            // The setter ignores its value on purpose, so the getter always returns false unless a
            // subclass overrides both.
            set { }
        }

        /// <summary>
        /// True if the request allows all cases, even if resulting set is too big
        /// </summary>
        public virtual bool AllowAllResultsSearch
        {
            get { return false; }
        }
        public abstract DataSet Query();

        /// <summary>
        /// Setting Root Entity
        /// </summary>
        public abstract void SetRootEntity();

        /// <summary>
        /// Resolves query results used in index pages, it returns columns definition too
        /// </summary>
        /// <returns>Query results</returns>
        public abstract IQueryOutputResults ResolveResults();

        protected abstract void BuildQueryDataSet(DataSet dsCases);

        /// <summary>
        /// Set and returns an entity parameter, given a path and an order
        /// </summary>
        /// <param name="sPath">Entity path</param>
        public virtual CQueryParam SetEntityParamForOutput(string sPath, short iOutputOrder, int attribType, int idRootEntity, ref int iAuxiliarOutputOrder, bool includeAuxiliarParam = true)
        {
			CQueryParam op;
			if (m_htEntityParam.Contains(sPath))
			{
				m_htEntityParam[sPath].OutputOrder = iOutputOrder;
				op = m_htEntityParam[sPath];
			}
			else
			{
				op = new CQueryParam();
				op.AttributePath = sPath;
				op.OutputOrder = iOutputOrder;

				if (attribType > 0)
				{
					op.DataType = OperationEDataType.getEDataType(attribType);
				}

				m_htEntityParam.Add(op);
				if (includeAuxiliarParam && sPath.Contains(".") && GlobalLazyComponentForLegacyCode<IBACEntityManagerUtilServices>.Service.GetQueryEntityById(idRootEntity, op.AttributePath).Type == Prirenor.Interfaces.Entities.EntityType.Parameter)
				{
					CQueryParam auxParam;
					string subPath = sPath.Substring(0, sPath.LastIndexOf("."));
					if (m_htEntityParam.Contains(subPath))
					{
						auxParam = m_htEntityParam[subPath];
					}
					else
					{
						auxParam = new CQueryParam();
						auxParam.Auxiliar = true;
						auxParam.AttributePath = sPath.Substring(0, sPath.LastIndexOf("."));
						// Auxiliary orders count down from the caller's counter, which keeps them
						// at or below zero and apart from the visible columns; the counter is
						// changed for the caller through ref.
						auxParam.OutputOrder = (short)iAuxiliarOutputOrder--;
						m_htEntityParam.Add(auxParam);
					}
					op.AuxiliarQueryParam = auxParam;
				}
			}

			return op;
		}
    }
}
