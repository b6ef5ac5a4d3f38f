/*
 * Runs the case query restricted to the cases of one work-portal folder. ConfigQuery reads the
 * folder id from the h_WPFolder parameter and asks oBLWorkPortal for that folder's case ids. It
 * adds them to the work-item query before the base configuration runs. oBLWorkPortal must
 * therefore be assigned before ExecuteQuery is called. An empty folder adds -1 instead, so the
 * case id list is never left empty. Both ExecuteQuery overloads delegate to the base; the
 * two-argument one supplies a NullQueryCacheManager.
 */
using System;
using System.Globalization;
using System.Data;
using System.Collections.Specialized;
using System.Web.SessionState;
using PrireNor.Defs;
using PrireNor.Authentication;

namespace PrireNor.WFES.Query.Processor
{
    class CWPFolderQueryProcessor : CCasesQueryProcessor
    {
        protected int FolderId
        {
            get { return idWPFolder; }
        }

        protected IBLWorkPortal m_oBLWorkPortal;
        public IBLWorkPortal oBLWorkPortal
        {
            get { return m_oBLWorkPortal; }
            set { m_oBLWorkPortal = value; }
        }

        #region Inner Variables

        /// <summary>
        /// Stays -1 until ConfigQuery reads h_WPFolder, and is reset to -1 when that parameter is
        /// absent.
        /// </summary>
        private int idWPFolder = -1;

        #endregion

        public CWPFolderQueryProcessor(IBLAuthorization oBLAuthorization,
                                       CCredential oUser,
                                       CultureInfo currentUICulture,
                                       CultureInfo currencyCulture)
            : base(oBLAuthorization, oUser, currentUICulture, currencyCulture)
        {
        }

        protected override void ConfigQuery(CBaseQuery baseQuery, NameValueCollection nvKeyValuesList)
        {
            // A non-numeric h_WPFolder value makes Convert.ToInt32 throw FormatException.
            idWPFolder = nvKeyValuesList["h_WPFolder"] != null ?
                            Convert.ToInt32(nvKeyValuesList["h_WPFolder"]) : -1;
            // The base query must be a CWorkItemQuery, or the cast throws InvalidCastException.
            var query = (CWorkItemQuery)baseQuery;

            var cases = m_oBLWorkPortal.GetWPFolderCases(FolderId);

            if (cases.Count > 0)
            {
                foreach (int item in cases)
                    query.idCase.Add(item);
            }
            else
            {
                query.idCase.Add(-1);
            }


            // Case ids are added first so the base configuration sees the folder restriction.
            base.ConfigQuery(query, nvKeyValuesList);
        }

        public override DataSet ExecuteQuery(out CBaseQuery querySettings, NameValueCollection nvKeyValuesList)
        {
            return base.ExecuteQuery(out querySettings, nvKeyValuesList, new NullQueryCacheManager<DataSet>());
        }
        public override DataSet ExecuteQuery(out CBaseQuery querySettings, NameValueCollection nvKeyValuesList, IQueryCacheManager<DataSet> cacheManager)
        {
            return base.ExecuteQuery(out querySettings, nvKeyValuesList, cacheManager);
        }
    }
}
