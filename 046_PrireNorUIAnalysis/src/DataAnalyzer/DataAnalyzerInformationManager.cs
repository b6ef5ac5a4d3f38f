/*
 * Loads query result sets for the data analyzer and turns two lookup tables, case paths and case
 * states, into id-to-name hashtables. Each lookup table is read from the global cache under region
 * "QAD". When the cached table is null, it is fetched from CGraphicAnalysisManager and cached for
 * 30 minutes at low priority before its rows are copied. DataProcessor uses these hashtables to
 * replace ids with display names.
 */
using System;
using System.Data;
using System.Collections;
using Prirenor.MD.Services;
using Prirenor.MD.BusinessEntities;
using PrireNor.WFES.Query;
using PrireNor.Cache;
using PrireNor.UI.WFBase;
using PrireNor.WFES.Query.GraphicAnalysis;
using PrireNor.Defs;
using WFGraphicAnalysis = PrireNor.WFES.Query.GraphicAnalysis;

namespace PrireNor.UI.Analysis.DataAnalyzer
{
    public class DataAnalyzerInformationManager
    {
        /// <summary>
        /// Passes the site's authorization object, the current user's credential, the UI culture
        /// and the currency culture through to the facade. The cast requires GetUserObject to
        /// return a CUser.
        /// </summary>
        public DataSet GetDataSet(string sFullKey, PrireNor.UI.WFBase.CSite context, bool excludePlansAndLiveProcesses = false)
        {
            return new DataAnalyzerFacade().GetQueryDataSet(sFullKey, context.oBLAuthorization, ((PrireNor.BL.User.CUser)context.GetUserObject()).Credential, context.CurrentUICulture, context.CurrencyCulture, excludePlansAndLiveProcesses);
        }

        public Hashtable GetCasePathTable()
        {
            var casePathTable = (DataTable)PrireNor.Cache.CCacheManager.GlobalCache.GetItem("QAD", "CASEPATH").Value;
            DataAnalyzerUtil helper = new DataAnalyzerUtil();
            if (helper.IsNull(casePathTable))
            {
                casePathTable = new WFGraphicAnalysis.CGraphicAnalysisManager().GetCasePathTable();
                CCacheManager.GlobalCache.Add("QAD", "CASEPATH", casePathTable, new TimeSpan(0, 30, 0), CacheItemPriority.Low);
            }
            var htCasePath = new Hashtable();
            foreach (DataRow drCasePath in casePathTable.Rows)
            {
                // Hashtable.Add throws on a duplicate key, so two rows with the same idCasePath
                // make this method fail. Keys keep the column's boxed type, so lookups must use
                // the same type.
                htCasePath.Add(drCasePath["idCasePath"], drCasePath["PathDisplayName"]);
            }
            return htCasePath;
        }

        public Hashtable GetCaseStateTable()
        {
            var caseStateTable = (DataTable)PrireNor.Cache.CCacheManager.GlobalCache.GetItem("QAD", "CASESTATE").Value;
            DataAnalyzerUtil helper = new DataAnalyzerUtil();
            if (helper.IsNull(caseStateTable))
            {
                caseStateTable = new WFGraphicAnalysis.CGraphicAnalysisManager().GetCaseStateTable();
                CCacheManager.GlobalCache.Add("QAD", "CASESTATE", caseStateTable, new TimeSpan(0, 30, 0), CacheItemPriority.Low);
            }
            var htCaseState = new Hashtable();
            foreach (DataRow drCaseState in caseStateTable.Rows)
            {
                // Duplicate idCaseState values throw here in the same way, and each display name
                // comes from the csName column.
                htCaseState.Add(drCaseState["idCaseState"], drCaseState["csName"]);
            }
            return htCaseState;
        }
    }
}
